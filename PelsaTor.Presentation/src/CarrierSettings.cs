/*
 * Holds carrier settings in four public fields. With no XmlRoot set, the root element name
 * defaults to the class name CarrierSettings.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    [Cachable()]
    [DebuggerStepThrough()]
    public class CarrierSettings
    : ParamClass
    {
        [XmlElement("ncid")]
        public int nCID;

        [XmlElement("scarriername")]
        public string sCarrierName;

        /// <summary>
        /// This is declared int, not bool, so the XML carries a number rather than true or false.
        /// </summary>
        [XmlElement("bautocheckusage")]
        public int bAutoCheckUsage;

        [XmlElement("ssmsserveraddress")]
        public string sSMSServerAddress;
    }
}
