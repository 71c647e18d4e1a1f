/*
 * Hardware radio switch positions; On is 0, so it is the default value.
 */
namespace PelsaTor.Presentation
{
    public enum DeviceHardwareRadioSwitchStatus
    {
        On,
        Off,
        Bypass
    };
}
