/*
 * Adds dial-up connection settings to TechnologyProfile under a "wwan" XML element. These cover
 * credentials, APN, SMS center, phone number, protocol, authentication options and static IP and
 * DNS addresses. Each public field maps to one child element.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable, XmlRoot("wwan"), Cachable, SMGenerator(ClassMethods = (ClassMethods.DeepCopy | ClassMethods.Events)), System.Diagnostics.DebuggerStepThrough]
    public class WwanTechnologyProfile : TechnologyProfile
    {
        [XmlElement("username")]
        public string Username;

        [XmlElement("password")]
        public string Password;

        [XmlElement("apn")]
        public string APN;

        [XmlElement("smsc")]
        public string SMSC;

        [XmlElement("phone")]
        public string Phone;

        [XmlElement("protocol")]
        public string Protocol;

        [XmlElement("qnc")]
        public bool QNC;

        [XmlElement("packagecode")]
        public int PackageCode;

        [XmlElement("authenticationprompt")]
        public bool authenticationprompt;

        [XmlElement("authenticationmode")]
        public int AuthenticationMode;

        [XmlElement("dhcp")]
        public bool DHCP;

        [XmlElement("ipaddress")]
        public string IPAddress;

        [XmlElement("primarydns")]
        public string PrimaryDNS;

        [XmlElement("secondarydns")]
        public string SecondaryDNS;

        /// <summary>
        /// Marked XmlIgnore because it is a computed, read-only override. It is neither written to
        /// nor read from XML.
        /// </summary>
        [XmlIgnore]
        public override TechnologyType Type
        {
            // Fixed at dial for every instance of this class, whatever its field values.
            get { return TechnologyType.dial; }
        }
    }
}
