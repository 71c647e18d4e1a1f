/*
 * Lists remote-access connection states, the reasons a radio is off, and a combinable set of radio
 * kinds. Connection states count up from 0, then jump to the paused and done bases from
 * EnumConstant, and the members after each base increment from it implicitly.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum RASCONNSTATE
    {
        [XmlEnum("0")]
        RASCS_OpenPort =0,
        [XmlEnum("1")]
        RASCS_PortOpened,
        [XmlEnum("2")]
        RASCS_ConnectDevice,
        [XmlEnum("3")]
        RASCS_DeviceConnected,
        [XmlEnum("4")]
        RASCS_AllDevicesConnected,
        [XmlEnum("5")]
        RASCS_Authenticate,
        [XmlEnum("6")]
        RASCS_AuthNotify,
        [XmlEnum("7")]
        RASCS_AuthRetry,
        [XmlEnum("8")]
        RASCS_AuthCallback,
        [XmlEnum("9")]
        RASCS_AuthChangePassword,
        [XmlEnum("10")]        
        RASCS_AuthProject,
        [XmlEnum("11")]
        RASCS_AuthLinkSpeed,
        [XmlEnum("12")]
        RASCS_AuthAck,
        [XmlEnum("13")]
        RASCS_ReAuthenticate,
        [XmlEnum("14")]
        RASCS_Authenticated,
        [XmlEnum("15")]
        RASCS_PrepareForCallback,
        [XmlEnum("16")]
        RASCS_WaitForModemReset,
        [XmlEnum("17")]
        RASCS_WaitForCallback,
        [XmlEnum("18")]
        RASCS_Projected,
        [XmlEnum("19")]
        RASCS_SubEntryConnected,
        [XmlEnum("20")]
        RASCS_SubEntryDisconnected,
        /// <summary>
        /// Interactive takes RASCS_PAUSED (4096); the next three members count up implicitly to
        /// 4099, matching their texts.
        /// </summary>
        [XmlEnum("4096")]
        RASCS_Interactive = EnumConstant.RASCS_PAUSED,
        [XmlEnum("4097")]
        RASCS_RetryAuthentication,
        [XmlEnum("4098")]
        RASCS_CallbackSetByCaller,
        [XmlEnum("4099")]
        RASCS_PasswordExpired,
        /// <summary>
        /// Connected takes RASCS_DONE (8192), so Disconnected becomes 8193, matching its text.
        /// </summary>
        [XmlEnum("8192")]
        RASCS_Connected = EnumConstant.RASCS_DONE,
        [XmlEnum("8193")]
        RASCS_Disconnected
    }
    /// <summary>
    /// Reasons a radio is off, numbered implicitly 0 to 5 with Unknown last.
    /// </summary>
    [Serializable]
    public enum RadioOffReasonCode
    {
        [XmlEnum("0")]
        HWswitchOff,
        [XmlEnum("1")]
        HWswitchOn,
        [XmlEnum("2")]
        BatteryRemoved,
        [XmlEnum("3")]
        NoDevice_F10,
        [XmlEnum("4")]
        NoDevice_WMI,
        [XmlEnum("5")]
        Unknown
    }
    /// <summary>
    /// Radio kinds as single bits that can be combined, for example wlan | wwan = 5; there is no
    /// member for 0, so an empty set has no name.
    /// </summary>
    [Flags]
    public enum RadioType
    {
        [XmlEnum("1")]
        wlan = 0x0001,
        [XmlEnum("2")]
        bluetooth = 0x0002,
        [XmlEnum("4")]
        wwan = 0x0004,
        [XmlEnum("8")]
        smartcard = 0x0008,
    }
}
