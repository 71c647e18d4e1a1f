/*
 * Holds wireless broadband settings that serialize to and from a "wwansettings" XML element, one
 * child element per public member. Defaults are set by field initializers, so any element missing
 * from the input keeps its initial value. Roaming mode is the only member with logic: it is kept
 * in a private field behind a property that normalizes its input.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable, XmlRoot("wwansettings"), Cachable, SMGenerator(ClassMethods=(ClassMethods.DeepCopy|ClassMethods.Events)), DebuggerStepThrough]
    public class BroadbandSettings : ParamClass
    {
		
		[XmlElement("roamingmode")]
		public RoamingModeEnum RoamingMode {
			get { return _RoamingMode; }
			// Undefined is never stored, because it is mapped to Auto here. Deserialization also
			// goes through this setter, so a "roamingmode" element holding the Undefined value is
			// read back as Auto.
			set { _RoamingMode = value == RoamingModeEnum.Undefined ? RoamingModeEnum.Auto : value; }
		}
		
		[XmlElement("disablesms")] public bool DisableSMS = false;
		
        [XmlElement("enforcevpn")]
        public bool EnforceVPN = false;
		
        [XmlElement("showactivationreminder")]
        public bool ShowActivationReminder = true;
		
        [XmlElement("autoconnect")]
        public bool AutoConnect = false;

        private RoamingModeEnum _RoamingMode = RoamingModeEnum.Auto;

        [XmlElement("servicemode")]
        public ServiceModeEnum ServiceMode = ServiceModeEnum.Auto;         

        [XmlElement("autolock")]
        public bool AutoLock = false;

        [XmlElement("pincode")]
        public int PinCode = 0;

        [XmlElement("networkselection")]
        public ManualAuto NetworkSelection = ManualAuto.Auto;

        [XmlElement("networkname")]
        public string NetworkName = string.Empty;

        /// <summary>
        /// XML element names are case-sensitive, so input must spell this element exactly as
        /// "networkCode".
        /// </summary>
        [XmlElement("networkCode")]
        public int NetworkCode = 0;

        [XmlElement("smstoemailgateway")]
        public string SMStoEmailGateway = string.Empty;

        [XmlElement("selectedprofileid")]
        public string SelectedProfileID = string.Empty;
    }
}
