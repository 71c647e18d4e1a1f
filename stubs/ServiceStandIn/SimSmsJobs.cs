// Stand-in for the connection-manager service (see ServiceHost.cs): the SIM (PIN/PUK checks with
// retries) and SMS (the database the client reads, sending, status), each answered with the
// notification the client waits for.
using System.Collections.Generic;
using System.IO;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>Path of the SMS database (made on the first GetSmsMessages).</summary>
        public string SmsDatabase;

        private bool ProcessSim(SMApplicationMessage request, string key, ParamClass param, List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            BroadbandChangeCode change = param as BroadbandChangeCode;
            switch (request.TypeId)
            {
                case "GetSimStatus":
                    notifications.Add(Notification("SIMStatusNotification", SimStatus(), null));
                    return true;
                case "GetPinPukRetries":
                    notifications.Add(Notification(MessageType.WwanEvent, null, new WWANEvent
                    {
                        EventID = ConnectionManagerEvent.CONNMGR_EVENT_SIM_STATUS, StringParam = PinRetries + ":" + PukRetries
                    }));
                    return true;
                case "ActionUnlock":
                    SimResult(CheckPin(key, () => SimLocked = false), notifications);
                    return true;
                case "BroadbandChangeCode":
                    // The unblock request: OldCode carries the new PIN and NewCode the PUK.
                    CM_ERROR error = CM_ERROR.CM_ERROR_SIM_NOT_AVAILABLE;
                    if (change != null && PukRetries > 0)
                    {
                        error = change.NewCode == Puk ? CM_ERROR.CM_ERROR_SUCCESS : CM_ERROR.CM_ERROR_INCORRECT_PUK;
                        if (error == CM_ERROR.CM_ERROR_SUCCESS)
                        {
                            Pin = change.OldCode;
                            PinRetries = 3;
                            PukRetries = 10;
                            SimLocked = false;
                        }
                        else
                            PukRetries--;
                    }
                    SimResult(error, notifications);
                    return true;
                case "ActionSetPIN":
                    BroadbandSIMPIN set = param as BroadbandSIMPIN;
                    SimResult(set == null ? CM_ERROR.CM_ERROR_SIM_NOT_AVAILABLE : CheckPin(set.PIN, () => PinEnabled = set.Enabled), notifications);
                    return true;
                case "ActionChangePIN":
                case "ChangeCode":
                    error = change == null || !PinEnabled ? CM_ERROR.CM_ERROR_SIM_NOT_AVAILABLE : CheckPin(change.OldCode, () => Pin = change.NewCode);
                    if (request.TypeId == "ChangeCode")
                        code = (int)error;
                    else
                        SimResult(error, notifications);
                    return true;
            }
            return false;
        }

        public BroadbandSIMStatus SimStatus()
        {
            return new BroadbandSIMStatus
            {
                PINEnabled = PinEnabled,
                Status = !SimLocked ? WwanSimStatus.SIM_STATUS_OK : PinRetries > 0 ? WwanSimStatus.SIM_STATUS_LOCKED : WwanSimStatus.SIM_STATUS_PIN1_BLOCKED
            };
        }

        // Checks a PIN against the SIM: a right one runs the change and refills the retries, a wrong one
        // uses one up; with none left the SIM is blocked until its PUK.
        private CM_ERROR CheckPin(string pin, System.Action change)
        {
            if (PinRetries == 0)
                return CM_ERROR.CM_ERROR_PUK_REQUIRED;
            if (pin != Pin)
            {
                SimLocked |= --PinRetries == 0;
                return PinRetries > 0 ? CM_ERROR.CM_ERROR_INCORRECT_PIN : CM_ERROR.CM_ERROR_PUK_REQUIRED;
            }
            PinRetries = 3;
            change();
            return CM_ERROR.CM_ERROR_SUCCESS;
        }

        // The outcome of a SIM request is a WwanError notification; the device follows the SIM: an unlocked SIM
        // frees it, a SIM with no PIN try left blocks it.
        private void SimResult(CM_ERROR error, List<SMApplicationMessage> notifications)
        {
            if (Is(States[TechnologyType.wwan], PhysicalState.STATE_IDLE, PhysicalState.STATE_LOCKED, PhysicalState.STATE_PINLOCKED) && States[TechnologyType.wwan].State != Ready(TechnologyType.wwan))
            {
                if (SimLocked)
                    SetState(TechnologyType.wwan, Ready(TechnologyType.wwan), notifications);
                else
                    Settle(TechnologyType.wwan, notifications);
            }
            notifications.Insert(0, Notification(MessageType.WwanError, null, new WWANError { ErrorID = error, ErrorIDStr = error.ToString() }));
        }

        private bool ProcessSms(SMApplicationMessage request, ParamClass param, List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            switch (request.TypeId)
            {
                case "GetSmsMessages":
                    notifications.Add(Notification("SMSMessageStoreReady", new ConnectionLogResponse { FileName = SmsPath() }, null));
                    return true;
                case "ActionSendMessage":
                    BroadbandSendSMS sms = param as BroadbandSendSMS;
                    if (sms == null || sms.DestinationMDNs == null || sms.DestinationMDNs.Count == 0)
                    {
                        code = Failed;
                        return true;
                    }
                    bool online = States[TechnologyType.wwan].State == PhysicalState.STATE_IDLE || States[TechnologyType.wwan].State == PhysicalState.STATE_CONNECTED;
                    foreach (string to in sms.DestinationMDNs)
                    {
                        BroadbandSendSMSResponse response = new BroadbandSendSMSResponse { DeviceName = Infos[TechnologyType.wwan].DeviceName };
                        if (!online || string.IsNullOrEmpty(to) || to.TrimStart('+').Trim("0123456789".ToCharArray()).Length > 0)
                        {
                            response.NetworkErrorCode = 1;
                            response.NetworkErrorDesc = online ? "Invalid destination" : "No network";
                        }
                        else
                            response.MessageId = SmsStore.Add(SmsPath(), 2, 3, 3, sms.Text, to, ((WwanDeviceInfo)Infos[TechnologyType.wwan]).MDN).ToString();
                        notifications.Add(Notification("SendSMSNotification", null, response));
                    }
                    return true;
                case "SMSStatus":
                    BroadbandSMSStatus status = param as BroadbandSMSStatus;
                    code = status != null && SmsStore.SetStatus(SmsPath(), status.MessageId, status.MessageStatus == SMSMessageStatus.Read ? 2 : 1) ? Ok : Failed;
                    return true;
            }
            return false;
        }

        private string SmsPath()
        {
            if (SmsDatabase == null)
                SmsDatabase = SmsStore.Create(Path.Combine(Path.GetTempPath(), "standin-sms-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".db"));
            return SmsDatabase;
        }

        /// <summary>A message arrives from the network: stored unread in the inbox, and the client told of the new SMS.</summary>
        public SMApplicationMessage Receive(string from, string text)
        {
            SmsStore.Add(SmsPath(), 1, 1, 1, text, ((WwanDeviceInfo)Infos[TechnologyType.wwan]).MDN, from);
            return Notification(MessageType.WwanEvent, null, new WWANEvent { EventID = ConnectionManagerEvent.CONNMGR_EVENT_NEW_SMS, NumberParam = 1 });
        }
    }
}
