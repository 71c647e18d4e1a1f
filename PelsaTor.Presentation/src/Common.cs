/*
 * Declares shared enumerations: connection-manager error codes and events, outer and inner EAP
 * methods, carriers, address types, and the ClassMethods options named in SMGenerator attributes.
 * Where a member carries an XmlEnum, its text equals the member's numeric value, so XmlSerializer
 * reads and writes those members as plain numbers rather than names. Some enums add second names
 * that reuse an existing value, and those aliases carry no XmlEnum of their own.
 */
namespace PelsaTor.Presentation
{
    using System.Xml.Serialization;
	#region Common

    /// <summary>
    /// Numbering starts at 1, so a field left at its default holds 0, which matches no member.
    /// </summary>
    public enum AddressType
    {
        [XmlEnum("1")]
        UNKNOWN = 1,
        [XmlEnum("2")]
        NATIONAL = 2,
        [XmlEnum("3")]
        INTERNATIONAL = 3,
    }
    /// <summary>
    /// Error codes are written in hex from 1000 on, and each member is one above the last, matching
    /// its XmlEnum text; for example 0x3e8 is 1000 and 0x3f0 is 1008.
    /// </summary>
    public enum CM_ERROR
    {
        /// <summary>
        /// Zero is both success and the default value of an unset CM_ERROR field.
        /// </summary>
        [XmlEnum("0")]
        CM_ERROR_SUCCESS = 0,
        [XmlEnum("999")]
        CM_ERROR_USER_CANCELED_CONNECTION = 999,
        [XmlEnum("1000")]
        CM_ERROR_INIT_FAILED = 0x3e8,
        [XmlEnum("1001")]
        CM_ERROR_GPRS_ATTACH = 0x3e9,
        [XmlEnum("1002")]
        CM_ERROR_NO_1XRTT_NETWORK = 0x3ea,
        [XmlEnum("1003")]
        CM_ERROR_FAILED_TO_POWER_ON_CARD = 0x3eb,
        [XmlEnum("1004")]
        CM_ERROR_PUK_REQUIRED = 0x3ec,
        [XmlEnum("1005")]
        CM_ERROR_INCORRECT_PIN = 0x3ed,
        [XmlEnum("1006")]
        CM_ERROR_INCORRECT_PUK = 0x3ee,
        [XmlEnum("1007")]
        CM_ERROR_PIN_NOT_SAVED = 0x3ef,
        [XmlEnum("1008")]
        CM_ERROR_CME = 0x3f0,
        [XmlEnum("1009")]
        CM_ERROR_ACTIVATION_SUCCESS = 0x3f1,
        [XmlEnum("1010")]
        CM_ERROR_ACTIVATION_FAILED = 0x3f2,
        [XmlEnum("1011")]
        CM_ERROR_CLOSE_WATCHER = 0x3f3,
        [XmlEnum("1012")]
        CM_ERROR_TERMINATE_CALL_FAILED = 0x3f4,
        [XmlEnum("1013")]
        CM_ERROR_SIM_NOT_AVAILABLE = 0x3f5,
        [XmlEnum("1014")]
        CM_ERROR_AUTO_CONNECT_FAILED = 0x3f6,
        [XmlEnum("1015")]
        CM_ERROR_DEVICE_NOT_SUPPORTED = 0x3f7,
        [XmlEnum("1016")]
        CM_ERROR_DEVICE_COMM_FAILURE = 0x3f8,
        [XmlEnum("1017")]
        CM_ERROR_DEVICE_NOT_AVAILABLE = 0x3f9,
        [XmlEnum("1018")]
        CM_ERROR_DEVICE_OFF = 0x3fa,
        [XmlEnum("1019")]
        CM_ERROR_DEVICE_BUSY = 0x3fb,
        [XmlEnum("1020")]
        CM_ERROR_DEVICE_SURPRISE_REMOVAL = 0x3fc,
        [XmlEnum("1021")]
        CM_ERROR_DEVICE_RADIO_OFF = 0x3fd,
        [XmlEnum("1022")]
        CM_ERROR_CLOSE_DMBCU = 0x3fe,
        [XmlEnum("1023")]
        CM_ERROR_DEVICE_DISABLED = 0x3ff,
        [XmlEnum("1024")]
        CM_ERROR_MULTIPLE_DEVICE = 0x400,
        [XmlEnum("1025")]
        CM_ERROR_NOT_ALLOWED_IN_GSM = 1025,
        [XmlEnum("1026")]
        CM_ERROR_ACTIVATION_FAILED_MIN = 0x402,
        [XmlEnum("1027")]
        CM_ERROR_NDIS_ENABLE_FAILED = 0x403,
        [XmlEnum("1028")]
        CM_ERROR_NDIS_DISABLE_FAILED = 0x404,
        /// <summary>
        /// CM_ERROR_UNKNOWN (1029) and CM_UNKNOWN_ERROR (1030) are separate codes despite their
        /// similar names.
        /// </summary>
        [XmlEnum("1029")]
        CM_ERROR_UNKNOWN = 0x405,
        [XmlEnum("1030")]
        CM_UNKNOWN_ERROR = 0x406,
        // Codes the list lacks. No second name for a code: Global.ToString builds resource keys from the name.
        [XmlEnum("1031")] CM_API_OP_TIMEOUT = 1031,
        [XmlEnum("1032")] CM_API_DEVICE_NOT_READY = 1032,
        [XmlEnum("1033")] ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE = 1033,
        [XmlEnum("1034")] ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE_FAIL = 1034,
        [XmlEnum("1035")] ERROR_VEN_SPECIFIC_CMD_RUN_CSF_FAIL = 1035
    }
    /// <summary>
    /// Members up to CONNMGR_EVENT_DEVICE_LOCK take implicit values counting from 0 in declaration
    /// order, so each XmlEnum text equals the member's position. Inserting a member among them
    /// would shift every later value and break that match.
    /// </summary>
    public enum ConnectionManagerEvent
    {
        [XmlEnum("0")]
        CONNMGR_EVENT_UNKNOWN,
        [XmlEnum("1")]
        CONNMGR_EVENT_NEW_SMS,
        [XmlEnum("2")]
        CONNMGR_EVENT_NETWORK_CHANGE,
        [XmlEnum("3")]
        CONNMGR_EVENT_NETWORK_ROAMING,
        [XmlEnum("4")]
        CONNMGR_EVENT_MODE_CHANGE,
        [XmlEnum("5")]
        CONNMGR_EVENT_DEVICE_ARRIVED,
        [XmlEnum("6")]
        CONNMGR_EVENT_BATTERY_LEVEL,
        [XmlEnum("7")]
        CONNMGR_EVENT_BATTERY_CHARGE,
        [XmlEnum("8")]
        CONNMGR_EVENT_SIGNAL_LEVEL,
        [XmlEnum("9")]
        CONNMGR_EVENT_INCOMING_CALL,
        [XmlEnum("10")]
        CONNMGR_EVENT_DEVICE_POWER,
        [XmlEnum("11")]
        CONNMGR_EVENT_ACTIVATION,
        [XmlEnum("12")]
        CONNMGR_EVENT_SERVICE_CHANGE,
        [XmlEnum("13")]
        CONNMGR_EVENT_CONNECTION_STATE,
        [XmlEnum("14")]
        CONNMGR_EVENT_SMS_SEND_STATUS,
        [XmlEnum("15")]
        CONNMGR_EVENT_AUTO_CONNECT_START,
        [XmlEnum("16")]
        CONNMGR_EVENT_SIGNAL_RSSI,
        [XmlEnum("17")]
        CONNMGR_EVENT_FIRMWARE_UPGRADE,
        [XmlEnum("18")]
        CONNMGR_EVENT_SMS_READY,
        [XmlEnum("19")]
        CONNMGR_EVENT_SIM_STATUS,
        [XmlEnum("20")]
        CONNMGR_EVENT_OTHER_DEVICE_ARRIVED,
        [XmlEnum("21")]
        CONNMGR_EVENT_QA_POSTDIAL,
        [XmlEnum("22")]
        CONNMGR_EVENT_QA_EVENT,
        [XmlEnum("23")]
        CONNMGR_EVENT_DEVICE_LOCK,
        // Names the callers use; new events take explicit values after the last one.
        CONNMGR_EVENT_RSSI = CONNMGR_EVENT_SIGNAL_RSSI, CONNMGR_EVENT_RSS = CONNMGR_EVENT_SIGNAL_LEVEL,
        [XmlEnum("24")] CONNMGR_EVENT_WCDMA_TECH = 24
    }
}

namespace PelsaTor.Common
{
	/// <summary>
	/// Each method has its own bit, so a set of methods combines with |; LEAP|PEAP is 3 and
	/// PEAP|EAP_TTLS is 0x12.
	/// </summary>
	[System.Flags]
	public enum OuterEAPMethod : int
	{
		LEAP = 0x0001,
		PEAP = 0x0002,
		EAP_TLS =  0x0004,
		EAP_FAST = 0x0008,
		EAP_TTLS = 0x0010
	}

	/// <summary>
	/// Single-bit flags like the outer methods, so several inner methods can be held together, e.g.
	/// GTC|MSCHAPv2 is 0x22.
	/// </summary>
	[System.Flags]
	public enum InnerEAPMethod:int
	{
		/// <summary>
		/// None is zero, so masking any value with None gives zero; test for it by equality
		/// instead.
		/// </summary>
		None = 0x00,
		TLS =	0x01,
		GTC =	0x02,
		PAP =	0x04,
		CHAP =	0x08,
		MSCHAPv1 = 0x10,
		MSCHAPv2 = 0x20,
	}
}

namespace PelsaTor.Presentation
{
    using System.Xml.Serialization;

    /// <summary>
    /// Members are numbered 0 to 3 and written as their XmlEnum digits.
    /// </summary>
    [System.Flags]
    public enum CarrierEnum
    {
        [XmlEnum("0")]
        UNKNOWN = 0,
        [XmlEnum("1")]
        VERIZON = 1,
        [XmlEnum("2")]
        SPRINT = 2,
        [XmlEnum("3")]
        ATT = 3,
        /// <summary>
        /// Mixed-case names are aliases that share the uppercase members' values, so Verizon ==
        /// VERIZON holds.
        /// </summary>
        Unknown = UNKNOWN, Verizon = VERIZON, Sprint = SPRINT
    }
    #endregion

    /// <summary>
    /// Values are distinct powers of two, so an SMGenerator attribute can combine them with |;
    /// Format|Parse is 3.
    /// </summary>
    public enum ClassMethods
    {
        Format = 1,
        Parse = 2,
        vFormat = 4,
        vParse = 8,
        Serialize = 16,
        DeepCopy = 32,
        Events = 64,
        Cloneable = 128,
        Empty = 256
    }
}
