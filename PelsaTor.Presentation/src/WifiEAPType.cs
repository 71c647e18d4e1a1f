/*
 * Describes one Wi-Fi EAP type: its name as a Name attribute and its default flag as an IsDefault
 * element.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("WifiEAPType")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    public class WifiEAPType : ParamClass
    {
        [XmlAttribute("Name")]
        public string Name;
        [XmlElement("IsDefault")]
        public bool IsDefault;
    }
}
