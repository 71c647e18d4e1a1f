/*
 * Flag values for GPS work modes; Autonomous is 3, which equals MSAssisted | MSBased, so a
 * HasFlag(MSBased) test also holds for Autonomous.
 */
using System;
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    [Flags]
    public enum GPSWorkModeType
    {
        [XmlEnum("0")]
        UNKNOWN = 0x0000,
        [XmlEnum("1")]
        MSAssisted = 0x0001,
        [XmlEnum("2")]
        MSBased = 0x0002,
        [XmlEnum("3")]
        Autonomous = 0x0003
    }
}
