/*
 * Kinds of asynchronous operation. Each operation reports its kind through OperationType;
 * RestartServiceOperation, for example, returns RestartService. Unknown is the zero default.
 */
namespace PelsaTor.Business
{
    public enum AsyncOperationType
    {
        Unknown = 0,
        RestartService,
        AutomaticWwanActivation,
        ManualWwanActivation,
        GetWwanNetworkList,
        GetSimStatus,
        SendSms,
        SetWwanCarrierImage,
        SetHardware,
        UnblockSim,
        UnlockSim,
        GetSmsList,
        GetSimContacts,
        GetVpnProfiles,
        ConnectVpn,
        FirmwareAutoSwitch,
        SetPinStatus,
        ChangePin,
        GetPinPukRetries,
    }
}
