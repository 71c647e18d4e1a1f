/*
 * Device kinds a request can target, with all as the zero default.
 */
namespace PelsaTor.Presentation
{
    public enum DeviceTypeToRequest
    {
        all,
        lan,
        wan,
        wlan,
        wwan,
        gps
    }
}
