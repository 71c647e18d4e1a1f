/*
 * Message validity periods numbered implicitly 0 to 4, each written as its number.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum ValidityPeriod
    {
        [XmlEnum("0")]
        VP_1HOUR,
        [XmlEnum("1")]
        VP_6HOURS,
        [XmlEnum("2")]
        VP_24HOURS,
        [XmlEnum("3")]
        VP_72HOURS,
        [XmlEnum("4")]
        VP_1WEEK,
        /// <summary>
        /// OneDay is an alias equal to VP_24HOURS (2).
        /// </summary>
        OneDay = VP_24HOURS
    }
}
