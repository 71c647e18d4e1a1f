/*
 * Network device kinds D0 to D7, valued 0 to 7 by declaration order.
 */
namespace PelsaTor.Presentation
{
    public enum NetworkDeviceType
    {
        D0_LAN,
        D1_WAN,
        D2_WLAN,
        D3_WWAN,
        D4_GPS,
        D5_Bluetooth,
        D6_UWB,
        D7_Smartcard
    }
}
