/*
 * Radio and link technologies as bit values. Technology holds two WWAN families, while
 * TechnologyMask gives each WWAN, WLAN and LAN technology its own bit, so one value can describe a
 * mix.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Technology.GPRS is 2, which in TechnologyMask is WWAN_1xRTT, so casting from this enum to
    /// the mask does not keep GPRS.
    /// </summary>
    [Flags]
    public enum Technology
    {
        [XmlEnum("1")]
        CDMA =0x001,
        [XmlEnum("2")]
        GPRS =0x002
    }

    [Flags]    
    public enum TechnologyMask
    {
        /// <summary>
        /// WWAN bits occupy 0x1 to 0x400, so masking with 0x7FF keeps only the WWAN members. For
        /// example, WWAN_GSM | WLAN_802_11g is 0x4010 (16400), and masking it gives 0x10.
        /// </summary>
        [XmlEnum("1")]
        WWAN_CDMA = 0x00000001,			// CDMA
		[XmlEnum("2")]
        WWAN_1xRTT = 0x00000002,			// 1x RTT
        [XmlEnum("4")]
		WWAN_EvDO = 0x00000004,			// EvDO
        [XmlEnum("8")]
        WWAN_EvDO_Rev_A = 0x00000008,	// EvDO Rev A
        [XmlEnum("16")]
        WWAN_GSM = 0x00000010,			// GSM
        [XmlEnum("32")]
        WWAN_GPRS = 0x00000020,			// GPRS
	    [XmlEnum("64")]
        WWAN_EDGE = 0x00000040,			// EDGE
        [XmlEnum("128")]
        WWAN_HSDPA = 0x00000080,		// HSDPA
        [XmlEnum("256")]
        WWAN_UMTS = 0x00000100,			// UMTS
	    [XmlEnum("512")]
        WWAN_ANSI136 = 0x00000200,		// ansi 136
        [XmlEnum("1024")]
        WWAN_iDEN = 0x00000400,			// iDEN

        /// <summary>
        /// WLAN bits run from 0x1000 to 0x8000, with WPA apart at 0x100000; the LAN bits sit
        /// between them at 0x10000 to 0x40000.
        /// </summary>
        [XmlEnum("4096")]
        WLAN_802_11a = 0x00001000,		// 802.11a   
        [XmlEnum("8192")]
        WLAN_802_11b = 0x00002000,		// 802.11b
        [XmlEnum("16384")]
        WLAN_802_11g = 0x00004000,		// 802.11g
        [XmlEnum("32768")]
        WLAN_802_11n = 0x00008000,		// 802.11n
        [XmlEnum("1048576")]
        WLAN_WPA = 0x00100000,			// WPA

        [XmlEnum("65536")]
        LAN_10BaseT = 0x00010000,		// Ethernet 10 Base T
        [XmlEnum("131072")]
        LAN_100BaseT = 0x00020000,		// Ethernet 100 Base T
        [XmlEnum("262144")]
        LAN_1000BaseT = 0x00040000,		// Ethernet 1000 Base T 
        /// <summary>
        /// The short names are aliases: CDMA, Cdma and tmCDMA are 1, Cdma1x is 2 and GSM is 16.
        /// </summary>
        CDMA = WWAN_CDMA, Cdma = WWAN_CDMA, tmCDMA = WWAN_CDMA, Cdma1x = WWAN_1xRTT, GSM = WWAN_GSM,
    }
}
