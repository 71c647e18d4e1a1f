/*
 * Groups a profile can belong to, with Location as the zero default.
 */
namespace PelsaTor.Business.Controllers
{
    public enum ProfileGroup
    {
        Location = 0,
        Wlan,
        Wwan,
        Wan,
        Gps
    }
}
