using System;
using System.Xml.Serialization;

namespace PelsaTor.Common
{
    /// <summary>
    /// Values are bit flags serialized as their decimal numbers, so "all" is bit one, not a union
    /// of the others.
    /// </summary>
    [Flags()]
    public enum TechnologyType
    {
        [XmlEnum("0")]unknown = 0x0,
        [XmlEnum("1")]all = 0x1,
        [XmlEnum("2")]Bluetooth = 0x2,
        [XmlEnum("4")]gps = 0x4,
        [XmlEnum("8")]lan = 0x8,
        [XmlEnum("16")]wan = 0x10,
        [XmlEnum("32")]wlan = 0x20,
        [XmlEnum("64")]wwan = 0x40,
        [XmlEnum("128")]uwb = 0x80,
        [XmlEnum("256")]smartcard = 0x100,
        [XmlEnum("512")]WIMAX = 0x200,
        Unknown = unknown, UNKNOWN = unknown, None = unknown, NONE = unknown, Invalid = unknown,
        All = all,
        BLUETOOTH = Bluetooth,
        Gps = gps, GPS = gps,
        Lan = lan, LAN = lan, Ethernet = lan,
        Wan = wan, WAN = wan, dial = wan, DSL = wan,
        Wlan = wlan, WLAN = wlan, WiFi = wlan, Wifi = wlan, WIFI = wlan,
        Wwan = wwan, WWAN = wwan, Mbb = wwan, MBB = wwan, Mobile = wwan, CELLULAR = wwan, GSM = wwan, CDMA = wwan, WWanStatus = wwan, StartupTest = wwan,
        Uwb = uwb, UWB = uwb,
        Smartcard = smartcard, SmartCard = smartcard,
    }
}
