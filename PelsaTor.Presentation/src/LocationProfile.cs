/*
 * Holds one location profile. It has identity fields and flags used through IProfile, then network
 * settings for LAN addressing, DNS, proxy, VPN, radios and sharing, and lists of apps, drives,
 * shares, bridged networks and technology profiles. Every public field and property except
 * PreConfigured maps to an element under locationprofile, so a new field needs only its own
 * XmlElement name. PreConfigured is worked out from ID rather than stored, and GetHashCode also
 * keys on ID, so two profiles with the same ID hash alike.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Location Profile.
    /// </summary>
    [XmlRoot("locationprofile")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Cachable]
    [Serializable]
    public class LocationProfile : ParamClass, IProfile
    {
        #region IProfile Members

        /// <summary>
        /// Profiles start unlocked, and Lock only stores and returns this flag, with no checks in
        /// its setter.
        /// </summary>
        private bool _lock = false;
        [XmlElement("lock")]
        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }
        /// <summary>
        /// The profile's identifier, which drives both PreConfigured and GetHashCode; it stays null
        /// until it is set or read from the id element.
        /// </summary>
        private String _id;
        [XmlElement("id")]
        public String ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Stays false when no global element is present.
        /// </summary>
        private bool _global;
        [XmlElement("global")]
        public bool Global
        {
            get { return _global; }
            set { _global = value; }
        }
        /// <summary>
        /// Left out of the XML because its value is worked out from ID each time it is read.
        /// </summary>
        [XmlIgnore]
        public bool PreConfigured
        {
            get
            {
                // The type is fully qualified because, inside this class, the bare name Global
                // resolves to the Global property above and not to the type holding
                // DefaultLocationProfileID. For example, a profile whose ID equals that default ID
                // reports true, and any other ID reports false.
                return ID == PelsaTor.Presentation.Global.DefaultLocationProfileID;
            }
            // Assignments are discarded, so whether a profile counts as preconfigured can change
            // only through ID.
            set
            {
            }
        }
        [XmlElement("icon")]
        public String Icon;
        #endregion

        [XmlElement("enable8021xcredentials")]
        public Boolean Enable8021xCredentials;
        [XmlElement("ipaddress")]
        public String LANIPAddress;
        [XmlElement("lansubnetmask")]
        public String LANSubnetMask;
        [XmlElement("landefaultgateway")]
        public String LANDefaultGateway;
        [XmlElement("primarydns")]
        public String LANPrimaryDNS;
        [XmlElement("secondarydns")]
        public String LANSecondaryDNS;
        [XmlElement("hiddenprimarydns")]
        public String HiddenPrimaryDNS;
        [XmlElement("hiddensecondarydns")]
        public String HiddenSecondaryDNS;
        [XmlElement("hiddendomain")]
        public String HiddenDomain;
        [XmlElement("hiddengateway")]
        public String HiddenGateway;
        [XmlElement("hiddengatewaymacaddress")]
        public String HiddenGatewayMACAddress;
        [XmlElement("dhcp")]
        public Boolean LANDHCP;
        [XmlElement("browserclientapp")]
        public WebBrowser BrowserClientApp;
        [XmlElement("homepage")]
        public String HomePage;
        [XmlElement("useproxy")]
        public Boolean UseProxy;
        [XmlElement("proxyaddress")]
        public String ProxyAddress;
        [XmlElement("bypassproxyforlocaladdresses")]
        public Boolean BypassProxyForLocalAddresses;
        [XmlElement("proxyexceptionlist")]
        public String ProxyExceptionList;
        [XmlElement("autoconfigscript")]
        public String AutoConfigScript;
        [XmlElement("enablefilesharing")]
        public Boolean EnableFileSharing;
        [XmlElement("defaultprinter")]
        public String DefaultPrinter;
        [XmlElement("firewallclientapp")]
        public Boolean FirewallClientApp;
        [XmlElement("vpnclientapp")]
        public string VPNClientApp;
        [XmlElement("vpnprofile")]
        public String VPNProfile;
        [XmlElement("vpnclientappparams")]
        public String VPNClientAppParams;
        [XmlElement("autoconnectvpn")]
        public Boolean AutoConnectVPN;
        [XmlElement("enablebt")]
        public Boolean EnableBT;
        [XmlElement("enableuwb")]
        public Boolean EnableUWB;
        [XmlElement("enablegps")]
        public Boolean EnableGPS;
        [XmlElement("autoactivategps")]
        public Boolean AutoActivateGPS;
        [XmlElement("enableconcurrentnetworkconnections")]
        public Boolean EnableConcurrentNetworkConnections;
        [XmlElement("enableinternetconnectionsharing")]
        public Boolean EnableInternetConnectionSharing;
        [XmlElement("enablesecurityattribute")]
        public Boolean EnableSecurityAttribute;
        [XmlElement("enablefoldersharingattribute")]
        public Boolean EnableFolderSharingAttribute;
        [XmlElement("enablemapnetworkdriveattribute")]
        public Boolean EnableMapNetworkDriveAttribute;
        [XmlElement("enableinternetbrowserattribute")]
        public Boolean EnableInternetBrowserAttribute;
        [XmlElement("enablelaunchapplicationattribute")]
        public Boolean EnableLaunchApplicationAttribute;
        [XmlElement("enableprintersattribute")]
        public Boolean EnablePrintersAttribute;
        [XmlElement("enablewpanattribute")]
        public Boolean EnableWPANAttribute;
        [XmlElement("enablegpsattribute")]
        public Boolean EnableGPSAttribute;
        [XmlElement("enablevpnattribute")]
        public Boolean EnableVPNAttribute;
        [XmlElement("removeexistingdrivesattribute")]
        public Boolean RemoveExistingDrivesAttribute;

        /// <summary>
        /// Each list starts empty rather than null, so entries can be added right away. Because
        /// XmlElement is on a list, each entry is written as its own repeated launchapps element,
        /// with no wrapping element.
        /// </summary>
        [XmlElement("launchapps")]
        public List<String> LaunchApps = new List<string>();

        [XmlElement("mappeddrives")]
        public List<String> MappedDrives = new List<string>();

        [XmlElement("foldershares")]
        public List<String> FolderShares = new List<string>();

        [XmlElement("printershares")]
        public List<String> PrinterShares = new List<string>();

        [XmlElement("bridgednetworks")]
        public List<String> BridgedNetworks = new List<string>();

        [XmlElement("technologyprofiles")]
        public List<String> TechnologyProfiles = new List<string>();

        /// <summary>
        /// Uses the ID's hash when an ID is set, so profiles with equal IDs hash alike whatever
        /// their other settings are. When ID is null it falls back to the base hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ID == null ? base.GetHashCode() : ID.GetHashCode();
        }
    }
}
