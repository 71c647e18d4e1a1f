/*
 * Payload under root element activationinfo with provider XML text and a ForceRunActivationAgent
 * flag.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("activationinfo"), DebuggerStepThrough]
    public class BroadbandActivationInfo : ParamClass
    {
        /// <summary>
        /// A plain string, so any markup in it is escaped as text inside providerxml.
        /// </summary>
        [XmlElement("providerxml")]
        public string ProviderXml;
        [XmlElement("forcerunactivationagent")]
        public bool ForceRunActivationAgent;
    }
}
