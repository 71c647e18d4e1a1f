/*
 * Radio lifecycle states, with Disabled and Aborting distinct from Off.
 */
namespace PelsaTor.Business.Controllers
{
    public enum RadioState
    {
        Off = 0,
        Enabling,
        On,
        Disabling,
        Disabled,
        Aborting
    }
}
