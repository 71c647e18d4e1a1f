/*
 * Kinds of state command; each command reports its kind through CommandType.
 */
namespace PelsaTor.Business
{
    public enum StateCommandType
    {
        ActivateWwan = 0,
        CancelConnect,
        ConnectDefaultWwanProfile,
        DisableRadio,
        Disconnect,
        EnableRadio,
        SelectCarrier,
        UnblockWwan,
        UnlockWwan,
        PowerOn,
        PowerOff,
        StartVpn,
        StopVpn,
        /// <summary>
        /// An alias that shares SelectCarrier's value, not a separate command.
        /// </summary>
        SelectWwanProvider = SelectCarrier,
    }
}
