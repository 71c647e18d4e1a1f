/*
 * Bit flags choosing which LAN adapter tests to run; each test has one bit, and its wire text is
 * that bit's decimal value.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum LANDiagnostic
    {
        [XmlEnum("0")]
        Unknown = 0x0000,
        /// <summary>
        /// Bit 0x0001 has no member, so the lowest test is EEPROM at 2 and a raw value of 1 has no
        /// name.
        /// </summary>
        [XmlEnum("2")]
        EEPROM = 0x0002,
        [XmlEnum("4")]
        FIFO = 0x0004,
        [XmlEnum("8")]
        Register = 0x0008,
        [XmlEnum("16")]
        Interrupt = 0x0010,
        [XmlEnum("32")]
        Loopback = 0x0020,
        [XmlEnum("64")]
        LinkandDuplex = 0x0040,
        [XmlEnum("128")]
        Cable = 0x0080,
        [XmlEnum("256")]
        Ping = 0x0100,
        [XmlEnum("512")]
        MIIRegisters = 0x0200,
        [XmlEnum("1024")]
        InternalMemory = 0x0400,
        [XmlEnum("2048")]
        CPU = 0x0800
    }
}
