namespace PelsaTor.Presentation
{
	#region Common Enumerations
    using System;
	using System.Xml.Serialization;
    /// <summary>
    /// Fail is 0, so a status that was never set reads as Fail.
    /// </summary>
    public enum CommandStatus
    {
        Fail = 0x00,
        Timeout = 0x01,
        OK = 0x02,
        // Spellings the callers use. Controller.SubmitCommand answers Success once the reply is
        // in, so Queued, Forwarded and REPLYIN, tested against it, are that same value.
        Ok = OK, COMMAND_OK = OK, Success = OK, Successful = OK, Completed = OK,
        Queued = OK, Forwarded = OK, REPLYIN = OK,
        Failed = Fail, TIMEDOUT = Timeout,
        NotSet = -1
    }

	/// <summary>
	/// List of common device types that an application could be requested to enable/disable
	/// </summary>
	[Flags]
	public enum DeviceFlags: int
	{
		/// <summary>
		/// XmlEnum names are the decimal values, so flags travel as digits. A combination is
		/// written space-separated, so Wlan|Wwan serializes as "1 4", not 5.
		/// </summary>
		[XmlEnum("32")]
			Lan = 0x20,
		[XmlEnum("16")]
			Wan = 0x10,
		[XmlEnum("8")]
			Gps = 0x08,
		[XmlEnum("4")]
			Wwan = 0x04,
		[XmlEnum("2")]
			Btuetooth = 0x02,
		[XmlEnum("1")]
			Wlan = 0x01
	}
}

namespace PelsaTor.Common
{
    using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Each mode is a separate bit, so several modes can be combined and are written as a
	/// space-separated digit list.
	/// </summary>
	[Flags]
	public enum AuthenticationMode:int
	{
		[XmlEnum("1")]
		Open = 0x0001,
		[XmlEnum("2")]
		WEP_Static_Key = 0x0002,
		[XmlEnum("4")]
		WEP_802_1X = 0x0004,
		[XmlEnum("8")]
		WPA_Enterprise = 0x0008,
		[XmlEnum("16")]
		WPA_Personal = 0x0010,
		[XmlEnum("32")]
		WPA2_Enterprise = 0x0020,
		[XmlEnum("64")]
		WPA2_Personal = 0x0040,
		Unsecured = Open,
		[XmlEnum("128")]
		CCKM = 0x0080,
		[XmlEnum("256")]
		CKIP = 0x0100
	}

	[Flags]
	public enum EncryptionMethod:int
	{
		/// <summary>
		/// None is a set bit (1), not 0, so it can be combined with other methods and tested with
		/// &amp;.
		/// </summary>
		[XmlEnum("1")]
		None = 0x0001,
		[XmlEnum("4")]
		TKIP = 0x0004,
		[XmlEnum("8")]
		AES = 0x0008,
		[XmlEnum("16")]
		CKIP = 0x0010,
		[XmlEnum("64")]
		WEP = 0x0040,
		[XmlEnum("128")]
		WEP2 = 0x0080
	}
}

namespace PelsaTor.Presentation
{
    using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Enumerated type of device model for platform specific code
	/// </summary>
	public enum DeviceModel:int
	{
		/// <summary>
		/// Not Flags; each model is one sequential value written as its digit.
		/// </summary>
		[XmlEnum("0")]
		Unknown = 0x0000,
		[XmlEnum("1")]
		Latitude = 0x0001,
		[XmlEnum("2")]
		Precision = 0x0002,
		[XmlEnum("3")]
		Vostro = 0x0003,
		[XmlEnum("4")]
		SMBNotebooks = 0x0004,
		[XmlEnum("5")]
		XPS = 0x0005,
		[XmlEnum("6")]
		Inspiron = 0x0006
	}

	/// <summary>
	/// Diagnostic results
	/// </summary>
	[Flags]
	public enum DiagnosticsResult:int
	{
		/// <summary>
		/// Unknown is 0, the value of an unset field. Testing it with &amp; always gives 0, so
		/// compare with == instead.
		/// </summary>
		[XmlEnum("0")]
			Unknown = 0x0000,
		/// <summary>
		/// result of the test
		/// </summary>
		[XmlEnum("1")]
			Pass = 0x0001,
		[XmlEnum("2")]
			Fail = 0x0002,
		[XmlEnum("4")]
			NotPresent = 0x0004,
		[XmlEnum("8")]
			Disabled = 0x0008,
		[XmlEnum("16")]
			SIMNotPresent = 0x0010,
		[XmlEnum("32")]
			SIMInvalid = 0x0020,
		[XmlEnum("64")]
			Skipped = 0x0040,
		[XmlEnum("128")]
			Running = 0x0080,
		InProgress = Running,
		[XmlEnum("256")]
			NotStarted = 0x0100,
		[XmlEnum("512")]
			Invalid = 0x0200,
		[XmlEnum("1024")]
			NotTested = 0x0400,
		[XmlEnum("2048")]
			NoResult = 0x0800
	}

	/// <summary>
	/// Specifies which diagnostic
	/// </summary>
	[Flags]
	public enum ConnectionDiagnostic: int
	{
		/// <summary>
		/// Bits combine to select several diagnostics at once, so LocalIPAddress|GatewayIPPing = 12
		/// and serializes as "4 8".
		/// </summary>
		[XmlEnum("0")]
			Unknown = 0x0000,
		[XmlEnum("1")]
			Associations = 0x0001,
		[XmlEnum("2")]
			Authentication = 0x0002,
		[XmlEnum("4")]
			LocalIPAddress = 0x0004,
		[XmlEnum("8")]
			GatewayIPPing = 0x0008,
		[XmlEnum("16")]
			DNSIPPing = 0x0010,
		[XmlEnum("32")]
			InternetWebSiteDomainPing = 0x0020
	}
	#endregion
}

namespace PelsaTor.Common
{
	#region Dispatch Message Capability Enumeration

	/// <summary>
	/// Enumaration of PelsaTor's dispatcher server event messages
	/// </summary>
	public enum MessageType: int
	{
		/// <summary>
		/// AccessPointListNotification
		/// </summary>
			AccessPointList					=0,
		/// <summary>
		/// ConnectionStateNotification
		/// </summary>
			ConnectionStateNotification		=1,
		/// <summary>
		/// NetworkDeviceStateNotification
		/// </summary>
			NetworkDeviceStateNotification	=2,
		/// <summary>
		/// DiagnosticsNotification
		/// </summary>
			DiagnosticsNotification			=3,
		/// <summary>
		/// DeleteSMSNotification
		/// </summary>
			DeleteSMSNotification			=4,
		/// <summary>
		/// GetSMSListNotification
		/// </summary>
			GetSMSListNotification			=5,
		/// <summary>
		/// SIMStatusNotification
		/// </summary>
			SIMStatusNotification			=6,
		/// <summary>
		/// WwanScanNotification
		/// </summary>
			WwanScan						=7,
		/// <summary>
		/// WANConnectPromtNotification
		/// </summary>
			WANConnectPrompt				=8,
		/// <summary>
		/// LocationPromptAddNewNotification
		/// </summary>
			LocationPromptAddNew			=9,
		/// <summary>
		/// LocationPromptSwitchToNotification
		/// </summary>
			LocationPromptSwitchTo			=10,
		/// <summary>
		/// LocationPromptMultiChoiceNotification
		/// </summary>
			LocationPromptMultiChoice		=11,
		/// <summary>
		/// BroadbandActivationReminderNotification
		/// </summary>
			BroadbandActivationReminder		=12,
		/// <summary>
		/// ProfileCreatedNotification
		/// </summary>
			ProfileCreated					=13,
		/// <summary>
		/// SMSMessageStoreReadyNotification
		/// </summary>
			SMSMessageStoreready			=14,
		/// <summary>
		/// SIM Contacts
		/// </summary>
			SIMContacts						=15,
		/// <summary>
		/// FirmwareChangeSucceeded
		/// </summary>
			FirmwareChangeSucceeded			=16,
		/// <summary>
		/// FirmwareChangeFailed
		/// </summary>
			FirmwareChangeFailed			=17,
			/// <summary>
			/// This enum has no XmlEnum names, so XML carries member names such as DeviceRadio, not
			/// 18. Renaming a member changes the XML, and changing a number changes the meaning of
			/// any stored integer.
			/// </summary>
			DeviceRadio						=18,
			WwanError						=19,
			WwanEvent						=20,
			SendSmsNotification				=21,
		/// <summary>
		/// Clear caches of certain device information
		/// </summary>
			DiscardCache					=22,
			ConnectionStateChanged			=23,
			LocationChangedEvent			=24,
		/// <summary>
		/// Use witht the ActivateLocation element
		/// </summary>
			ActivateLocationEvent			=25,
		/// <summary>
		/// Use witht the ActivateLocation element
		/// </summary>
			DeActivateLocationEvent			=26,
			WifiConnectionStateChanged		=27,
			FirmwareChangeStarted			=28,
			AutoFirmwareChangeStarted		=29,
			WiFiEvent						=30,
			BroadbandSendSMSResponse		=31,
			WWANConnectionStateChanged 		=32,
			LanConnectionStateChanged 		=33,
			GpsConnectionStateChanged		=34,
			WANConnectionStateChanged		=35,
			SIMNotefication		= 36,
			SMSNotification		= 37,
			GPSLocationFix		= 38,
			DeviceStateEvent	= 39,
			WANRAS		= 40,
			WWANRAS		= 41,
			/// <summary>
			/// A new message type takes the next free number after 42 so existing values keep their
			/// meaning.
			/// </summary>
			ServerEvent		= 42,
			/// <summary>
			/// Names the controllers subscribe with. Communicator routes a notification by
			/// Enum.Parse of its TypeId (ignoring case), so a second name for a message listed
			/// above takes that message's value and its subscribers receive it.
			/// </summary>
			WWAN_EVENT = WwanEvent, WWAN_Error = WwanError, SendSMSNotification = SendSmsNotification,
			LocationChanged = LocationChangedEvent, ActivateLocation = ActivateLocationEvent,
			DeactivateLocation = DeActivateLocationEvent, Application_GpsLocationFixUpdate = GPSLocationFix,
			Application_GpsConnectionState = GpsConnectionStateChanged,
			WiMAXStateNotificationType = 43, S2App_Notification_ServiceState = 44, Notification = 45,
			Response = 46, ResponseResult = 47, ProfileList = 48
	}
	#endregion
}
