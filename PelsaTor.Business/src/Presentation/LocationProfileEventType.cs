/*
 * Location profile event kinds: activation, deactivation and active location change.
 */
namespace PelsaTor.Presentation
{
    public enum LocationProfileEventType
    {
        Activated,
        Deactivated,
        ActiveLocationChanged
    }
}
