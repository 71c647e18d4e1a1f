/*
 * Adds a key string to SMApplicationMessage and serializes it under an SMApplicationRequest root
 * in no namespace.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("SMApplicationRequest", Namespace="", IsNullable=false)]
    public class SMApplicationRequest : SMApplicationMessage
    {
        [XmlElement("key")]
        public string Key;
    }
}
