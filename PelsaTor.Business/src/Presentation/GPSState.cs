/*
 * GPS states, with NA as the zero default value.
 */
namespace PelsaTor.Presentation
{
    public enum GPSState
    {
        NA,
        Disabled,
        RadioOff,
        Disconnected,
        Acquiring,
        Acquired
    }
};
