namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    /// <summary>
    /// Response Class 
    /// </summary>
    [XmlRoot("WiFiAuthenticationMode")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [Serializable]
    public class WiFiAuthenticationMode : ParamClass
    {
        /// <summary>
        /// Authentication Name
        /// </summary>
        [XmlAttribute("Name")]
        public String Name;

        /// <summary>
        /// Encryption Modes List
        /// </summary>
        [XmlArray("EncryptionModes")]
        public List<WifiEncryptionMode> EncryptionModes;
        

        /// <summary>
        /// EAP Type List
        /// </summary>
        [XmlArray("EAPTypes")]
        public List<WifiEAPType> EAPTypes;

    }
}
