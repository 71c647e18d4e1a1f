/*
 * Network technologies as bit flags that callers can combine, with many alternate spellings bound
 * to the same values. Each canonical member serializes to XML as its decimal value, so lan | wlan
 * (0x28) is written as "8 32".
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Common
{
    [Flags()]
    public enum TechnologyType
    {
        // Other spellings the callers use; declared first so that ToString() keeps the
        // original lower-case names, and left out of the XML, which keeps the numbers.
        [XmlIgnore] All = all,
        [XmlIgnore] BLUETOOTH = Bluetooth,
        [XmlIgnore] Gps = gps, [XmlIgnore] GPS = gps,
        [XmlIgnore] Lan = lan, [XmlIgnore] LAN = lan, [XmlIgnore] Ethernet = lan,
        [XmlIgnore] Wan = wan, [XmlIgnore] WAN = wan, [XmlIgnore] dial = wan, [XmlIgnore] DSL = wan,
        [XmlIgnore] Wlan = wlan, [XmlIgnore] WLAN = wlan, [XmlIgnore] WiFi = wlan, [XmlIgnore] Wifi = wlan, [XmlIgnore] WIFI = wlan,
        /// <summary>
        /// Ten names, including WWanStatus and StartupTest, all resolve to wwan (0x40), so parsing
        /// any of them gives the same value.
        /// </summary>
        [XmlIgnore] Wwan = wwan, [XmlIgnore] WWAN = wwan, [XmlIgnore] Mbb = wwan, [XmlIgnore] MBB = wwan, [XmlIgnore] Mobile = wwan, [XmlIgnore] CELLULAR = wwan, [XmlIgnore] GSM = wwan, [XmlIgnore] CDMA = wwan, [XmlIgnore] WWanStatus = wwan, [XmlIgnore] StartupTest = wwan,
        [XmlIgnore] Uwb = uwb, [XmlIgnore] UWB = uwb,
        [XmlIgnore] Smartcard = smartcard, [XmlIgnore] SmartCard = smartcard,
        /// <summary>
        /// Zero is unknown, so a value with no bit set reads as unknown.
        /// </summary>
        [XmlEnum("0")]unknown = 0x0,
        /// <summary>
        /// all is a single bit (0x1), not the union of the others, so (value &amp; all) tests only
        /// that bit.
        /// </summary>
        [XmlEnum("1")]all = 0x1,
        [XmlEnum("2")]Bluetooth = 0x2,
        [XmlEnum("4")]gps = 0x4,
        [XmlEnum("8")]lan = 0x8,
        [XmlEnum("16")]wan = 0x10,
        [XmlEnum("32")]wlan = 0x20,
        [XmlEnum("64")]wwan = 0x40,
        [XmlEnum("128")]uwb = 0x80,
        [XmlEnum("256")]smartcard = 0x100,
        /// <summary>
        /// WIMAX (0x200) has no aliases.
        /// </summary>
        [XmlEnum("512")]WIMAX = 0x200,
    }
}
