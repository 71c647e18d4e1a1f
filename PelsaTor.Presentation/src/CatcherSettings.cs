using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PelsaTor.Common;
using System.Collections.Generic;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Network-search settings for the catcher, both parsed and formatted.
    /// </summary>
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    [DebuggerStepThrough()]
    [XmlRoot("catchersettings")]
    public class CatcherSettings
        : ParamClass
    {
        /// <summary>
        /// Whether to enable or disable catcher
        /// </summary>
        [XmlElement("enable")]
        public bool EnableCatcher;

        /// <summary>
        /// Whether to only search network listed as preferred ie known networks
        /// </summary>
        [XmlElement("preferrednetwork")]
        public bool PreferredNetwork;

        /// <summary>
        /// Whether to search only the strongest network
        /// </summary>
        [XmlElement("strongonly")]
        public bool StrongOnly;

        /// <summary>
        /// Which Network to scan for (A, BG, ABG)
        /// </summary>
        [XmlElement("protocoltype")]
        public ProtocolType ProtocolType;

        /// <summary>
        /// List of networks to search from if not preferred network
        /// </summary>
        [XmlElement("netstosearch")]
        public List<string> NetworksToSearch;
    }
}
