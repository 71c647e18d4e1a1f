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
        STATE_CANCELCONNECT = 99
    }
}
