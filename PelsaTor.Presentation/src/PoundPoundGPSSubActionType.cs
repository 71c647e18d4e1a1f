/*
 * GPS sub-actions numbered 0 to 6 with matching texts. Despite the Flags mark the values are
 * sequential, so LOCATE (3) equals ACTIVATE_GPS | COLD_START_GPS.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum PoundPoundGPSSubActionType
    {
        [XmlEnum("0")]
        UNKNOWN = 0,
        [XmlEnum("1")]
        ACTIVATE_GPS = 1,
        [XmlEnum("2")]
        COLD_START_GPS = 2,
        [XmlEnum("3")]
        LOCATE = 3,
        [XmlEnum("4")]
        LAUNCH = 4,
        [XmlEnum("5")]
        START_DATA_CONNECTION = 5,
        [XmlEnum("6")]
        START_GPS = 6

    }
}
