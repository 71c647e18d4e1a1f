/*
 * Sequential codes 0 to 10 naming connection technologies, with 0 meaning unknown; these are not
 * bit flags.
 */
namespace PelsaTor.Common.NetworkDetect
{
    public enum NetworkTechnologyType
    {
        UNKNOWN = 0,
        LAN = 1,
        WAN = 2,
        WWAN = 3,
        WLAN = 4,
        GPS = 5,
        BLUETOOTH = 6,
        WIMAX = 7,
        DIALUP = 8,
        UWB = 9,
        ContactlessSmartcard = 10
    }
}
