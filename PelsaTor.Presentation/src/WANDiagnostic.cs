/*
 * Bit flags selecting WAN modem checks that can be combined; for example, Manufacturer | Version
 * is 6, and each bit's wire text is its decimal value.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum WANDiagnostic
    {
        [XmlEnum("0")]
        Unknown = 0x0000,
        [XmlEnum("1")]
        Adapter = 0x0001,
        [XmlEnum("2")]
        Manufacturer = 0x0002,
        [XmlEnum("4")]
        Version = 0x0004,
        [XmlEnum("8")]
        ModelIdentification = 0x0008,
        [XmlEnum("16")]
        DialToneTest = 0x0010
    }
}
