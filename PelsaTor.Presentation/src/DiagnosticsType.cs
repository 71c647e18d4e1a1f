/*
 * Bit flags naming which diagnostic areas to run, so several areas can be requested in one value;
 * each flag's wire text is its decimal value.
 */
using System;
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    [Flags]
    public enum DiagnosticsType
    {
        [XmlEnum("0")]
        Unknown = 0x0000,
        [XmlEnum("1")]
        Connection = 0x0001,
        [XmlEnum("2")]
        LAN = 0x0002,
        [XmlEnum("4")]
        WLAN = 0x0004,
        [XmlEnum("8")]
        WWAN = 0x0008,
        [XmlEnum("16")]
        WAN = 0x0010,
        /// <summary>
        /// These aliases share the values of the members above, so LanDiagnostics == LAN is true
        /// and a switch cannot list both names as separate cases.
        /// </summary>
        LanDiagnostics = LAN, Wifi = WLAN, WlanDiagnostics = WLAN, WWan = WWAN, WwanDiagnostics = WWAN,
        WanDiagnostics = WAN,
        [XmlEnum("32")]
        StartupTest = 0x0020,
        [XmlEnum("64")]
        WWanStatus = 0x0040
    }
}
