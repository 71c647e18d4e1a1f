/*
 * Declares the wire forms of two enums exchanged as XML: NetworkType, a flags set of network
 * kinds, and PhysicalState, the state of a network device. Each member with an XmlEnum attribute
 * is written as that decimal text, which here always equals its numeric value, so the XML and an
 * integer cast agree. PhysicalState has three bands: ordinary states counting up from 0 to 27, a
 * cancel state at 99, and further states from 100 to 170. All its other names are aliases that
 * reuse one of those values.
 */
using System;
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    /// <summary>
    /// There is no member for zero, so an empty value serializes as an empty string.
    /// </summary>
    [Flags]
    public enum NetworkType
    {
        /// <summary>
        /// ESS and IBSS are separate bits, so a value holding both is 3, and XmlSerializer writes
        /// it as "1 2".
        /// </summary>
        [XmlEnum("1")]
        ESS = 1,
        [XmlEnum("2")]
        IBSS = 2
    }
    /// <summary>
    /// The XML texts equal the implicit values 0 to 27. A member inserted before CANCELCONNECT
    /// shifts every value after it unless it is given an explicit one.
    /// </summary>
    [Serializable]
    public enum PhysicalState
    {
        /// <summary>
        /// Being implicit 0, this is the value of any PhysicalState field that is never assigned,
        /// and it serializes as "0".
        /// </summary>
        [XmlEnum("0")]
        STATE_UNKNOWN,

        [XmlEnum("1")]
        STATE_NOTFOUND,

        [XmlEnum("2")]
        STATE_INITIALIZING,

        [XmlEnum("3")]
        STATE_DISABLED,

        [XmlEnum("4")]
        STATE_LOCKED,

        [XmlEnum("5")]
        STATE_PINLOCKED,

        [XmlEnum("6")]
        STATE_RADIOOFF,

        [XmlEnum("7")]
        STATE_UNACTIVATED,

        [XmlEnum("8")]
        STATE_SEARCHING,

        [XmlEnum("9")]
        STATE_IDLE,

        [XmlEnum("10")]
        STATE_CONNECTING,

        [XmlEnum("11")]
        STATE_CONNECTED,

        [XmlEnum("12")]
        STATE_DORMANT,

        [XmlEnum("13")]
        STATE_DISCONNECTING,

        [XmlEnum("14")]
        STATE_LINKOFF,
        
        /// <summary>
        /// Values here are still implicit: STATE_DISABLINGRADIO is 15 only because fifteen members
        /// come before it, which is why its text is "15".
        /// </summary>
        [XmlEnum("15")]
        STATE_DISABLINGRADIO,

        [XmlEnum("16")]
        STATE_ENABLINGRADIO,

        [XmlEnum("17")]
        STATE_SIMNOTFOUND,

        [XmlEnum("18")]
        STATE_SIMERROR,

        [XmlEnum("19")]
        STATE_UNMANAGED,

        [XmlEnum("20")]
        STATE_RELEASED,

        [XmlEnum("21")]
        STATE_ACTIVATING,


        /// <summary>
        /// A gap after ACTIVATING is fine because each member carries its own XmlEnum text.
        /// </summary>
        [XmlEnum("22")]
        STATE_MONITORING,

        [XmlEnum("23")]
        STATE_NOFIRMWARE,

        [XmlEnum("24")]
        STATE_POWEROFF,

        [XmlEnum("25")]
        STATE_POWERINGOFF,

        [XmlEnum("26")]
        STATE_POWERINGON,

        [XmlEnum("27")]
        STATE_NOSERVICE,

        /// <summary>
        /// Set to 99 explicitly so it stays apart from the ordinary states, which count up from
        /// zero.
        /// </summary>
        [XmlEnum("99")]
        STATE_CANCELCONNECT = 99,

        // Names the callers use: spellings of one state share its value (no XmlEnum, so the
        // number of the STATE_ member is what is sent).
        DeviceUnknown = STATE_UNKNOWN, Unknown = STATE_UNKNOWN,
        /// <summary>
        /// Five names share value 1, so comparisons between them are equal, but ToString on 1 may
        /// return any one of them; callers should compare values, not names.
        /// </summary>
        DeviceNotPresent = STATE_NOTFOUND, NOT_PRESENT = STATE_NOTFOUND, NotFound = STATE_NOTFOUND, NotPresent = STATE_NOTFOUND, WWAN_STATE_DEVICE_NOT_PRESENT = STATE_NOTFOUND,
        DeviceInitializing = STATE_INITIALIZING, INITIALIZING = STATE_INITIALIZING, Initializing = STATE_INITIALIZING, WWAN_STATE_INITIALIZING = STATE_INITIALIZING,
        DeviceDisabled = STATE_DISABLED, Disabled = STATE_DISABLED, WWAN_STATE_DISABLED = STATE_DISABLED,
        SIM_LOCKED = STATE_LOCKED, SimLocked = STATE_LOCKED, WWAN_STATE_LOCKED = STATE_LOCKED,
        /// <summary>
        /// WWAN_STATE_BLOCKED equals STATE_PINLOCKED (5), not Blocked (102) or PukRequired (138),
        /// so a state set through it does not test equal to either of those.
        /// </summary>
        PinRequired = STATE_PINLOCKED, WWAN_STATE_BLOCKED = STATE_PINLOCKED, // blocked: no PIN try left, the PUK is needed
        RadioOff = STATE_RADIOOFF, WWAN_STATE_RADIO_OFF = STATE_RADIOOFF,
        NotActivated = STATE_UNACTIVATED, Unactivated = STATE_UNACTIVATED, WWAN_STATE_NEED_ACTIVATION = STATE_UNACTIVATED,
        Searching = STATE_SEARCHING, WWAN_STATE_SEARCHING = STATE_SEARCHING,
        /// <summary>
        /// DISCONNECTED and Disconnected are 9, the idle state, and have no value of their own.
        /// </summary>
        DISCONNECTED = STATE_IDLE, Disconnected = STATE_IDLE, Idle = STATE_IDLE,
        CONNECTING = STATE_CONNECTING, Connecting = STATE_CONNECTING, WWAN_STATE_CONNECTING = STATE_CONNECTING,
        CONNECTED = STATE_CONNECTED, Connected = STATE_CONNECTED, WWAN_STATE_BASE_CONNECTED = STATE_CONNECTED,
        DISCONNECTING = STATE_DISCONNECTING, Disconnecting = STATE_DISCONNECTING, WWAN_STATE_DISCONNECTING = STATE_DISCONNECTING,
        RadioDisabling = STATE_DISABLINGRADIO, RadioTurningOff = STATE_DISABLINGRADIO,
        RadioEnabling = STATE_ENABLINGRADIO, RadioTurningOn = STATE_ENABLINGRADIO,
        NO_SIM = STATE_SIMNOTFOUND, NoSim = STATE_SIMNOTFOUND, WWAN_STATE_SIMNOTFOUND = STATE_SIMNOTFOUND,
        WWAN_STATE_SIM_ERROR = STATE_SIMERROR,
        WWAN_STATE_DEVICE_RELEASED = STATE_RELEASED,
        WWAN_STATE_ACTIVATING = STATE_ACTIVATING,
        WWAN_STATE_MONITOR = STATE_MONITORING,
        WWAN_STATE_FIRMWARE_NOT_PRESENT = STATE_NOFIRMWARE,
        /// <summary>
        /// DISABLED here is 24 while Disabled above is 3, so the two names differ only in letter
        /// case yet stand for different states.
        /// </summary>
        PoweredOff = STATE_POWEROFF, WWAN_STATE_POWER_OFF = STATE_POWEROFF, DISABLED = STATE_POWEROFF, // DISABLED: where powering off ends (PowerProperties)
        POWERING_OFF = STATE_POWERINGOFF, PoweringOff = STATE_POWERINGOFF,
        POWERING_ON = STATE_POWERINGON, PoweringOn = STATE_POWERINGON,
        NoService = STATE_NOSERVICE, WWAN_STATE_NO_SERVICE = STATE_NOSERVICE,
        AbortingConnect = STATE_CANCELCONNECT, CancellingConnect = STATE_CANCELCONNECT,
        // States the callers use that the list above lacks.
        [XmlEnum("100")] Attached = 100,
        [XmlEnum("101")] Attaching = 101,
        [XmlEnum("102")] Blocked = 102,
        [XmlEnum("103")] CONNECTED_LIMITED = 103,
        [XmlEnum("104")] ChangingToLTE = 104,
        [XmlEnum("105")] CommunicatorDisconnected = 105,
        [XmlEnum("106")] ConnectingPhase2 = 106,
        [XmlEnum("107")] ConnectingReal = 107,
        [XmlEnum("108")] DISABLING = 108,
        [XmlEnum("109")] Detached = 109,
        [XmlEnum("110")] Detaching = 110,
        [XmlEnum("111")] DetectedHw = 111,
        /// <summary>
        /// WWAN_STATE_DEVICE_ERROR is the same 112 as DeviceError, while Error (120) and RadioError
        /// (139) are distinct values.
        /// </summary>
        [XmlEnum("112")] DeviceError = 112, WWAN_STATE_DEVICE_ERROR = DeviceError,
        [XmlEnum("113")] DevicePresent = 113,
        [XmlEnum("115")] DisabledHw = 115,
        [XmlEnum("116")] DisablingSw = 116,
        [XmlEnum("117")] DisconnectingPhase2 = 117,
        [XmlEnum("118")] Enabled = 118,
        [XmlEnum("119")] EnablingSw = 119,
        [XmlEnum("120")] Error = 120,
        [XmlEnum("121")] Failed = 121,
        [XmlEnum("122")] FirmwareUpdating = 122,
        [XmlEnum("123")] HwTurnedOff = 123,
        [XmlEnum("124")] InitializingComplete = 124,
        [XmlEnum("125")] LOCATE = 125,
        [XmlEnum("126")] LowPower = 126,
        [XmlEnum("127")] NOT_SUPPORTED = 127,
        [XmlEnum("128")] NoRf = 128,
        [XmlEnum("129")] NotRegistered = 129,
        [XmlEnum("130")] Off = 130,
        [XmlEnum("131")] PoweredDownWwan = 131,
        /// <summary>
        /// These three reuse the base values 11, 10 and 13, so PoweredUpConnected tests equal to
        /// STATE_CONNECTED and to Connected.
        /// </summary>
        PoweredUpConnected = STATE_CONNECTED, PoweredUpConnecting = STATE_CONNECTING, PoweredUpDisconnecting = STATE_DISCONNECTING,
        [XmlEnum("135")] PoweringOffGps = 135,
        [XmlEnum("136")] PoweringOnGps = 136,
        [XmlEnum("137")] Probing = 137,
        [XmlEnum("138")] PukRequired = 138,
        [XmlEnum("139")] RadioError = 139,
        [XmlEnum("140")] RadioSwitchInitializing = 140,
        [XmlEnum("141")] ReadOnly = 141,
        [XmlEnum("142")] Ready = 142,
        [XmlEnum("143")] Registered = 143, WWAN_STATE_BASE_REGISTERED = Registered,
        [XmlEnum("144")] Registering = 144,
        /// <summary>
        /// Removed is another name for 145 and adds no value.
        /// </summary>
        [XmlEnum("145")] DeviceRemoved = 145, Removed = DeviceRemoved,
        [XmlEnum("146")] SIMAuthUnlockRequired = 146,
        [XmlEnum("147")] SMDeviceServiceDisconnected = 147,
        [XmlEnum("148")] SearchingServices = 148,
        [XmlEnum("149")] ShuttingDown = 149,
        [XmlEnum("150")] Simulation = 150,
        [XmlEnum("151")] Suspended = 151,
        [XmlEnum("152")] TimeoutErrorDevice = 152,
        [XmlEnum("153")] TurningOff = 153,
        [XmlEnum("154")] Unregistered = 154,
        [XmlEnum("155")] Unregistering = 155,
        [XmlEnum("156")] Updating = 156,
        /// <summary>
        /// The WWAN_STATE_ members from 160 onward have their own numbers, unlike most earlier
        /// WWAN_STATE_ names, which are aliases.
        /// </summary>
        [XmlEnum("160")] WWAN_STATE_DEVICE_HOT = 160,
        [XmlEnum("161")] WWAN_STATE_DRIVER_ERROR = 161,
        [XmlEnum("162")] WWAN_STATE_FIRMWARE_SWITCHING = 162,
        [XmlEnum("163")] WWAN_STATE_UNCONFIGURED = 163,
        [XmlEnum("164")] WWAN_STATE_UNINITIALIZED = 164,
        [XmlEnum("165")] WaitingForInsertion = 165,
        [XmlEnum("166")] WaitingForSimInitialization = 166,
        [XmlEnum("167")] WWAN_STATE_DETECTED_ON_ATT_HOME_NETWORK = 167,
        [XmlEnum("168")] WWAN_STATE_DETECTED_ON_ATT_ROAMING_NETWORK = 168,
        [XmlEnum("169")] WWAN_STATE_DETECTED_ON_NON_ATT_HOME_NETWORK = 169,
        /// <summary>
        /// 170 is the highest value. A new state needs an unused number and an XmlEnum text equal
        /// to it, so that the texts keep matching the numbers.
        /// </summary>
        [XmlEnum("170")] WWAN_STATE_DETECTED_ON_NON_ATT_ROAMING_NETWORK = 170
    }
}
