using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PelsaTor.Common;
namespace PelsaTor.Presentation
{
    /// <summary>
    /// Serialized under the root element "wan"; the Type override below is marked XmlIgnore, so the
    /// technology is fixed by the class and never read from or written to XML.
    /// </summary>
    [Serializable()]
    [XmlRoot("wan")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    [DebuggerStepThrough()]
    [Cachable()]
    public class WanTechnologyProfile
    : TechnologyProfile
    {
        /// <summary>
        /// Phone number
        /// </summary>
        [XmlElement("phone")]
        public string Phone;

        /// <summary>
        /// Username
        /// </summary>
        [XmlElement("username")]
        public string Username;

        /// <summary>
        /// Password
        /// </summary>
        [XmlElement("password")]
        public string Password;

        /// <summary>
        /// Whether digital detect is enabled or not
        /// </summary>
        [XmlElement("detectdigital")]
        public bool DetectDigital;

        /// <summary>
        /// Whether call waiting is enabled or not
        /// </summary>
        [XmlElement("enablecallwaiting")]
        public bool EnableCallWaiting;

        /// <summary>
        /// Whether caller ID is enabled or not
        /// </summary>
        [XmlElement("enablecallerid")]
        public bool EnableCallerID;

        /// <summary>
        /// Whether remember password is enabled or not
        /// </summary>
        [XmlElement("rememberpassword")]
        public bool RememberPassword;

        /// <summary>
        /// WAN TechnologyProfile Type
        /// </summary>
        [XmlIgnore()]
        public override TechnologyType Type { get { return TechnologyType.Wan; } }

    }
}
