/*
 * Delegate for airplane mode events, plus the three airplane mode statuses, with Off as the
 * default.
 */
namespace PelsaTor.Presentation
{
    public delegate void AirplaneModeEventHandler(object sender, AirplaneModeEventArgs e);

    public enum AirplaneModeStatus
    {
        Off,
        On,
        Starting     
    }
}
