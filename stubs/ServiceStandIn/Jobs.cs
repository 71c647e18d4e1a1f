// Stand-in for the connection-manager service (see ServiceHost.cs): the requests of the client's
// business-level jobs (devices, profiles, SIM, SMS, connections, GPS, VPN, logs), answered from the
// state below and followed by the notifications the client subscribes to when that state changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>Sends a notification at once (set by ServiceHost); used by the statistics timer.</summary>
        public Action<SMApplicationMessage> Send;

        /// <summary>Device state and hardware details per technology (the key of GetDevicesState).</summary>
        public readonly Dictionary<TechnologyType, BaseDeviceState> States = new Dictionary<TechnologyType, BaseDeviceState>
        {
            // An HSPA network at signal level 4, which reads -73 dBm.
            { TechnologyType.wwan, new WwanDeviceState { State = PhysicalState.STATE_IDLE, StateDesc = "STATE_IDLE", Activated = true, Carrier = "Stand-in", Protocol = "HSPA",
                WwanTechnologyType = WwanTechnologyType.HSDPA, SignalLevel = 4, SignalRSSI = 73, Metric = 10 } },
            { TechnologyType.gps, new GpsDeviceState { State = PhysicalState.STATE_IDLE, StateDesc = "STATE_IDLE", ComPort = "COM9" } }
        };
        public readonly Dictionary<TechnologyType, DeviceInfo> Infos = new Dictionary<TechnologyType, DeviceInfo>
        {
            { TechnologyType.wwan, new WwanDeviceInfo { DeviceName = "Stand-in WWAN", Manufacturer = "Stand-in", Model = "SI-1", Firmware = "1.0", IMEI = "350000000000001", IMSI = "001010000000001", MDN = "5550100", MobileNo = "5550100", PID = "VID_0000&PID_0001", Technology = TechnologyMask.WWAN_GSM | TechnologyMask.WWAN_GPRS | TechnologyMask.WWAN_EDGE | TechnologyMask.WWAN_UMTS | TechnologyMask.WWAN_HSDPA } },
            { TechnologyType.gps, new GpsDeviceInfo { DeviceName = "Stand-in GPS", Manufacturer = "Stand-in", Model = "SI-G", Firmware = "1.0" } }
        };

        public readonly List<TechnologyProfile> TechnologyProfiles = new List<TechnologyProfile>
        {
            new WwanTechnologyProfile { ID = "wwan-default", Alias = "Stand-in internet", APN = "internet", PreConfigured = true },
            new GpsTechnologyProfile { ID = "gps", Alias = "Stand-in GPS", Enabled = true, PreConfigured = true }
        };
        public readonly List<LocationProfile> LocationProfiles = new List<LocationProfile> { new LocationProfile { ID = "_default_" }, new LocationProfile { ID = "Home" } };
        public ActiveProfileList ActiveTechnologyProfiles = new ActiveProfileList();
        public ActiveProfileList ActiveLocationProfiles = new ActiveProfileList { ProfileNames = { "_default_" } };
        public ProfileOrder Order = new ProfileOrder { LocationProfile = "_default_", SortedList = { "wwan-default" } };

        /// <summary>The SIM: its codes, retries left, the PIN check flag and whether it waits for a code.</summary>
        public string Pin = "1234", Puk = "12345678";
        public int PinRetries = 3, PukRetries = 10;
        public bool PinEnabled, SimLocked;

        /// <summary>Statistics period in ms (SETSTATSPERIOD; 0 = none) and the counters of the open connection.</summary>
        public int StatisticsPeriod;
        public ulong BytesIn, BytesOut;
        private Timer _statistics;

        private bool ProcessJob(SMApplicationMessage request, string key, List<ParamClass> reply, List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            ParamClass param = request.Params.Count > 0 ? request.Params[0] : null;
            switch (request.TypeId)
            {
                case "GetDevicesState":
                case "ActionGetState":
                    reply.Add(State(Technology(key)).Copy());
                    return true;
                case "GetDeviceHardwareDetails":
                    DeviceInfo info;
                    if (Infos.TryGetValue(Technology(key), out info))
                        reply.Add((ParamClass)info.Clone());
                    return true;
                case "SETSTATSPERIOD":
                    StatisticsPeriod = int.Parse(key);
                    UpdateStatistics();
                    return true;
                case "DeviceRadio":
                case "DevicePower":
                    code = SwitchDevice(request.TypeId == "DeviceRadio", (DeviceRadioOrPower)param, notifications);
                    return true;
                case "ConnectTechnologyProfile":
                case "DisconnectTechnologyProfile":
                    code = Connect(request.TypeId.StartsWith("Connect"), key, notifications);
                    return true;
            }
            return ProcessProfiles(request, key, param, reply, notifications, out code)
                || ProcessSim(request, key, param, notifications, out code)
                || ProcessSms(request, param, notifications, out code)
                || ProcessWwanSettings(request, key, param, notifications, out code)
                || ProcessOther(request, key, param, reply, notifications, out code);
        }

        private static TechnologyType Technology(string key)
        {
            return (TechnologyType)Enum.Parse(typeof(TechnologyType), key, true);
        }

        public BaseDeviceState State(TechnologyType technology)
        {
            BaseDeviceState state;
            return States.TryGetValue(technology, out state) ? state : new BaseDeviceState { State = PhysicalState.STATE_NOTFOUND, StateDesc = "STATE_NOTFOUND" };
        }

        /// <summary>Moves a device to a state and queues the NetworkDeviceStateNotification that tells of it.</summary>
        public void SetState(TechnologyType technology, PhysicalState state, List<SMApplicationMessage> notifications)
        {
            BaseDeviceState current = States[technology];
            current.State = state;
            current.StateDesc = Array.Find(Enum.GetNames(typeof(PhysicalState)),
                name => name.StartsWith("STATE_") && (PhysicalState)Enum.Parse(typeof(PhysicalState), name) == state) ?? state.ToString();
            SMApplicationMessage message = Notification(MessageType.NetworkDeviceStateNotification, current.Copy(), null);
            notifications.Add(message);
        }

        private static bool Is(BaseDeviceState state, params PhysicalState[] states)
        {
            return Array.IndexOf(states, state.State) >= 0;
        }

        // DeviceRadio and DevicePower carry the same two members.
        private sealed class DeviceRadioOrPower
        {
            public bool Enable;
            public TechnologyType TechnologyType;
            public static implicit operator DeviceRadioOrPower(ParamClass p)
            {
                DeviceRadio radio = p as DeviceRadio;
                DevicePower power = p as DevicePower;
                return radio != null ? new DeviceRadioOrPower { Enable = radio.Enable, TechnologyType = radio.TechnologyType }
                    : power != null ? new DeviceRadioOrPower { Enable = power.Enable, TechnologyType = power.TechnologyType } : null;
            }
        }

        /// <summary>Radio on/off goes through the enabling/disabling state; power off leaves the device off until powered on.</summary>
        private int SwitchDevice(bool radio, DeviceRadioOrPower request, List<SMApplicationMessage> notifications)
        {
            if (request == null || !States.ContainsKey(request.TechnologyType))
                return Failed;
            TechnologyType technology = request.TechnologyType;
            BaseDeviceState state = States[technology];
            bool off = radio ? Is(state, PhysicalState.STATE_RADIOOFF, PhysicalState.STATE_POWEROFF) : Is(state, PhysicalState.STATE_POWEROFF);
            if (request.Enable == !off)
                return Ok;
            if (!radio && !request.Enable)
            {
                if (Is(state, PhysicalState.STATE_CONNECTED))
                    Connect(false, technology.ToString(), notifications);
                SetState(technology, PhysicalState.STATE_POWERINGOFF, notifications);
                SetState(technology, PhysicalState.STATE_POWEROFF, notifications);
                return Ok;
            }
            if (radio && request.Enable && Is(state, PhysicalState.STATE_POWEROFF))
                return Failed;
            if (!request.Enable && Is(state, PhysicalState.STATE_CONNECTED))
                Connect(false, technology.ToString(), notifications);
            SetState(technology, request.Enable ? (radio ? PhysicalState.STATE_ENABLINGRADIO : PhysicalState.STATE_POWERINGON) : PhysicalState.STATE_DISABLINGRADIO, notifications);
            // A SIM with its PIN enabled asks for it again each time the radio or the power comes on.
            SimLocked |= request.Enable && technology == TechnologyType.wwan && PinEnabled;
            if (request.Enable && !radio)
                Settle(technology, notifications);
            else
                SetState(technology, request.Enable ? Ready(technology) : PhysicalState.STATE_RADIOOFF, notifications);
            return Ok;
        }

        // After power on or a SIM unlock, a WWAN device initialises its SIM before it settles.
        private void Settle(TechnologyType technology, List<SMApplicationMessage> notifications)
        {
            if (technology == TechnologyType.wwan)
                SetState(technology, PhysicalState.WaitingForSimInitialization, notifications);
            SetState(technology, Ready(technology), notifications);
        }

        // The state a WWAN device settles in once on: locked while the SIM waits for its PIN, PIN-locked (blocked)
        // once no PIN try is left.
        private PhysicalState Ready(TechnologyType technology)
        {
            return technology != TechnologyType.wwan || !SimLocked ? PhysicalState.STATE_IDLE : PinRetries > 0 ? PhysicalState.STATE_LOCKED : PhysicalState.STATE_PINLOCKED;
        }

        /// <summary>Connects the WWAN device with a profile it knows (connecting, then connected), or disconnects it; the GPS device for GPS (GpsJobs.cs).</summary>
        private int Connect(bool connect, string profileId, List<SMApplicationMessage> notifications)
        {
            if (IsGps(profileId))
                return ConnectGps(connect, profileId, notifications);
            BaseDeviceState state = States[TechnologyType.wwan];
            if (connect)
            {
                if (!Is(state, PhysicalState.STATE_IDLE) || TechnologyProfiles.Find(p => p.ID == profileId) == null)
                    return Failed;
                SetState(TechnologyType.wwan, PhysicalState.STATE_CONNECTING, notifications);
                ActiveTechnologyProfiles.ProfileNames.Remove(profileId);
                ActiveTechnologyProfiles.ProfileNames.Insert(0, profileId);
                BytesIn = BytesOut = 0;
                LogConnection(true);
                ((DeviceState)state).IP = "10.64.0.2";
                ((DeviceState)state).Gateway = "10.64.0.1";
                ((DeviceState)state).Alias = profileId;
                SetState(TechnologyType.wwan, PhysicalState.STATE_CONNECTED, notifications);
            }
            else
            {
                if (!Is(state, PhysicalState.STATE_CONNECTED, PhysicalState.STATE_CONNECTING))
                    return Failed;
                SetState(TechnologyType.wwan, PhysicalState.STATE_DISCONNECTING, notifications);
                SetState(TechnologyType.wwan, PhysicalState.STATE_IDLE, notifications);
                LogConnection(false);
                ((DeviceState)state).IP = ((DeviceState)state).Gateway = ((DeviceState)state).Alias = null;
            }
            UpdateStatistics();
            return Ok;
        }

        /// <summary>While the WWAN device is connected and a period is set, sends its byte counters every period.</summary>
        private void UpdateStatistics()
        {
            bool run = StatisticsPeriod > 0 && Is(States[TechnologyType.wwan], PhysicalState.STATE_CONNECTED, PhysicalState.STATE_CONNECTING);
            if (_statistics != null)
                _statistics.Dispose();
            _statistics = !run ? null : new Timer(delegate
            {
                SMApplicationMessage message;
                lock (this)
                {
                    BytesIn += 1500;
                    BytesOut += 500;
                    message = Notification(MessageType.ConnectionStateNotification,
                        new WwanCState { BytesIn = BytesIn, BytesOut = BytesOut, Time = (int)(BytesIn / 1500) }, null);
                }
                if (Send != null)
                    Send(message);
            }, null, StatisticsPeriod, StatisticsPeriod);
        }
    }
}
