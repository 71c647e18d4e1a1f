/*
 * Commands a connection can be given; NA is 0 and therefore the default value.
 */
namespace PelsaTor.Presentation
{
    public enum ConnectionCommandType
    {
        NA,
        Connect,
        Disconnect,
        CancelConnect,
        Activate,
        ApplyProfile,
        Unlock,
        Unblock,
        Cancel,
        Stop,
        Start,
        SelectCarrier,
    }
}
