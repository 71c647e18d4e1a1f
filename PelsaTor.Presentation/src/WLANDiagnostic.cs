/*
 * Bit flags selecting WLAN adapter tests, one bit per test from 1 to 128. A combined request such
 * as Adapter | Radio is 129, and Unknown (0) selects no test.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum WLANDiagnostic
    {
        [XmlEnum("0")]
        Unknown = 0x0000,
        [XmlEnum("1")]
        Adapter = 0x0001,
        [XmlEnum("2")]
        DMA = 0x0002,
        [XmlEnum("4")]
        ControlRegisters = 0x0004,
        [XmlEnum("8")]
        Memory = 0x0008,
        [XmlEnum("16")]
        Interrupt = 0x0010,
        [XmlEnum("32")]
        Loopback = 0x0020,
        [XmlEnum("64")]
        LED = 0x0040,
        [XmlEnum("128")]
        Radio = 0x0080
    }
}
