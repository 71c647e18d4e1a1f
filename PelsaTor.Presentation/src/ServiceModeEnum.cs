/*
 * Network service-mode choices 0 to 11, each written as its number.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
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
        Only_1xRTT = 4,
        /// <summary>
        /// These aliases map onto the first five modes, so High and WCDMA both equal Only_3G (1)
        /// and Low equals Only_GPRS (2); the modes after them continue from 5.
        /// </summary>
        Automatic = Auto, High = Only_3G, WCDMA = Only_3G, Low = Only_GPRS, Evdo = Only_EVDO, OneXCDMA = Only_1xRTT,
        [XmlEnum("5")] Hybrid = 5,
        [XmlEnum("6")] CDMA = 6,
        [XmlEnum("7")] CDMAOnly = 7,
        [XmlEnum("8")] CDMAPreferred = 8,
        [XmlEnum("9")] GSMOnly = 9,
        [XmlEnum("10")] GSMPreferred = 10,
        [XmlEnum("11")] None = 11
    }
}
