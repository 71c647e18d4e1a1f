/*
 * Roaming preference values 0 to 4, each written as its number.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum RoamingModeEnum
    {
        [XmlEnum("0")]
        Auto = 0,
        [XmlEnum("1")]
        Home_only = 1,
        [XmlEnum("2")]
        Roaming_only = 2,
        [XmlEnum("3")]
        Undefined = 3,
        /// <summary>
        /// Any, HomeOnly and RoamingOnly are aliases for 0, 1 and 2; the last mode takes 4, after
        /// Undefined at 3.
        /// </summary>
        Any = Auto, HomeOnly = Home_only, RoamingOnly = Roaming_only,
        [XmlEnum("4")]
        NationalAndInternationalRoaming = 4
    }
}
