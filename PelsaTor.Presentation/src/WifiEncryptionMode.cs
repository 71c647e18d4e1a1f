/*
 * Names an encryption mode and marks whether it is the default.
 */
using System;
using System.Xml.Serialization;


namespace PelsaTor.Presentation
{
	[Serializable]
	[XmlRootAttribute("WifiEncryptionMode")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
	public class WifiEncryptionMode : ParamClass
	{
        /// <summary>
        /// Name is written as an XML attribute on the root element, while IsDefault is a child
        /// element.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name;

	    [XmlElement("IsDefault")]
        public bool IsDefault;
    }
}
