/*
 * Bit flags selecting WWAN checks, from adapter and SIM presence through radio, signal and
 * activation; the eight bits cover 1 to 128, so all of them together make 255.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum WWANDiagnostic
    {
        [XmlEnum("0")]
        Unknown = 0x0000,
        [XmlEnum("1")]
        Adapter = 0x0001,
        [XmlEnum("2")]
        SIMPresent = 0x0002,
        [XmlEnum("4")]
        SIMRead = 0x0004,
        [XmlEnum("8")]
        Radio = 0x0008,
        [XmlEnum("16")]
        SignalStrength = 0x0010,
        [XmlEnum("32")]
        Temprature = 0x0020,
        [XmlEnum("64")]
        ProvideActivationCode = 0x0040,
        [XmlEnum("128")]
        AutomaticallyActivate = 0x0080
    }
}
