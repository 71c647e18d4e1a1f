/*
 * Profile groups Location, Wlan, Wwan and Wan, with Location as the default.
 */
namespace PelsaTor.Presentation.ProfileManagement
{
    public enum ProfileGroup
    {
        Location,
        Wlan,
        Wwan,
        Wan
    }
}
