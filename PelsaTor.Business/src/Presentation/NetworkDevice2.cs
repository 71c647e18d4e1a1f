/*
 * Adds hardware details, an IP-based limited-connection check and connection notifications to a
 * network device. Hardware details live in deviceInfo behind their own reader-writer lock: after
 * each device state load, AfterLoadingDeviceState asks IsHardwareDetailsInvalidated whether the
 * raw state transition calls for a refresh. RefreshHardwareDetails then requests the details from
 * ApplicationController and stores them through UpdateHardwareDetails, which raises
 * HardwareDetailsChanged. Connection changes enter through UpdateConnectionState as raw device
 * states. The overridden notification methods turn a change in Connected into
 * ConnectionStateChanged messages, with the bubble message limited to idle or connected states.
 */
namespace PelsaTor.Presentation {
    using System;
    using System.Threading;
    using PelsaTor.Common;
    using System.Net;
    using PelsaTor.Presentation.ProfileManagement;
    using PelsaTor.Presentation.Properties;

    public abstract class NetworkDevice2 : NetworkDevice, IManageConnection {

        /// <summary>
        /// Matched as a plain string prefix of the textual IP address, not as a parsed network
        /// range.
        /// </summary>
        public const String LimitedConnectionIpPrefix = "169.254";
        protected DeviceInfo deviceInfo;
        /// <summary>
        /// Milliseconds to wait for the writer lock before ReaderWriterLock gives up by throwing
        /// ApplicationException.
        /// </summary>
        private readonly int hardwareDetailsWriteTimeout = Settings.Default.DeviceStateWriteTimeoutMSec;
        /// <summary>
        /// Guards deviceInfo only; device state uses the separate deviceStateReaderWriterLock.
        /// </summary>
        protected readonly ReaderWriterLock hardwareDetailReaderWriterLock = new ReaderWriterLock();

        public event EventHandler HardwareDetailsChanged;
        public event ConnectionStateChangedEventHandler<ConnectionStateChanged> ConnectedStatusChanged;
        public event ConnectionStateChangedEventHandler<ConnectionStateChanged> ConnectedStatusBubbleMessage;

        protected NetworkDevice2(TechnologyType technologyType)
            : base(technologyType) {
        }

        /// <summary>
        /// Hides the base property to return it as DeviceState; the as cast gives null when the
        /// base state is of another type.
        /// </summary>
        public new DeviceState DeviceState {
            get {
                return base.DeviceState as DeviceState;
            }
        }

        public DeviceInfo DeviceInfo {
            get {
                try {
                    // ReaderWriterLock reports a timeout by throwing ApplicationException, which
                    // the catch below handles.
                    hardwareDetailReaderWriterLock.AcquireReaderLock(readTimeout);
                    try {
                        return deviceInfo;
                    }
                    finally {
                        hardwareDetailReaderWriterLock.ReleaseReaderLock();
                    }
                }
                catch (ApplicationException e) {
                    SMTraceUtility.Trace(TraceLevel.Error, e);
                    // On timeout the value is still returned, read without holding the lock.
                    return deviceInfo;
                }
            }
        }

        public static Boolean IsConnectionLimited(IPAddress address) {
            // A null address throws here, and an IPv6 address never matches the prefix.
            return IsConnectionLimited(address.ToString());
        }

        public static Boolean IsConnectionLimited(String IPAddress) {
            if (IPAddress.StartsWith(LimitedConnectionIpPrefix)) {
                return true;
            }
            else return false;
        }

        public Boolean IsLimitedConnection {
            get {
                // False whenever the device is disconnected, has no state or reports no IP, so
                // only a connected device whose IP starts with the prefix counts as limited.
                if (DeviceState != null && this.Connected) {
                    String ip = DeviceState.IP;
                    if (String.IsNullOrEmpty(ip)) return false;
                    return IsConnectionLimited(ip);
                }
                else {
                    return false;
                }
            }
        }


        protected override void AfterLoadingDeviceState() {
            base.AfterLoadingDeviceState();
            // Devices of the D4_GPS type never refresh hardware details here.
            if (this.NetworkDeviceType != NetworkDeviceType.D4_GPS) {
                if (IsHardwareDetailsInvalidated()) {
                    RefreshHardwareDetails();
                }
            }
        }

        /// <summary>
        /// Called after detecting the connection status change event.
        /// </summary>
        protected override void OnConnectedStatusChanged() {
            // With no subscribers the change check is not even evaluated.
            if (ConnectedStatusChanged == null) {
                return;
            }

            if (!IsConnectedStatusChanged()) {
                return;
            }

            ConnectionStateChangedEventArgs<ConnectionStateChanged> newStateEventArgs =
                new ConnectionStateChangedEventArgs<ConnectionStateChanged>(new ConnectionStateChanged());

            // Chained assignment sets both Alias and ConnectionName to empty, and Connected
            // becomes "True" or "False".
            newStateEventArgs.Message.Alias =
            newStateEventArgs.Message.ConnectionName = string.Empty;
            newStateEventArgs.Message.Device = TechnologyType.ToString();
            if (this.Connected) {
                newStateEventArgs.Message.Connected = Boolean.TrueString;
            }
            else {
                newStateEventArgs.Message.Connected = Boolean.FalseString;
            }

            BeginInvokeEventHandlers<ConnectionStateChanged>(this, newStateEventArgs, ConnectedStatusChanged);
        }

        protected override void OnConnectedStatusBubbleMessage() {
            if (ConnectedStatusBubbleMessage == null) {
                return;
            }

            if (!ShouldShowConnectedStatusBubbleMessage()) {
                return;
            }

            ConnectionStateChangedEventArgs<ConnectionStateChanged> newStateEventArgs =
                new ConnectionStateChangedEventArgs<ConnectionStateChanged>(new ConnectionStateChanged());

            newStateEventArgs.Message.Alias =
            newStateEventArgs.Message.ConnectionName = string.Empty;
            newStateEventArgs.Message.Device = TechnologyType.ToString();
            if (this.Connected) {
                newStateEventArgs.Message.Connected = Boolean.TrueString;
            }
            else {
                newStateEventArgs.Message.Connected = Boolean.FalseString;
            }

            BeginInvokeEventHandlers<ConnectionStateChanged>(this, newStateEventArgs, ConnectedStatusBubbleMessage);
        }

        /// <summary>
        /// Virtual so subclasses can change which states show a bubble; here a connected-flag
        /// change is shown only when the raw state is now idle or connected, and changes seen in
        /// any other state stay silent.
        /// </summary>
        protected virtual Boolean ShouldShowConnectedStatusBubbleMessage() {
            if (!IsConnectedStatusChanged()) {
                return false;
            }
            switch (RawDeviceState) {
                case RawNetWorkDeviceState.STATE_IDLE:
                case RawNetWorkDeviceState.STATE_CONNECTED:
                    return true;
                default:
                    return false;
            }
        }

        protected virtual Boolean IsConnectedStatusChanged() {
            if (!IsFilteredRawStateChanged) {
                return false;
            }
            // For example WasConnected false and Connected true gives true, while both true gives
            // false even though the filtered raw state changed.
            return this.Connected != this.WasConnected;
        }

        /// <summary>
        /// Treats cached hardware details as stale after entering idle from initializing,
        /// unactivated, searching or monitoring, or after entering searching from initializing,
        /// unactivated or monitoring; any other transition, such as connected to idle, keeps them.
        /// </summary>
        protected Boolean IsHardwareDetailsInvalidated() {
            Boolean invalid = false;
            if (IsRawStateChanged) {
                switch (RawDeviceState) {
                    case RawNetWorkDeviceState.STATE_IDLE:
                        switch (PreviousRawState) {
                            case RawNetWorkDeviceState.STATE_INITIALIZING:
                            case RawNetWorkDeviceState.STATE_UNACTIVATED:
                            case RawNetWorkDeviceState.STATE_SEARCHING:
                            case RawNetWorkDeviceState.STATE_MONITORING:
                                invalid = true;
                                break;
                        }
                        break;
                    case RawNetWorkDeviceState.STATE_SEARCHING:
                        switch (PreviousRawState) {
                            case RawNetWorkDeviceState.STATE_INITIALIZING:
                            case RawNetWorkDeviceState.STATE_UNACTIVATED:
                            case RawNetWorkDeviceState.STATE_MONITORING:
                                invalid = true;
                                break;
                        }
                        break;
                }
            }
            return invalid;
        }

        public virtual void RefreshHardwareDetails() {
            SMApplicationMessage response;
            // The status comes back as the return value and the reply through response.
            CommandStatus status = ApplicationController.Instance.SendRequest(TechnologyType.ToString(), ProfileAction.ACTION_DEVICE_INFO, out response);
            // Result is read only when the status is success, by short-circuit; any failure or a
            // nonzero result code leaves the current details unchanged.
            if (status != CommandStatus.REQUEST_STATUS_SUCCESS || response.Result.code != 0) {
                String errMessage = "Cannot get Hardware Details for " + TechnologyType.ToString();
                SMTraceUtility.Trace(TraceLevel.Error, errMessage);
                return;
            }
            // Only the first parameter is used; if it is not a DeviceInfo the as cast passes null,
            // which is stored and still raises HardwareDetailsChanged.
            if (response.Params.Count > 0) {
                UpdateHardwareDetails(response.Params[0] as DeviceInfo);
            }
        }

        /// <summary>
        /// Updates hardware details.
        /// </summary>
        /// <param name="hardwareDetails">Hardware details.</param>
        internal virtual void UpdateHardwareDetails(DeviceInfo hardwareDetails) {
            try {
                // If the lock cannot be taken in time, the ApplicationException skips both the
                // assignment and the change event.
                hardwareDetailReaderWriterLock.AcquireWriterLock(hardwareDetailsWriteTimeout);
                try {
                    deviceInfo = hardwareDetails;
                }
                finally {
                    hardwareDetailReaderWriterLock.ReleaseWriterLock();
                }
                // Raised after the writer lock is released, so handlers that read DeviceInfo do
                // not wait on it.
                OnHardwareDetailsChanged();
            }
            catch (ApplicationException e) {
                SMTraceUtility.Trace(TraceLevel.Error, e);
            }
        }

        protected internal void OnHardwareDetailsChanged() {
            if (null != HardwareDetailsChanged) {
                HardwareDetailsChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void UpdateConnectionState(ConnectionStateChanged connectionState) {
            // Parsed before any lock is taken; text that is not a Boolean string throws
            // FormatException out of this method.
            Boolean connected = bool.Parse(connectionState.Connected);

                // stateUpdateLock is taken before the writer lock and held through the follow-up
                // calls, so the state change and its notifications do not interleave with another
                // update that takes the same lock.
                lock (stateUpdateLock) {
                    try {
                        deviceStateReaderWriterLock.AcquireWriterLock(writeTimeout);
                        try {
                            DeviceState deviceState = this.deviceState as DeviceState;
                            if (connected) {
                                // Connecting sets the connected raw state and the profile alias;
                                // disconnecting sets idle and clears the alias.
                                UpdateDeviceRawState(RawNetWorkDeviceState.STATE_CONNECTED);
                                deviceState.Alias = connectionState.Alias;
                            }
                            else {
                                UpdateDeviceRawState(RawNetWorkDeviceState.STATE_IDLE);
                                deviceState.Alias = string.Empty;
                            }
                        }
                        finally {
                            deviceStateReaderWriterLock.ReleaseWriterLock();
                        }
                        // Called only after the raw state and alias are written and the writer
                        // lock is released, so the hardware check and notifications see the new
                        // state.
                        AfterLoadingDeviceState();
                        OnDeviceStateChanged();
                    }
                    catch (ApplicationException e) {
                        // A writer-lock timeout lands here, so neither the state nor the
                        // notifications are updated.
                        SMTraceUtility.Trace(TraceLevel.Error, e);
                    }
                 }
        }

        /// <summary>
        /// Gets a value indicating whether connection state change has been observed.
        /// </summary>

        Boolean IManageConnection.IsConnectedStatusChanged {
            // Forwards to the virtual method, so subclass overrides also apply through the
            // interface.
            get {
                return IsConnectedStatusChanged();
            }
        }

    }   
}
