/*
 * Radio kinds as bit flags, one bit each, so wlan | wwan is 0x30. No member has the value zero.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum RadioDeviceType
    { 
        bluetooth = 0x01,
        gps  = 0x02,
        smartcard = 0x04,
        uwb = 0x08,
        wlan = 0x10,
        wwan = 0x20
    }
}
