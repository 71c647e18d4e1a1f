/*
 * Gathers the parameters for a broadband activation request: an integer mode plus strings for MDN,
 * MIN, code, home SID and PRL data, each as a lower-case child element of wwanactivation.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// WWANActivation class encapsulating the params for broadband activation.
    /// </summary>
    [XmlRoot("wwanactivation")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize | 
        ClassMethods.Parse)]
    [Serializable]
    public class WWANActivation : ParamClass
    {
        /// <summary>
        /// Starts at 0; none of the fields has an initializer, so the string fields start as null.
        /// </summary>
        [XmlElement("mode")] 
        public Int32 Mode;

        [XmlElement("mdn")] 
        public String MDN;

        [XmlElement("min")] 
        public String MIN;

        [XmlElement("code")] 
        public String Code;

        [XmlElement("homesid")] 
        public String HomeSID;

        [XmlElement("prldata")] 
        public String PRLData;
    }
}
