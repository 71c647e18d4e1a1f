/*
 * Power lifecycle stages: off, powering on, on, powering off.
 */
namespace PelsaTor.Business.Controllers
{
    public enum PowerState
    {
        Off = 0,
        PoweringOn,
        On,
        PoweringOff
    }
}
