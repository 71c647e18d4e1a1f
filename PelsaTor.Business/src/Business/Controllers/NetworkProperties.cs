/*
 * Tracks the network connection of a DeviceController and turns its physical device states into
 * ConnectionState events, statistics events, a connection duration and a limited-connection check.
 * The constructor records any connection time the device already reports and subscribes to the
 * controller's DeviceStateChanged and to the cancel-connect command; UnsubscribeFromEvents removes
 * both. CoerceDeviceState handles the transitional CONNECTING and DISCONNECTING states, setting
 * the IsConnecting, IsDisconnecting and IsCancellingConnect flags and reporting where transitions
 * start and end. Controller_DeviceStateChanged reports other connection changes and restarts or
 * clears the duration timer. The three flags are the state shared by CoerceDeviceState, the cancel
 * handler and IsConnectionStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public class NetworkProperties : CommonDeviceProperties
    {
        public const string LIMITED_CONNECTION_IP_PREFIX = "169.254";
        /// <summary>
        /// Explicit accessors over protected delegate fields, so subclasses can raise the events
        /// through those fields.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged
        {
            add { _connectionStateChanged += value; }
            remove { _connectionStateChanged -= value; }
        }

        public event EventHandler<ConnectionStatisticsUpdateEventArgs> ConnectionStatisticsUpdate
        {
            add { _connectionStatisticsUpdate += value; }
            remove { _connectionStatisticsUpdate -= value; }
        }

        /// <summary>
        /// Narrows the base state with "as", giving null when it is another type.
        /// </summary>
        public virtual Presentation.DeviceState DeviceState
        {
            get { return base.DeviceState as Presentation.DeviceState; }
        }

        public virtual bool IsConnected
        {
            get
            {
                var currState = Controller.DeviceState;
                // CONNECTED and CONNECTED_LIMITED both count as connected.
                var isConnected = IsDeviceStateConnected(Controller.DeviceState); 
                
                SMTraceUtility.Info(TraceLevel.Verbose,
                    string.Format("[Network Properties]: IsConnected -> State = {0}, isConnected = {1}", 
                                  currState.State, isConnected));

                return isConnected;
            }
        }

        public virtual bool IsConnecting
        {
            get => _isConnecting;
            private set => _isConnecting = value;
        }

        public virtual bool IsDisconnecting
        {
            get => _isDisconnecting;
            private set => _isDisconnecting = value;
        }

        public bool IsCancellingConnect
        {
            get => _isCancellingConnect;
            private set => _isCancellingConnect = value;
        }

        public virtual string ActiveProfile
        {
            get
            {
                // A null or empty alias gives null, the same as being disconnected.
                if (IsConnected && !String.IsNullOrEmpty(DeviceState.Alias))
                {
                    return DeviceState.Alias;
                }
                return null;
            }
        }

        public virtual TimeSpan ConnectionDuration
        {
            get
            {
                TimeSpan span;
                // Only Controller_DeviceStateChanged sets the start stamp, on entering a
                // connection; until then only _initialConnectionTime is returned.
                if (_connectionStartTimeStamp != _invalidTimeStamp)
                {
                    // The elapsed value is treated as seconds and split into whole days, hours,
                    // minutes and seconds, dropping fractions. Example: 90061.5 gives 1 day,
                    // leaving 3661.5; hours 3661/3600 = 1; minutes 61.5/60 = 1; seconds 61.5 % 60
                    // = 1.5, cast to 1; so the result is 1.01:01:01.
                    double duration = SMStopwatch.ComputeElapsed(_connectionStartTimeStamp);
                    int days = (int)duration / (24 * 60 * 60);
                    duration -= (days * 24 * 60 * 60);
                    int hours = (int)duration / (60 * 60);
                    int minutes = (int)((duration % (60 * 60)) / 60);
                    int seconds = (int)((duration % (60 * 60)) % 60);
                    span = new TimeSpan(days, hours, minutes, seconds);
                }
                else
                {
                    span = new TimeSpan();
                }
                // Adds the time the device reported when this object was built while already
                // connected. It is zero otherwise and is reset to zero on disconnect.
                return span + _initialConnectionTime;
            }
        }

        public virtual bool IsLimitedConnection
        {
            get
            {
                if (IsConnected)
                {
                    var address = DeviceState.IP;
                    if (String.IsNullOrEmpty(address))
                    {
                        return false;
                    }
                    return IsConnectionLimited(address);
                }

                return false;
            }
        }

        public virtual int ConnectionStatisticsUpdatePeriod
        {
            get
            {
                return _statisticsUpdatePeriod;
            }
            set
            {
                // A request goes to the controller only when the value changes. The field starts
                // at 0, so first setting 0 sends nothing.
                if (_statisticsUpdatePeriod != value)
                {
                    _statisticsUpdatePeriod = value;
                    Controller.SendRequest(_statisticsUpdatePeriod.ToString(), Presentation.ProfileAction.SETSTATSPERIOD);
                }
            }
        }

        /// <summary>
        /// Means that no connection is being timed; otherwise _connectionStartTimeStamp holds a
        /// Stopwatch timestamp.
        /// </summary>
        readonly long _invalidTimeStamp = -1;
        long _connectionStartTimeStamp;
        int _statisticsUpdatePeriod;
        protected EventHandler<ConnectionStateChangedEventArgs> _connectionStateChanged;
        protected EventHandler<ConnectionStatisticsUpdateEventArgs> _connectionStatisticsUpdate;
        private TimeSpan _initialConnectionTime;

        /// <summary>
        /// Set and cleared by CoerceDeviceState and CancelCommand_Invoking; IsCancellingConnect
        /// also widens what IsConnectionStateChanged reports.
        /// </summary>
        bool _isConnecting = false,
             _isDisconnecting = false,
             _isCancellingConnect = false;

        internal NetworkProperties(DeviceController controller)
            : base(controller)
        {
            // No start stamp yet, even when already connected; the duration then comes from the
            // device's own time.
            _connectionStartTimeStamp = _invalidTimeStamp;

            // IsConnected is virtual, so a subclass override answers here before the subclass
            // constructor body has run.
            if (IsConnected)
            {
                var state = controller.DeviceState as Presentation.DeviceState;
                if (state != null)
                {
                    // The device's Time value is read as milliseconds.
                    _initialConnectionTime = TimeSpan.FromMilliseconds(state.Time);
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Error, "Error: object 'DeviceState' must be of type 'DeviceState'");
                    _initialConnectionTime = TimeSpan.FromSeconds(0);
                }
            }
            else
            {
                _initialConnectionTime = TimeSpan.FromSeconds(0);
            }

            // After _initialConnectionTime, because event handler could access to it
            this.Controller.DeviceStateChanged += Controller_DeviceStateChanged;
            // Each cancel-command invocation sets IsCancellingConnect, which changes how
            // CoerceDeviceState reports the states that follow; UnsubscribeFromEvents removes the
            // handler.
            CancelConnectCommand.Command.Invoking += CancelCommand_Invoking;           
        }

        internal override List<MessageType> SubscribeForNotifications()
        {
            var messages = base.SubscribeForNotifications();
            if (messages == null)
                messages = new List<MessageType>();
            // Adds connection-state notifications and profile lists to whatever the base
            // subscribes to, creating the list when the base returns null.
            messages.AddRange(new[] { MessageType.ConnectionStateNotification, MessageType.ProfileList });
            return messages;
        }

        /// <summary>
        /// Returns false for CONNECTING and DISCONNECTING and true for every other state. A
        /// transitional state raises Connecting or Disconnecting only on its first arrival, so
        /// repeated CONNECTING notifications give one event, and it raises nothing while a cancel
        /// is in progress.
        /// </summary>
        internal override bool CoerceDeviceState(Presentation.BaseDeviceState newState)
        {
            bool e = true;
            if (newState.State == Presentation.PhysicalState.CONNECTING)
            {
                if (!IsConnecting)
                {
                    IsDisconnecting = false;
                    IsConnecting = true;
                    if (!IsCancellingConnect)
                        RaiseConnectionStateChangedEvent(GetConnectionState(newState.State));
                }
                e = false;
            }
            else if (newState.State == Presentation.PhysicalState.DISCONNECTING)
            {
                if (!IsDisconnecting)
                {
                    IsConnecting = false;
                    IsDisconnecting = true;
                    if (!IsCancellingConnect)
                        RaiseConnectionStateChangedEvent(GetConnectionState(newState.State));
                }
                e = false;
            }
            else
            {
                // Any other state ends a transition; the flags are captured before clearing so the
                // checks below still see them.
                var disconnecting = IsDisconnecting;
                var conected = IsConnecting;
                var cancellingConnect = IsCancellingConnect;

                IsDisconnecting = false;
                IsConnecting = false;
                IsCancellingConnect = false;

                // Reports the end of a transition when the controller already holds the same
                // state, or when a cancel ends outside the connection states, since no
                // DeviceStateChanged reports it then.
                var current = Controller.DeviceState;
                // Example: a failed connect absorbs CONNECTING while the controller still holds
                // DISCONNECTED. When DISCONNECTED arrives the states match and conected is true,
                // so Disconnected is raised here, closing the Connecting reported earlier.
                if (((conected || disconnecting || cancellingConnect) && current.State == newState.State) ||
                    (cancellingConnect && !IsInConnectionState(current) && !IsInConnectionState(newState)))
                {
                    RaiseConnectionStateChangedEvent(GetConnectionState(newState.State));
                }

                // After a cancel that ends outside the connection states, State and StateDesc are
                // written straight into the controller's state.
                if (cancellingConnect && !IsInConnectionState(newState))
                {
                    var  properties = new Dictionary<string, Object>();
                    properties.Add("State", newState.State);
                    properties.Add("StateDesc", newState.StateDesc);
                    Controller.UpdateDeviceStateFields(properties);
                }
            }
            return e;
        }

        protected override void UnsubscribeFromEvents()
        {
            CancelConnectCommand.Command.Invoking -= CancelCommand_Invoking;
            this.Controller.DeviceStateChanged -= Controller_DeviceStateChanged;
            base.UnsubscribeFromEvents();
        }

        void Controller_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            // A change that keeps the same physical State is ignored, even when other fields
            // differ.
            if (e.PreviousState.State == e.CurrentState.State) return;
            if (IsConnectionStateChanged(e.PreviousState, e.CurrentState))
            {
                // IsConnected reads the controller's current state. Entering a connection restarts
                // the timer, and leaving one clears both the timer and the initial time.
                if (IsConnected)
                {
                    _connectionStartTimeStamp = System.Diagnostics.Stopwatch.GetTimestamp();
                }
                else
                {
                    _connectionStartTimeStamp = _invalidTimeStamp;
                    _initialConnectionTime = new TimeSpan();
                }

                SMTraceUtility.Info(TraceLevel.Error, 
                    string.Format("[RaiseConnectionStateChangedEvent] from Controller_DeviceStateChanged. PrevState={0}, CurState={1}", 
                        e.PreviousState.State, e.CurrentState.State));
                RaiseConnectionStateChangedEvent(GetConnectionState(e.CurrentState.State));
            }
        }

        /// <summary>
        /// Clears IsConnecting so the next CONNECTING counts as new, but with IsCancellingConnect
        /// set CoerceDeviceState raises nothing for it. CancellingConnect is raised at once.
        /// </summary>
        void CancelCommand_Invoking(object sender, EventArgs e)
        {
            IsConnecting = false;
            IsCancellingConnect = true;
            RaiseConnectionStateChangedEvent(ConnectionState.CancellingConnect);
        }

        protected override void ProcessServiceNotification(Presentation.SMApplicationMessage message)
        {
            switch (message.TypeId)
            {
                case "ConnectionStateNotification":
                    // Picks the statistics entry for the controller's technology and forwards
                    // bytes in, bytes out and time. Every message, this type included, still goes
                    // to the base afterwards.
                    var stateEvent = GetStatusFromList(message.Params);
                    if (stateEvent != null)
                    {
                        RaiseConnectionStatisticsUpdateEvent(new ConnectionStatisticsUpdateEventArgs(
                            stateEvent.BytesIn, stateEvent.BytesOut, stateEvent.Time));
                    }
                    break;
            }
            base.ProcessServiceNotification(message);
        }

        /// <summary>
        /// Both connected states map to Connected. Every state other than the four listed,
        /// DISCONNECTED included, maps to Disconnected.
        /// </summary>
        internal static ConnectionState GetConnectionState(Presentation.PhysicalState physicalState)
        {
            ConnectionState state;
            switch ((physicalState))
            {
                case Presentation.PhysicalState.CONNECTING:
                    state = ConnectionState.Connecting;
                    break;
                case Presentation.PhysicalState.CONNECTED:
                case Presentation.PhysicalState.CONNECTED_LIMITED:
                    state = ConnectionState.Connected;
                    break;
                case Presentation.PhysicalState.DISCONNECTING:
                    state = ConnectionState.Disconnecting;
                    break;
                default:
                    state = ConnectionState.Disconnected;
                    break;
            }
            return state;
        }        

        /// <summary>
        /// The event's sender is the controller, not this object, and handlers run synchronously on
        /// the calling thread.
        /// </summary>
        internal void RaiseConnectionStateChangedEvent(ConnectionState state)
        {
            if (_connectionStateChanged != null)
            {
                SMTraceUtility.Info(TraceLevel.Verbose,
                    string.Format("CALLING NetworkProperties_ConnectionStateChanged [NETWORK PROPERTIES] : State changed to '{0}' (NetworkProperties.RaiseConnectionStateChangedEvent:402)", state));

                _connectionStateChanged(Controller, new ConnectionStateChangedEventArgs(state));
            }
        }
        internal void RaiseConnectionStatisticsUpdateEvent(ConnectionStatisticsUpdateEventArgs args)
        {
            if (_connectionStatisticsUpdate != null)
            {
                _connectionStatisticsUpdate(Controller, args);
            }
        }

        /// <summary>
        /// True when entering or leaving the connection states, when moving between two different
        /// connection states, or when ending outside them while a cancel is in progress. A move
        /// between CONNECTED and CONNECTED_LIMITED in either direction is excluded, so it neither
        /// restarts the duration timer nor raises an event.
        /// </summary>
        bool IsConnectionStateChanged(Presentation.BaseDeviceState initialState, Presentation.BaseDeviceState targetState)
        {
            bool isStateChanged = false;
            if ((IsInConnectionState(initialState) && !IsInConnectionState(targetState)) ||
                (!IsInConnectionState(initialState) && IsInConnectionState(targetState)) ||
                 (IsInConnectionState(initialState) && IsInConnectionState(targetState) &&
                  (initialState.State != targetState.State)) ||
                 (!IsInConnectionState(targetState) && IsCancellingConnect))
            {
                if ((initialState.State != Presentation.PhysicalState.CONNECTED_LIMITED || 
                    targetState.State != Presentation.PhysicalState.CONNECTED) && 
                    (initialState.State != Presentation.PhysicalState.CONNECTED || 
                    targetState.State != Presentation.PhysicalState.CONNECTED_LIMITED))
                {
                    isStateChanged = true;
                }
            }

            return isStateChanged;
        }

        /// <summary>
        /// CONNECTED, CONNECTING, DISCONNECTING and CONNECTED_LIMITED count as connection states;
        /// all others do not.
        /// </summary>
        bool IsInConnectionState(Presentation.BaseDeviceState state)
        {
            bool isInState = false;
            if (state.State == Presentation.PhysicalState.CONNECTED ||
                state.State == Presentation.PhysicalState.CONNECTING ||
                state.State == Presentation.PhysicalState.DISCONNECTING ||
                state.State == Presentation.PhysicalState.CONNECTED_LIMITED)
                isInState = true;
            return isInState;
        }

        bool IsDeviceStateConnected(Presentation.BaseDeviceState state)
        {
            if (state.State == Presentation.PhysicalState.CONNECTED || 
                state.State == Presentation.PhysicalState.CONNECTED_LIMITED)
                return true;
            return false;
        }

        Presentation.CState GetStatusFromList(IEnumerable<Presentation.ParamClass> list)
        {
            // Type stays null for any other technology; no element's GetType() is null, so the
            // method then returns null.
            Type type = null;
            switch (Controller.TechnologyType)
            {
                case TechnologyType.WWAN:
                    type = typeof (Presentation.WwanCState);
                    break;
                case TechnologyType.WLAN:
                    type = typeof (Presentation.WlanCState);
                    break;
                case TechnologyType.WAN:
                    type = typeof (Presentation.WanCState);
                    break;
            }

            foreach (Presentation.ParamClass state in list)
            {
                // This is an exact type match, so a subclass of the wanted type is not accepted;
                // the first match wins.
                if (state.GetType() == type)
                    return state as Presentation.CState;
            }
            return null;
        }

        void UpdateConnectionState(Presentation.ConnectionStateChanged connectionStateChanged)
        {
            // bool.Parse accepts only "True" or "False", in any letter case, and throws
            // FormatException otherwise.
            bool connected = bool.Parse(connectionStateChanged.Connected);
            var properties = new Dictionary<string, Object>();
            // Connected maps to CONNECTED with the notified alias; otherwise the state is
            // DISCONNECTED with an empty alias, which makes ActiveProfile null.
            if (connected)
            {
                properties.Add("State", Presentation.PhysicalState.CONNECTED);
                properties.Add("StateDesc", Presentation.PhysicalState.CONNECTED.ToString());
                properties.Add("Alias", connectionStateChanged.Alias);
            }
            else
            {
                properties.Add("State", Presentation.PhysicalState.DISCONNECTED);
                properties.Add("StateDesc", Presentation.PhysicalState.DISCONNECTED.ToString());
                properties.Add("Alias", String.Empty);
            }

            Controller.UpdateDeviceStateFields(properties);
        }

        public bool Disconnect()
        {
            // Sends the request only when the controller implements INetworkProperties, keyed by
            // the technology type's name. It returns true only for COMMAND_OK.
            if (Controller is INetworkProperties)
            {
                Presentation.SMApplicationRequest request = new Presentation.SMApplicationRequest();
                request.TypeId = "DisconnectTechnologyProfile";
                request.Key = Controller.TechnologyType.ToString();
                
                var statusResponse = Controller.SendRequest(request);
                return (statusResponse == Presentation.CommandStatus.COMMAND_OK);
            }
            return false;
        }

        /// <summary>
        /// Works on the address's text form, so IPv6 addresses never match the IPv4 prefix.
        /// </summary>
        public static bool IsConnectionLimited(IPAddress address)
        {
            return IsConnectionLimited(address.ToString());
        }

        public static bool IsConnectionLimited(string IPAddress)
        {
            return IPAddress.StartsWith(LIMITED_CONNECTION_IP_PREFIX);
        }
    }
}
