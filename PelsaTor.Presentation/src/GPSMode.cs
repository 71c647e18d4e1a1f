/*
 * GPS positioning modes numbered implicitly 0 to 2, matching their wire texts; inserting a member
 * would shift later values but not their texts.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum GPSMode
    {
        [XmlEnum("0")]
        GPS_STANDALONE,
        [XmlEnum("1")]
        GPS_MSBASED, 
        [XmlEnum("2")]
        GPS_CACHEENABLED
    } 
}
