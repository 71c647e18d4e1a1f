/*
 * Manual (0) or automatic (1) choice; Automatic is an alias equal to Auto.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum ManualAuto
    {
        [XmlEnum("0")]
        Manual = 0,
        [XmlEnum("1")]
        Auto = 1,
        Automatic = Auto
    }
}
