// Stand-in for the connection-manager service (see ServiceHost.cs): VPN profile settings, the
// connection log, diagnostics and the status log file. (GPS on/off goes through DeviceRadio, its
// settings through SetSettings.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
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

        /// <summary>
        /// The status log file: its header, then one record per LogStatus; ClearStatusLog leaves the
        /// header. Its path is the registry value the client reads (StatusFile under
        /// HKLM\Software\PelsaTor, the key the client opens with no ProductKey setting), which the
        /// service sets when it starts.
        /// </summary>
        public readonly string StatusFile = CreateStatusLog();
        private const string StatusLogHeader = "<StatusLogHeader><StatusRecordSize>500</StatusRecordSize><Version>1</Version></StatusLogHeader>";
        private const int StatusRecordSize = 500;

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
                    // The client sends the selected tests in one request, their bits OR-ed
                    // together: each test (one area and one check) gets its own result.
                    List<ParamClass> results = new List<ParamClass>();
                    foreach (DiagnosticsData tests in request.Params)
                    {
                        Diagnose(tests, DiagnosticsType.Connection, (int)tests.Connection, (t, bit) => t.Connection = (ConnectionDiagnostic)bit, results);
                        Diagnose(tests, DiagnosticsType.LAN, (int)tests.LAN, (t, bit) => t.LAN = (LANDiagnostic)bit, results);
                        Diagnose(tests, DiagnosticsType.WLAN, (int)tests.WLAN, (t, bit) => t.WLAN = (WLANDiagnostic)bit, results);
                        Diagnose(tests, DiagnosticsType.WWAN, (int)tests.WWAN, (t, bit) => t.WWAN = (WWANDiagnostic)bit, results);
                        Diagnose(tests, DiagnosticsType.WAN, (int)tests.WAN, (t, bit) => t.WAN = (WANDiagnostic)bit, results);
                    }
                    SMApplicationMessage message = Notification(MessageType.DiagnosticsNotification, null, null);
                    message.Params.AddRange(results);
                    notifications.Add(message);
                    return true;
                case "DiagnosticsStop":
                    return true;
                case "LogStatus":
                    LogStatus status = param as LogStatus;
                    if (status == null)
                        code = Failed;
                    else
                        AppendStatus(status);
                    return true;
                case "ClearStatusLog":
                    File.WriteAllText(StatusFile, StatusLogHeader);
                    return true;
            }
            return false;
        }

        // Answers each check of an area that the request asks for.
        private void Diagnose(DiagnosticsData tests, DiagnosticsType area, int checks, Action<DiagnosticsData, int> set, List<ParamClass> results)
        {
            for (int bit = 1; (tests.DiagnosticType & area) != 0 && bit <= checks; bit <<= 1)
            {
                if ((checks & bit) == 0)
                    continue;
                DiagnosticsData test = new DiagnosticsData { DiagnosticType = area };
                set(test, bit);
                test.DiagnosticsResult = Diagnose(test) ? DiagnosticsResult.Pass : DiagnosticsResult.Fail;
                results.Add(test);
            }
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

        /// <summary>Appends a record to the status log; the host adds an Error one for each request it refuses.</summary>
        public void AppendStatus(LogStatus status)
        {
            using (FileStream file = new FileStream(StatusFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                file.Write(StatusRecord(DateTime.Now, status), 0, StatusRecordSize);
        }

        // A new status log at each start, named in the registry.
        private static string CreateStatusLog()
        {
            string path = Path.Combine(Path.GetTempPath(), "standin-status-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".log");
            File.WriteAllText(path, StatusLogHeader);
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\PelsaTor"))
                    key.SetValue("StatusFile", path);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The status log is not named in the registry: " + e.Message);
            }
            return path;
        }

        // One record as the client's StatusRecord reads it: the year less 1900, then the month
        // (less 1), day, hour, minute, second, the milliseconds as two base-100 digits, the type and
        // the length of the details as two base-100 digits, each plus 100; then the details.
        private static byte[] StatusRecord(DateTime time, LogStatus status)
        {
            byte[] details = Encoding.UTF8.GetBytes(status.Details ?? string.Empty);
            int length = Math.Min(details.Length, StatusRecordSize - 11);
            byte[] record = new byte[StatusRecordSize];
            new byte[]
            {
                (byte)(time.Year - 1900), (byte)(time.Month - 1 + 100), (byte)(time.Day + 100), (byte)(time.Hour + 100),
                (byte)(time.Minute + 100), (byte)(time.Second + 100), (byte)(time.Millisecond / 100 + 100),
                (byte)(time.Millisecond % 100 + 100), (byte)(status.StatusType + 100), (byte)(length / 100 + 100), (byte)(length % 100 + 100)
            }.CopyTo(record, 0);
            Array.Copy(details, 0, record, 11, length);
            return record;
        }
    }
}
