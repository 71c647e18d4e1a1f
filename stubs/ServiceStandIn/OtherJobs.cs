// Stand-in for the connection-manager service (see ServiceHost.cs): VPN profile settings, the
// connection log and diagnostics. (GPS on/off goes through DeviceRadio, its settings through SetSettings.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>VPN profiles the service keeps, by name.</summary>
        public readonly List<VpnProfileSettings> VpnProfiles = new List<VpnProfileSettings>
        {
            new VpnProfileSettings { ProfileName = "Office", ServerIP = "192.0.2.10", Domain = "example", Username = "user" }
        };

        /// <summary>One record per finished connection: its start, length and byte counters.</summary>
        public readonly List<XElement> ConnectionLog = new List<XElement>();
        private DateTime _connectedAt;

        private bool ProcessOther(SMApplicationMessage request, string key, ParamClass param, List<ParamClass> reply,
            List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            switch (request.TypeId)
            {
                case "ProfiledAction_Get":
                    VpnProfileSettings vpn = VpnProfiles.Find(p => p.ProfileName == key);
                    if (vpn == null)
                        code = Failed;
                    else
                        reply.Add((ParamClass)vpn.Clone());
                    return true;
                case "ProfiledAction_GetList":
                    VpnProfiles.ForEach(p => reply.Add(new VpnProfileSettingsShort { ProfileName = p.ProfileName }));
                    return true;
                case "GetConnectionLog":
                    string path = Path.Combine(Path.GetTempPath(), "standin-connlog-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".xml");
                    new XDocument(new XElement("SMLog", ConnectionLog)).Save(path);
                    reply.Add(new ConnectionLogResponse { FileName = path });
                    return true;
                case "ClearConnectionLog":
                    ConnectionLog.Clear();
                    return true;
                case "Diagnostics":
                    List<ParamClass> results = new List<ParamClass>();
                    foreach (DiagnosticsData test in request.Params)
                    {
                        DiagnosticsData result = (DiagnosticsData)test.Clone();
                        result.DiagnosticsResult = Diagnose(test) ? DiagnosticsResult.Pass : DiagnosticsResult.Fail;
                        results.Add(result);
                    }
                    SMApplicationMessage message = Notification(MessageType.DiagnosticsNotification, null, null);
                    message.Params.AddRange(results);
                    notifications.Add(message);
                    return true;
                case "DiagnosticsStop":
                    return true;
            }
            return false;
        }

        // A test passes when the stand-in's WWAN device can do what it checks; it has no LAN, WLAN or dial-up device.
        private bool Diagnose(DiagnosticsData test)
        {
            BaseDeviceState wwan = States[TechnologyType.wwan];
            if (test.DiagnosticType != DiagnosticsType.WWAN)
                return test.DiagnosticType == DiagnosticsType.Connection && Is(wwan, PhysicalState.STATE_CONNECTED);
            switch (test.WWAN)
            {
                case WWANDiagnostic.Adapter:
                    return !Is(wwan, PhysicalState.STATE_NOTFOUND);
                case WWANDiagnostic.SIMPresent:
                case WWANDiagnostic.SIMRead:
                    return !SimLocked;
                case WWANDiagnostic.Radio:
                    return !Is(wwan, PhysicalState.STATE_RADIOOFF, PhysicalState.STATE_POWEROFF);
                default:
                    return Is(wwan, PhysicalState.STATE_IDLE, PhysicalState.STATE_CONNECTED);
            }
        }

        // Called by Connect: a connection starts, or ends and is logged.
        private void LogConnection(bool connected)
        {
            if (connected)
            {
                _connectedAt = DateTime.Now;
                return;
            }
            ConnectionLog.Add(new XElement("record",
                new XElement("connectionType", (int)TechnologyType.wwan),
                new XElement("connectTime", _connectedAt),
                new XElement("IP", ((DeviceState)States[TechnologyType.wwan]).IP ?? string.Empty),
                new XElement("duration", (int)(DateTime.Now - _connectedAt).TotalSeconds),
                new XElement("bytesIn", BytesIn),
                new XElement("bytesOut", BytesOut)));
        }
    }
}
