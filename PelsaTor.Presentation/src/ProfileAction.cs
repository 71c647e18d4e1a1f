/*
 * Identifies each request or action exchanged about profiles, diagnostics, SIM, SMS, WWAN and
 * PoundPound commands. Values are explicit and run without gaps from 0 to 128, so a new member
 * takes 129; reusing a number would make two actions compare equal.
 */
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    public enum ProfileAction
    {
        ConnectTPwithUserPwd = 0,
        GetGlobalAppData = 1,
        SetGlobalAppData=2,
        GetProfileOrder=3,
        GetTechProfileList=4,       
        GetCurrentActiveLocationProfile=5,
        GetConnectionLog=6,
        GetNetworkDeviceState = 7,
        GetLocationTechProfileList=8,
        GetSystemConfiguration=9,
        GetDeviceHardwareDetails = 10,
        GetVpnProfile=11,
        GetVpnProfileList=12,
        SetVpnProfile=13,
        WLANScan = 14,
        WLANScanTerminate = 15,
        WLANScanProbeSSID = 16,
        LocationApplied=17,
        ToggleCNotification=18,
        SetAirplaneMode=19,
        GetAirplaneMode=20,
        LocationPromptCancel=21,
        SetProfileOrder=22,
        StartDiagnostics=23,
        StopDiagnostics=24,
        ClearStatusLog=25,
        ClearConnectionLog=26,

        /// <summary>
        /// SIM operations take 27 to 35.
        /// </summary>
        SIM_LockDevice = 27,
        SIM_UnlockDevice = 28,
        SIM_ChangeLockCode = 29,
        SIM_GetSIMStatus = 30,
        SIM_SetPinStatus = 31,
        SIM_UnblockPin = 32,

        SIM_UnlockSIM = 33,
        SIM_ChangePin = 34,
        SIM_GetContacts = 35,
    
        /// <summary>
        /// WWAN operations, covering SMS, activation, network selection, roaming and firmware
        /// images, take 36 to 52.
        /// </summary>
        WWAN_SendSMS = 36,
        WWAN_DeleteSMS = 37,
        WWAN_GetSMSCount = 38,
        WWAN_SetSMSStatus = 39,
        WWAN_GetSMSList = 40,
        WWAN_GetActivationInfo = 41,
        WWAN_SetActivationInfo = 42,
        WWAN_SuppressReminder = 43,
        WWAN_CheckActivationReminder = 44,
        WWAN_Activate = 45,
        WWAN_Scan = 46,
        WWAN_SelectNetwork = 47,
        WWAN_SetNetwork = 48,
        WWAN_SetRoamingMode = 49,
        WWAN_GetImageList = 50,
        WWAN_GetCurrentImage = 51,
        WWAN_SetImage = 52,

        /// <summary>
        /// PoundPound messages come in request/response pairs. Each request is odd and its response
        /// is the next even number, from RequestLIST 53 with ResponseLIST 54 through RequestMSL 77
        /// with ResponseMSL 78.
        /// </summary>
        PoundPoundCommandRequestLIST = 53,
        PoundPoundCommandResponseLIST = 54,
        PoundPoundCommandRequestRTN = 55,
        PoundPoundCommandResponseRTN = 56,
        PoundPoundCommandRequestRESET = 57,
        PoundPoundCommandResponseRESET = 58,            
        PoundPoundCommandRequestDATA = 59,
        PoundPoundCommandResponseDATA = 60,

        PoundPoundCommandRequestDATAProper  =61,
        PoundPoundCommandResponseDATAProper =62,        
        PoundPoundCommandRequestDATAEVDORevA=63,
        PoundPoundCommandResponseDATAEVDORevA=64,
        PoundPoundCommandRequestDATAProfile=65,
        PoundPoundCommandResponseDATAProfile=66,        
        PoundPoundCommandRequestDATASettings=67,
        PoundPoundCommandResponseDATASettings=68,
        PoundPoundCommandRequestDATAMobileIP=69,
        PoundPoundCommandResponseDATAMobileIP=70,
        PoundPoundCommandRequestGPS=71,
        PoundPoundCommandResponseGPS=72,
        PoundPoundCommandRequestDEBUG=73,
        PoundPoundCommandResponseDEBUG=74,
        PoundPoundCommandRequestLDF=75,
        PoundPoundCommandResponseLDF=76,
        PoundPoundCommandRequestMSL=77,
        PoundPoundCommandResponseMSL=78,        

        /// <summary>
        /// Values 79 to 84 cover carrier settings, UCM file deletion, Quickweb, device power and
        /// settings, just before the flat list that starts at 85.
        /// </summary>
        DeleteNetworkUCMFile=79,
        GetCarrierSettings=80,
        SetCarrierSettings=81,

        UpdateQuickweb=82,
        DevicePower=83,
        GetSettings=84,
        // Requests the callers send; each name is its own TypeId on the wire.
        ActionChangePIN=85, ActionGetState=86, ActionSendMessage=87, ActionSetPIN=88, ActionUnlock=89,
        /// <summary>
        /// The names in this block are in ordinal, case-sensitive order, but their numbers are
        /// explicit. Adding a name in its sorted place still needs a fresh number, because
        /// renumbering would change the identity of existing actions.
        /// </summary>
        AddVPNProfile=90, AirplaneMode=91, BroadbandChangeCode=92, ChangeCode=93, CheckActivationReminder=94,
        Diagnostics=95, DiagnosticsStop=96, GetActivationInfo=97, GetConfigurationsOrder=98,
        GetDevicesState=99, GetFWCarrierList=100, GetFwCarrierImageInfo=101, GetPinPukRetries=102,
        GetPrimaryProfileImsi=103, GetSimStatus=104, GetSmsMessages=105, GetWWANImageFileInfo=106,
        HardwareProduction=107, HardwareProductionEnd=108, ManualRegistration=109,
        /// <summary>
        /// PPC_LDF (113) and PPC_RESET (114) are separate from the same-named members of
        /// PoundPoundCommandType, which are 23 and 6, so casting between the two enums does not
        /// carry the meaning over.
        /// </summary>
        ModifyConfigurationsOrder=110, NetworkRegistration=111, PPC=112, PPC_LDF=113, PPC_RESET=114,
        ProfiledAction_Get=115, ProfiledAction_GetList=116, Read=117, ReadContactsFromSIM=118,
        SETSTATSPERIOD=119, SMSStatus=120, SaveRoamingMode=121, SaveServiceMode=122, ScanWWAN=123,
        ServiceMode=124, SetActivationInfo=125, SuppressActivationReminder=126, UpdateSIMProvisioning=127,
        Write=128
    }
}
