/*
 * Defines the XML envelope used to exchange requests, responses and notifications, along with
 * several payload classes it can carry. XmlSerializer reads and writes SMApplicationMessage,
 * choosing each payload's concrete class from its element name through the attribute tables on
 * Params and Notification. Typed accessors such as Profiles, AccessPoints, DeviceStates,
 * TechProfile and Param look at Params and decide the payload type from its first entry.
 * IsNotification classifies a message using CommandToken and TypeId. The static factories set
 * TypeId from a ProfileAction and attach the key or payload.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Common;
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    /// <summary>
    /// Root envelope, serialized with no namespace; the routing fields are XML attributes and the
    /// payloads are child elements.
    /// </summary>
    [Serializable()]
    [XmlRootAttribute("SMApplicationMessage", Namespace = "", IsNullable = false)]
    public class SMApplicationMessage
    {
        /// <summary>
        /// Routing identifier: the factories set it to action.ToString(), IsNotification matches it
        /// against the MessageType enum names, and GetHashCode hashes it.
        /// </summary>
        [XmlAttribute()]
        public string TypeId;
        [XmlAttribute()]
        public string ClientID;
        [XmlAttribute()]
        public string Username;
        /// <summary>
        /// Serialized as an XML attribute in the serializer's standard date-time text form.
        /// </summary>
        [XmlAttribute()]
        public DateTime Timestamp;
        /// <summary>
        /// A non-empty token makes IsNotification return false whatever TypeId holds, so a message
        /// that carries one is treated as a response.
        /// </summary>
        [XmlAttribute()]
        public string CommandToken;

        /// <summary>
        /// Computed from other fields and so excluded from XML; it is recomputed on every read and
        /// scans the MessageType names each time.
        /// </summary>
        [XmlIgnore]
        public bool IsNotification
        {
            get
            {
				// This local shares the property's name and holds the working result until it is
				// returned.
				bool IsNotification = false;
                // Short-circuits: a message with any command token is never counted as a
                // notification, even when TypeId names a MessageType member.
                if (!String.IsNullOrEmpty(CommandToken))
                {
					// Is a response:
                    return IsNotification;
                }
                string pe;
                // The check is a linear scan over MessageType's member names, so TypeId has to
                // spell a member name, not a numeric value.
                string[] list = Enum.GetNames(typeof(MessageType));
                for (int i = 0; i < list.Length; i++)
                {
                    pe = list[i];
                    // The comparison ignores case, so a TypeId of "abc" matches a member named
                    // "Abc". A null TypeId compares unequal to every name, which leaves the result
                    // false.
                    if (string.Compare(pe, TypeId, true) == 0)
                    {
                        IsNotification = true;
                        break;
                    }
                }
                // An unmatched TypeId is only traced when a notification payload is present;
                // either way the property returns false.
                if (!IsNotification)
                {
                    if (Notification != null)
                    {
						SMTraceUtility.Info(SMTraceLevel.Data, String.Format("Received unregistered notification: TypeID='{0}', Notification Type ='{1}'",
								TypeId, Notification.GetType().FullName));
                    }
                }
				return IsNotification;
            }
        }

        /// <summary>
        /// Excluded from XML. It returns null unless Params is non-null, non-empty and its first
        /// entry is a TechProfileShort.
        /// </summary>
        [XmlIgnore]
        public List<TechProfileShort> Profiles
        {
            get
            {
                // Only the first entry's type is checked. The whole list is then cast through
                // Converter, so every entry is expected to be a TechProfileShort.
                if (Params != null && Params.Count > 0 && Params[0] is TechProfileShort)
                    return Params.ConvertAll<TechProfileShort>(new Converter<ParamClass, TechProfileShort>(Converter<TechProfileShort>));
                return null;
            }
        }

        /// <summary>
        /// Works the same way as Profiles but for AccessPoint. It returns a new list each time, so
        /// changes to that list do not reach Params.
        /// </summary>
        [XmlIgnore]
        public List<AccessPoint> AccessPoints
        {
            get
            {
                // Only Params[0] decides the type; ConvertAll then casts each entry, and an entry
                // of another type raises InvalidCastException.
                if (Params != null && Params.Count > 0 && Params[0] is AccessPoint)
                    return Params.ConvertAll<AccessPoint>(new Converter<ParamClass, AccessPoint>(Converter<AccessPoint>));
                return null;
            }
        }

        /// <summary>
        /// Unlike Profiles and AccessPoints, this one converts with "as". An entry that is not a
        /// BaseDeviceState becomes a null slot instead of raising an exception.
        /// </summary>
        [XmlIgnore]
        public List<BaseDeviceState> DeviceStates
        {
            get
            {
                // Returns null for a null or empty list, or when the first entry is not a device
                // state.
                if (Params == null || Params.Count == 0 || !(Params[0] is BaseDeviceState))
                    return null;
                // The result is pre-sized to Params.Count and keeps one slot per entry in the same
                // order; for example, three entries give three slots.
                List<BaseDeviceState> list = new List<BaseDeviceState>(Params.Count);
                foreach (ParamClass p in Params) list.Add(p as BaseDeviceState);
				return list;
            }
        }

        /// <summary>
        /// This has no setter, so XmlSerializer does not write it even though it lacks XmlIgnore.
        /// It returns null when the first payload is absent or is not a TechnologyProfile.
        /// </summary>
        public TechnologyProfile TechProfile
        {
            get
            {
                return Param as TechnologyProfile;
            }
        }

        /// <summary>
        /// A single-payload view of Params that reads and writes only index 0, for messages that
        /// carry one parameter.
        /// </summary>
        [XmlIgnore]
        public ParamClass Param
        {
            get
            {
                // Returns null on an empty list, so callers can test for a missing payload without
                // checking Count.
                if (Params.Count > 0) return Params[0];
                return null;
            }
            set
            {
                // On an empty list the value is appended; otherwise it replaces entry 0 and leaves
                // later entries as they are. For example, [a, b] set to c becomes [c, b], and
                // setting null on an empty list adds one null entry.
                if (Params.Count == 0)
                    Params.Add(value);
                else
                    Params[0] = value;
            }
        }

        /// <summary>
        /// Each attribute maps an XML element name to a concrete ParamClass type, so
        /// deserialization builds the right subclass for each child and keeps document order.
        /// Serializing an instance of a type not listed here makes XmlSerializer throw
        /// InvalidOperationException, so a new payload class needs its own entry. The initializer
        /// gives each message an empty list, which Param and the factories rely on.
        /// </summary>
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATASettings),ElementName="poundpoundcommandresponsedatasettings")]
        [XmlElement(Type=typeof(GpsTechnologyProfile),ElementName="gps")]
        [XmlElement(Type=typeof(BroadbandSIMPIN),ElementName="setsimpin")]
        [XmlElement(Type=typeof(BroadbandActivationInfo),ElementName="activationinfo")]
        [XmlElement(Type=typeof(BroadbandChangeCode),ElementName="wwanchangecode")]
        [XmlElement(Type=typeof(BroadbandLockStatus),ElementName="wwanlock")]
        [XmlElement(Type=typeof(BroadbandSIMStatus),ElementName="wwansimstatus")]
        [XmlElement(Type=typeof(BroadbandDeleteSMS),ElementName="smsdelete")]
        [XmlElement(Type=typeof(BroadbandSendSMS),ElementName="smssend")]
        [XmlElement(Type=typeof(BroadbandSMSStatus),ElementName="smsstatus")]
        [XmlElement(Type=typeof(BroadbandSMSStatusResponse),ElementName="smsstatusresponse")]
        [XmlElement(Type=typeof(ProgramSettings),ElementName="program")]
        [XmlElement(Type=typeof(BroadbandSettings),ElementName="wwansettings")]
        [XmlElement(Type=typeof(WlanSettings),ElementName="wlansettings")]
        [XmlElement(Type=typeof(CatcherSettings),ElementName="catchersettings")]
        [XmlElement(Type=typeof(HardwareSettings),ElementName="hardwaresettings")]
        [XmlElement(Type=typeof(LocationSettings),ElementName="locationsettings")]
        [XmlElement(Type=typeof(DeviceRadio),ElementName="deviceradio")]
        [XmlElement(Type=typeof(DevicePower),ElementName="devicepower")]
        [XmlElement(Type=typeof(LocationProfile),ElementName="locationprofile")]
        [XmlElement(Type=typeof(ProfileOrder),ElementName="profileorder")]
        [XmlElement(Type=typeof(WWANActivation),ElementName="wwanactivation")]
        [XmlElement(Type=typeof(AirplaneModeResponse),ElementName="airplanemode")]
        [XmlElement(Type=typeof(LocationApplied),ElementName="locationapplied")]
        [XmlElement(Type=typeof(GlobalData),ElementName="globaldata")]
        [XmlElement(Type=typeof(VpnProfileSettings),ElementName="vpnprofilesettings")]
        [XmlElement(Type=typeof(SystemConfiguration),ElementName="systemconfiguration")]
        [XmlElement(Type=typeof(ConnectionLogResponse),ElementName="connectionlogresponse")]
        [XmlElement(Type=typeof(DeviceRelease),ElementName="devicerelease")]
        [XmlElement(Type=typeof(LogStatus),ElementName="logstatus")]
        [XmlElement(Type=typeof(ConnectTPwithUserPwd),ElementName="connecttpwithuserpwd")]
        [XmlElement(Type=typeof(WWANImageInfo),ElementName="wwanimageinfo")]
        [XmlElement(Type=typeof(PoundPoundCommand),ElementName="poundpoundcommand")]
        [XmlElement(Type=typeof(PoundPoundCommandRequest),ElementName="poundpoundcommandrequest")]
        [XmlElement(Type=typeof(PoundPoundCommandResponse),ElementName="poundpoundcommandresponse")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDEBUG),ElementName="poundpoundcommandrequestdebug")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDEBUG),ElementName="poundpoundcommandresponsedebug")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestRTN),ElementName="poundpoundcommandrequestrtn")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseRTN),ElementName="poundpoundcommandresponsertn")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestLIST),ElementName="poundpoundcommandrequestlist")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseLIST),ElementName="poundpoundcommandresponselist")]
        [XmlElement(Type=typeof(WwanTechnologyProfile),ElementName="wwan")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseLDF),ElementName="poundpoundcommandresponseldf")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestGPS),ElementName="poundpoundcommandrequestgps")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseGPS),ElementName="poundpoundcommandresponsegps")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATAProper),ElementName="poundpoundcommandrequestdataproper")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATAProper),ElementName="poundpoundcommandresponsedataproper")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATAProfile),ElementName="poundpoundcommandrequestdataprofile")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATAProfile),ElementName="poundpoundcommandresponsedataprofile")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATAMobileIP),ElementName="poundpoundcommandrequestdatamobileip")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATAMobileIP),ElementName="poundpoundcommandresponsedatamobileip")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATASettings),ElementName="poundpoundcommandrequestdatasettings")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATA),ElementName="poundpoundcommandrequestdata")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATA),ElementName="poundpoundcommandresponsedata")]
        [XmlElement(Type=typeof(SIMContact),ElementName="simcontact")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestDATAEVDORevA),ElementName="poundpoundcommandrequestdataevdoreva")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseDATAEVDORevA),ElementName="poundpoundcommandresponsedataevdoreva")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestRESET),ElementName="poundpoundcommandrequestreset")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseRESET),ElementName="poundpoundcommandresponsereset")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestMSL),ElementName="poundpoundcommandrequestmsl")]
        [XmlElement(Type=typeof(PoundPoundCommandResponseMSL),ElementName="poundpoundcommandresponsemsl")]
        [XmlElement(Type=typeof(CarrierSettingRequest),ElementName="carriersettingrequest")]
        [XmlElement(Type=typeof(CarrierSettingResponse),ElementName="carriersettingresponse")]
        [XmlElement(Type=typeof(ActiveProfileList),ElementName="activeprofilelist")]
        [XmlElement(Type=typeof(AdapterEntry),ElementName="adapterentry")]
        [XmlElement(Type=typeof(WwanNetworkInfo),ElementName="wwannetworkinfo")]
        [XmlElement(Type=typeof(ConnectionLogEntry),ElementName="connectionlogentry")]
        [XmlElement(Type=typeof(DiagnosticsData),ElementName="diagnosticsdata")]
        [XmlElement(Type=typeof(BroadbandSMS),ElementName="wwansms")]
        [XmlElement(Type=typeof(TechProfileShort),ElementName="profile")]
        [XmlElement(Type=typeof(AccessPoint),ElementName="accesspoint")]
        [XmlElement(Type=typeof(LocationProfileShort),ElementName="locationtechprofile")]
        [XmlElement(Type=typeof(PoundPoundCommandRequestLDF),ElementName="poundpoundcommandrequestldf")]
        [XmlElement(Type=typeof(LanDeviceInfo),ElementName="landeviceinfo")]
        [XmlElement(Type=typeof(WanDeviceInfo),ElementName="wandeviceinfo")]
        [XmlElement(Type=typeof(WlanDeviceInfo),ElementName="wlandeviceinfo")]
        [XmlElement(Type=typeof(GpsDeviceInfo),ElementName="gpsdeviceinfo")]
        [XmlElement(Type=typeof(WwanDeviceInfo),ElementName="wwandeviceinfo")]
        [XmlElement(Type=typeof(WlanCState),ElementName="wlancstate")]
        [XmlElement(Type=typeof(WwanCState),ElementName="wwancstate")]
        [XmlElement(Type=typeof(WanCState),ElementName="wancstate")]
        [XmlElement(Type=typeof(LanDeviceState),ElementName="landevicestate")]
        [XmlElement(Type=typeof(WanDeviceState),ElementName="wandevicestate")]
        [XmlElement(Type=typeof(GpsDeviceState),ElementName="gpsdevicestate")]
        [XmlElement(Type=typeof(WlanDeviceState),ElementName="wlandevicestate")]
        [XmlElement(Type=typeof(WwanDeviceState),ElementName="wwandevicestate")]
        [XmlElement(Type=typeof(BluetoothDeviceState),ElementName="bluetoothdevicestate")]
        [XmlElement(Type=typeof(UWBDeviceState),ElementName="uwbdevicestate")]
        [XmlElement(Type=typeof(SmartcardDeviceState),ElementName="smartcarddevicestate")]
        [XmlElement(Type=typeof(VpnProfileSettingsShort),ElementName="vpnprofilesettingsshort")]
        [XmlElement(Type=typeof(WanTechnologyProfile),ElementName="wan")]
        [XmlElement(Type=typeof(WlanTechnologyProfile),ElementName="wlan")]
        public List<ParamClass> Params = new List<ParamClass>();
        /// <summary>
        /// Holds at most one event payload, chosen by element name from this table; the table is
        /// separate from the one on Params. IsNotification reads this field only to name its
        /// runtime type in the trace message.
        /// </summary>
        [XmlElement(Type=typeof(SMSNotification),ElementName="smsnotification")]
        [XmlElement(Type=typeof(WANConnectPrompt),ElementName="wanconnectprompt")]
        [XmlElement(Type=typeof(LocationPromptAddNew),ElementName="locationpromptaddnew")]
        [XmlElement(Type=typeof(LocationPromptSwitchTo),ElementName="locationpromptswitchto")]
        [XmlElement(Type=typeof(LocationPromptMultiChoice),ElementName="locationpromptmultichoice")]
        [XmlElement(Type=typeof(ActivateLocationEvent),ElementName="activatelocation")]
        [XmlElement(Type=typeof(DeActivateLocationEvent),ElementName="deactivatelocation")]
        [XmlElement(Type=typeof(ServerEvent),ElementName="serverevent")]
        [XmlElement(Type=typeof(BroadbandSendSMSResponse),ElementName="smssendresponse")]
        [XmlElement(Type=typeof(WWANConnectionStateChanged),ElementName="wwanconnectionstatechanged")]
        [XmlElement(Type=typeof(LanConnectionStateChanged),ElementName="lanconnectionstatechanged")]
        [XmlElement(Type=typeof(GpsConnectionStateChanged),ElementName="gpsconnectionstatechanged")]
        [XmlElement(Type=typeof(WANConnectionStateChanged),ElementName="wanconnectionstatechanged")]
        [XmlElement(Type=typeof(WifiConnectionStateChanged),ElementName="wificonnectionstatechanged")]
        [XmlElement(Type=typeof(SIMNotification),ElementName="simnotification")]
        [XmlElement(Type=typeof(WIFIEVENT),ElementName="wifievent")]
        [XmlElement(Type=typeof(LocationChangedEvent),ElementName="locationchanged")]
        [XmlElement(Type=typeof(DeviceStateEvent),ElementName="devicestateevent")]
        [XmlElement(Type=typeof(WANRAS),ElementName="wanras")]
        [XmlElement(Type=typeof(GpsLocationFix),ElementName="gpseventfix")]
        [XmlElement(Type=typeof(WWANError),ElementName="wwanerror")]
        [XmlElement(Type=typeof(WWANEvent),ElementName="wwanevent")]
        [XmlElement(Type=typeof(WWANRAS),ElementName="wwanras")]
        public SMApplicationNotification Notification;
        /// <summary>
        /// A plain downcast used as the ConvertAll delegate. A null entry passes through as null,
        /// and an entry of a different type raises InvalidCastException.
        /// </summary>
        public static T Converter<T>(ParamClass input) where T : ParamClass { return (T)input; }

        /// <summary>
        /// IsNullable is false, so a null Result writes no element at all instead of an element
        /// marked as nil.
        /// </summary>
        [XmlElement("result",IsNullable=false)]
        public ResponseResult Result;
        /// <summary>
        /// The hash depends only on TypeId, so messages with the same TypeId fall into the same
        /// bucket whatever their payloads are.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashing a message that has no TypeId throws, so placing it in a hashed collection
            // fails before the message is sent.
            if (TypeId == null) throw new Exception("The command is not supposed to be sent without TypeId specified.");
            return TypeId.GetHashCode();
        }

        /// <summary>
        /// Builds an SMApplicationRequest instead of a bare message, stores the key, and leaves
        /// Params empty.
        /// </summary>
        public static SMApplicationMessage GenerateApplicationRequest(string Key, ProfileAction action)
        {
            SMApplicationRequest request = new SMApplicationRequest();
            // A null key becomes an empty string, so the key field is never null on a request
            // built here.
            request.Key = Key == null ? "" : Key;
            request.TypeId = action.ToString();
            return request;
        }

        /// <summary>
        /// Unlike the key overload, this creates a plain SMApplicationMessage. Param's setter puts
        /// the payload at Params[0], so the accessors find it there.
        /// </summary>
        public static SMApplicationMessage GenerateApplicationRequest(ParamClass param, ProfileAction action)
        {
            SMApplicationMessage message = new SMApplicationMessage();
            message.Param = param;
            message.TypeId = action.ToString();
            return message;
        }
    }
    
    /// <summary>
    /// Notification payload. Inside an envelope it is named by the "smsnotification" entry in
    /// Notification's table; its own XmlRoot applies only when it is serialized alone.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("smsnotification")]
    [System.Diagnostics.DebuggerStepThrough()]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class SMSNotification : PelsaTor.Presentation.SMApplicationNotification
    {
        /// <summary>
        /// new Int32() is 0, so Count reads 0 when the element is absent from the incoming XML.
        /// </summary>
        [XmlElement("count")]
		public int Count = new Int32();
        [XmlElement("sendstatus")]
		public string SendStatus;
    }
	
    /// <summary>
    /// SIM contact payload, carried in Params under the element name "simcontact".
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("simcontact")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    public class SIMContact : PelsaTor.Presentation.ParamClass
    {
        /// <summary>
        /// Defaults to 0 when the "cid" element is missing.
        /// </summary>
        [XmlElement("cid")]
		public System.Int32 ContactID = new Int32();
        [XmlElement("name")]
		public System.String Name;
        [XmlElement("address")]
		public System.String Address;
        /// <summary>
        /// Starts at the enum's default value and is only changed when an "addresstype" element is
        /// present.
        /// </summary>
        [XmlElement("addresstype")]
		public PelsaTor.Presentation.AddressType AddressType = new PelsaTor.Presentation.AddressType();
    }
	
    /// <summary>
    /// Extends PoundPoundCommandResponseDATA with profile fields. Each element name is the
    /// lower-cased field name, and these names must match the incoming XML exactly.
    /// </summary>
    [System.Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Format | ClassMethods.vFormat)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Xml.Serialization.XmlRootAttribute("poundpoundcommandresponsedataprofile")]
	[Cachable()]
    public class PoundPoundCommandResponseDATAProfile : PelsaTor.Presentation.PoundPoundCommandResponseDATA
    {
        /// <summary>
        /// Defaults to 0 when the element is absent; the flags below default to false in the same
        /// way.
        /// </summary>
        [XmlElement("m_intprofileindex")]
		public System.Int32 m_intProfileIndex = new Int32();
        [XmlElement("mbreversetunnelling")]
		public System.Boolean mbReverseTunnelling = new Boolean();
        [XmlElement("m_strusernai")]
		public System.String m_strUserNAI;
        /// <summary>
        /// The string fields start as null, and XmlSerializer omits a null string element on
        /// output, so unset values are simply left out of the XML.
        /// </summary>
        [XmlElement("m_straaasharedsecret")]
		public System.String m_strAAASharedSecret;
        [XmlElement("m_straaaspi")]
		public System.String m_strAAASPI;
        [XmlElement("m_strhaspi")]
		public System.String m_strHASPI;
        [XmlElement("m_strhomeaddress")]
		public System.String m_strHomeAddress;
        [XmlElement("m_strprimaryhaaddress")]
		public System.String m_strPrimaryHAAddress;
        [XmlElement("m_strsecondaryhaaddress")]
		public System.String m_strSecondaryHAAddress;
        [XmlElement("m_strhasecret")]
		public System.String m_strHASecret;
        /// <summary>
        /// Defaults to false when no "mbhasecretenabled" element is present.
        /// </summary>
        [XmlElement("mbhasecretenabled")]
		public System.Boolean mbHASecretEnabled = new Boolean();
        [XmlElement("mbprofileenabled")]
		public System.Boolean mbProfileEnabled = new Boolean();
    }
	
    /// <summary>
    /// SMS status payload, carried in Params under "smsstatus"; the response counterpart is mapped
    /// there separately under "smsstatusresponse".
    /// </summary>
    [System.Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse)]
    [System.Xml.Serialization.XmlRootAttribute("smsstatus")]
    [System.Diagnostics.DebuggerStepThrough()]
    public class BroadbandSMSStatus : PelsaTor.Presentation.ParamClass
    {
        [XmlElement("messagestore")]
		public System.String MessageStore;
        /// <summary>
        /// Defaults to 0 when "messageid" is absent.
        /// </summary>
        [XmlElement("messageid")]
		public System.Int32 MessageId = new Int32();
        /// <summary>
        /// The XML element is "status", not the field name, so the tag and the C# member differ
        /// here.
        /// </summary>
        [XmlElement("status")]
		public PelsaTor.Presentation.SMSMessageStatus MessageStatus = new PelsaTor.Presentation.SMSMessageStatus();
    }
	
    /// <summary>
    /// Wireless settings payload, mapped in Params under "wlansettings".
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("wlansettings")]
    [System.Diagnostics.DebuggerStepThrough()]
    [SMGenerator(ClassMethods = ClassMethods.Format | ClassMethods.vFormat)]
    public class WlanSettings : PelsaTor.Presentation.ParamClass
    {
        [XmlElement("disableadhoc")]
		public System.Boolean DisableAdHoc = new Boolean();
        /// <summary>
        /// Starts at the enum's default value until a "networktype" element supplies another.
        /// </summary>
        [XmlElement("networktype")]
		public PelsaTor.Presentation.NetworkType NetworkType = new PelsaTor.Presentation.NetworkType();
        [XmlElement("bssid")]
		public System.String BSSID;
    }
	
    /// <summary>
    /// Flat application-settings payload. Each flag defaults to false and each number to 0, so
    /// elements missing from incoming XML read as those defaults.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("program")]
    [SMGenerator(ClassMethods = ClassMethods.Format | ClassMethods.vFormat)]
    [System.Diagnostics.DebuggerStepThrough()]
    public class ProgramSettings : PelsaTor.Presentation.ParamClass
    {
        [XmlElement("showtrayicon")]
		public System.Boolean ShowTrayIcon = new Boolean();
        [XmlElement("disablenotifications")]
		public System.Boolean DisableNotifications = new Boolean();
        [XmlElement("ethernetsupport")]
		public System.Boolean EthernetSupport = new Boolean();
        [XmlElement("wifisupport")]
		public System.Boolean WifiSupport = new Boolean();
        [XmlElement("broadbandsupport")]
		public System.Boolean BroadbandSupport = new Boolean();
        [XmlElement("dialupsupport")]
		public System.Boolean DialupSupport = new Boolean();
        [XmlElement("gpssupport")]
		public System.Boolean GpsSupport = new Boolean();
        [XmlElement("disablewifionlandetect")]
		public System.Boolean DisableWifiOnLanDetect = new Boolean();
        [XmlElement("disablebroadbandonlandetect")]
		public System.Boolean DisableBroadbandOnLanDetect = new Boolean();
        /// <summary>
        /// Starts at the GPSMode enum's default value unless a "gpsmode" element is present.
        /// </summary>
        [XmlElement("gpsmode")]
		public PelsaTor.Presentation.GPSMode GpsMode = new PelsaTor.Presentation.GPSMode();
        /// <summary>
        /// The element name "linterval" is shorter than the field name, so XML written by hand has
        /// to use the short tag.
        /// </summary>
        [XmlElement("linterval")]
		public PelsaTor.Presentation.LocationInterval LocationInterval = new PelsaTor.Presentation.LocationInterval();
        [XmlElement("showallnetworks")]
		public System.Boolean ShowAllNetworks = new Boolean();
        /// <summary>
        /// The string settings stay null when absent and are left out when the object is
        /// serialized.
        /// </summary>
        [XmlElement("vpnclientapp")]
		public System.String VPNClientApp;
        [XmlElement("vpnprofile")]
		public System.String VPNProfile;
        [XmlElement("autoconnectvpn")]
		public System.Boolean AutoConnectVPN = new Boolean();
        [XmlElement("enforcevpn")]
		public System.Boolean EnforceVPN = new Boolean();
        [XmlElement("customclientparams")]
		public System.String CustomClientParams;
        /// <summary>
        /// The element tag drops the field's "Notification" suffix, so the XML uses
        /// "suppresswifiisnotcontrolled".
        /// </summary>
        [XmlElement("suppresswifiisnotcontrolled")]
		public System.Boolean SuppressWifiIsNotControlledNotification = new Boolean();
        [XmlElement("outsideucm")]
		public System.Boolean OutsideUCM = new Boolean();
        /// <summary>
        /// An integer setting that reads 0 when the element is absent.
        /// </summary>
        [XmlElement("mousehoverdelay")]
		public System.Int32 MouseHoverDelay = new Int32();
        [XmlElement("powerwwanoffonexit")]
		public System.Boolean PowerWWanOffOnExit = new Boolean();
        [XmlElement("powerwwanononlaunch")]
		public System.Boolean PowerWWanOnOnLaunch = new Boolean();
        [XmlElement("launchapplicationonstartup")]
		public System.Boolean LaunchApplicationOnStartup = new Boolean();
        [XmlElement("showcmuionlaunch")]
		public System.Boolean ShowCMUIOnLaunch = new Boolean();
        [XmlElement("autoshowvzusage")]
		public System.Boolean AutoShowVZUsage = new Boolean();
        [XmlElement("autofirmwareswitch")]
		public System.Boolean AutoFirmwareSwitch = new Boolean();
        [XmlElement("showminimizedwarningdialog")]
		public System.Boolean ShowMinimizedWarningDialog = new Boolean();
        [XmlElement("disablesimultaneousconnections")]
		public System.Boolean DisableSimultaneousConnections = new Boolean();
        /// <summary>
        /// Element and field share the spelling "sattelite", and the incoming XML must use that
        /// same spelling.
        /// </summary>
        [XmlElement("downloadsattelitecachedata")]
		public System.Boolean DownloadSatteliteCacheData = new Boolean();
        [XmlElement("autosndrcvgpsdatatothirdpartyonstartup")]
		public System.Boolean AutoSndRcvGpsDataToThirdPartyOnStartup = new Boolean();
        [XmlElement("allowassistedgps")]
		public System.Boolean AllowAssistedGPS = new Boolean();
        [XmlElement("showgpsinformationtipongpstab")]
		public System.Boolean ShowGpsInformationTipOnGpsTab = new Boolean();
    }
	
    /// <summary>
    /// A notification with no fields of its own; inside an envelope it travels as
    /// "devicestateevent" in Notification's table.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("devicestateevent")]
    [System.Diagnostics.DebuggerStepThrough()]
    public class DeviceStateEvent : PelsaTor.Presentation.SMApplicationNotification
    {
    }
}
