/*
 * States a connection can be shown in, covering power, SIM and lock conditions, dialing,
 * authentication, acquisition and activation. Members take the implicit values 0 to 27 in
 * declaration order, so Ready is the default.
 */
namespace PelsaTor.Presentation
{
    public enum ConnectionStatus
    {
        Ready,
        Connected,
        Disconnected,
        Dialing,
        Authenticating,
        Authenticated,
        Connecting,
        Disconnecting,
        Searching,
        Disabled,
        Removed,
        Initializing,
        Unactivated,
        Locked,
        PoweringOn,
        PoweringOff,
        RadioOff,
        SIMLocked,
        SIMPinLocked,
        SIMNotFound,
        SIMError,
        InUse,
        Acquiring,
        Acquired,
        Activating,
        Monitoring,
        NA,
        NoFirmware
    };
}
