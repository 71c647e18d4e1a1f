// Stand-in for the connection-manager service (see ServiceHost.cs): the WWAN settings jobs. It keeps
// the networks its device sees and the one it is registered on, the service and roaming mode the
// modem runs in, the SIM contacts, the provisioning values last sent and the activation reminder,
// and answers each request with the reply or notification the client waits for.
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>The networks the WWAN device sees; the first is its home network (the carrier it starts on).</summary>
        public readonly List<WwanNetworkInfo> Networks = new List<WwanNetworkInfo>
        {
            new WwanNetworkInfo { NetworkName = "Stand-in", NetworkID = 1001 },
            new WwanNetworkInfo { NetworkName = "Stand-in Partner", NetworkID = 1002 },
            new WwanNetworkInfo { NetworkName = "Stand-in Barred", NetworkID = 1003, Forbidden = true }
        };

        /// <summary>The modes the modem runs in, taken from the WWAN settings when the client asks to apply them.</summary>
        public ServiceModeEnum ServiceMode;
        public RoamingModeEnum RoamingMode;

        /// <summary>The phone book on the SIM.</summary>
        public readonly List<SIMContact> SimContacts = new List<SIMContact>
        {
            new SIMContact { ContactID = 1, Name = "Voice mail", Address = "5550100", AddressType = AddressType.NATIONAL },
            new SIMContact { ContactID = 2, Name = "Office", Address = "5550142", AddressType = AddressType.NATIONAL },
            new SIMContact { ContactID = 3, Name = "Abroad", Address = "+445550177", AddressType = AddressType.INTERNATIONAL }
        };

        /// <summary>The provisioning values of the last UpdateSIMProvisioning (null until one is sent).</summary>
        public WWANActivation Provisioning;

        /// <summary>The period (days; -1 or -2 after an automatic activation) the activation reminder is suppressed for.</summary>
        public int ReminderSuppressed;

        private BroadbandSettings Broadband { get { return (BroadbandSettings)Settings["BroadbandSettings"]; } }

        private bool ProcessWwanSettings(SMApplicationMessage request, string key, ParamClass param, List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            switch (request.TypeId)
            {
                case "ScanWWAN": // WwanDeviceController.GetNetworkList (GetNetworkListOperation) waits for WwanScan
                    SMApplicationMessage scan = Notification(MessageType.WwanScan, null, null);
                    Networks.ForEach(n => scan.Params.Add((ParamClass)n.Clone()));
                    notifications.Add(scan);
                    return true;
                case "ManualRegistration": // WWanSettingsContainerViewModel.SaveSettings, SettingsController.SendRequest once the network selection changed
                case "NetworkRegistration": // the same, once the roaming mode changed
                    RoamingMode = Broadband.RoamingMode;
                    code = Register(notifications);
                    return true;
                case "ServiceMode": // WWanSettingsContainerViewModel.SaveSettings, once the service mode changed
                case "SaveServiceMode": // WWanConnectionPanelViewModel.SelectedServiceMode, after SetBroadbandSettings
                    ServiceMode = Broadband.ServiceMode;
                    // The modem moves to the technology the mode allows (EDGE when only GPRS/EDGE, HSPA otherwise) and tells of it.
                    WwanProtocol protocol = ServiceMode == ServiceModeEnum.Only_GPRS ? WwanProtocol.UmtsEdge : WwanProtocol.UmtsHspa;
                    WwanDeviceState modem = (WwanDeviceState)States[TechnologyType.wwan];
                    modem.Protocol = protocol == WwanProtocol.UmtsEdge ? "EDGE" : "HSPA";
                    modem.WwanTechnologyType = protocol == WwanProtocol.UmtsEdge ? WwanTechnologyType.EDGE : WwanTechnologyType.HSDPA;
                    notifications.Add(Notification(MessageType.WwanEvent, null, new WWANEvent { EventID = ConnectionManagerEvent.CONNMGR_EVENT_WCDMA_TECH, NumberParam = (int)protocol }));
                    return true;
                case "SaveRoamingMode": // WWanConnectionPanelViewModel.SelectedRoamingMode, after SetBroadbandSettings
                    RoamingMode = Broadband.RoamingMode;
                    return true;
                case "ConnectTPwithUserPwd": // ProfileController.ConnectDisconnectProfile for a WWAN profile with authenticationprompt
                    ConnectTPwithUserPwd credentials = param as ConnectTPwithUserPwd;
                    code = Connect(true, credentials != null ? credentials.TechProfileID : null, notifications);
                    return true;
                case "ReadContactsFromSIM": // WwanDeviceController.GetSimContacts (GetSimContactsOperation) waits for SIMContacts
                    SMApplicationMessage contacts = Notification(MessageType.SIMContacts, null, null);
                    SimContacts.ForEach(c => contacts.Params.Add((ParamClass)c.Clone()));
                    notifications.Add(contacts);
                    return true;
                case "UpdateSIMProvisioning": // WwanActivation.ActivateManually (ManualActivationOperation) waits for a PRL-update WwanError
                    Provisioning = param as WWANActivation;
                    if (Provisioning != null && Provisioning.Mode == 2) // manual activation; mode 4 (PRL update) carries only "0"s
                    {
                        WwanDeviceInfo info = (WwanDeviceInfo)Infos[TechnologyType.wwan];
                        info.MDN = info.MobileNo = Provisioning.MDN;
                        info.MIN = Provisioning.MIN;
                    }
                    CM_ERROR result = Provisioning != null ? CM_ERROR.ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE : CM_ERROR.ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE_FAIL;
                    notifications.Add(Notification(MessageType.WwanError, null, new WWANError { ErrorID = result, ErrorIDStr = result.ToString() }));
                    return true;
                case "SuppressActivationReminder": // WwanActivation.SuppressActivationReminder, the period as key
                    code = int.TryParse(key, out ReminderSuppressed) ? Ok : Failed;
                    return true;
            }
            return false;
        }

        // The network the settings select (the home network when automatic) becomes the registration:
        // the device state and the settings' network name show it, and a network-change event tells of it.
        private int Register(List<SMApplicationMessage> notifications)
        {
            BroadbandSettings settings = Broadband;
            WwanNetworkInfo network = settings.NetworkSelection == ManualAuto.Manual
                ? Networks.Find(n => n.NetworkName == settings.NetworkName) : Networks[0];
            if (network == null || network.Forbidden)
                return Failed;
            WwanDeviceState state = (WwanDeviceState)States[TechnologyType.wwan];
            state.Carrier = settings.NetworkName = network.NetworkName;
            settings.NetworkCode = network.NetworkID;
            state.Roaming = network != Networks[0];
            // NumberParam is the client's NetworkStatus: 2 registered at home, 5 registered roaming.
            notifications.Add(Notification(MessageType.WwanEvent, null, new WWANEvent
            {
                EventID = ConnectionManagerEvent.CONNMGR_EVENT_NETWORK_CHANGE, NumberParam = state.Roaming ? 5 : 2, StringParam = network.NetworkName
            }));
            return Ok;
        }
    }
}
