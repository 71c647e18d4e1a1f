using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The wire values are 0 to 4; 0 (Auto) puts no limit on the service type.
    /// </summary>
    public enum ServiceModeEnum
    {
        [XmlEnum("0")]
        Auto = 0,
        [XmlEnum("1")]
        Only_3G = 1,
        [XmlEnum("2")]
        Only_GPRS = 2,
        [XmlEnum("3")]
        Only_EVDO = 3,
        [XmlEnum("4")]
        Only_1xRTT = 4
    }
}
