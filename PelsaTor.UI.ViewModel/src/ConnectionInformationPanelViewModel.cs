/*
 * Builds and maintains the label/value rows of a mobile broadband connection information panel.
 * The constructor gets the WWAN device controller from the device manager and, when one exists,
 * subscribes to its connection, statistics, device, radio, power, network, protocol and signal
 * events and to the settings and profile events; it then fills NetworkInfoCollection once. Every
 * handler funnels into UpdateNetworkStatusList, which moves to the application dispatcher and
 * re-reads the derived properties into InfoItem rows keyed by localized labels. A one-second timer
 * advances the session duration while connected, and connection-state events reset or restart it.
 * Dispose removes these subscriptions, stops the timer and sets the statistics period to zero.
 */
namespace PelsaTor.UI.ViewModel
{
	using System;
	using PelsaTor.Presentation;
	using PelsaTor.Business.Controllers;
	using PelsaTor.Common;
	using System.Threading;
	using System.Timers;
	using System.Collections.ObjectModel;
    using System.Net.NetworkInformation;
    using System.Diagnostics;
    using System.Windows.Threading;
    using System.Windows.Input;
	using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
    using System.Windows;
    using System.Linq;
	using TechnologyTypeTextVM = PelsaTor.Resources.WPF.TechnologyTypeText;
	using Action = System.Action;

	/// <summary>
	/// Represents the Connection information panel view model. In addition to the connection properties
	/// the Connection panel also shows Bytes in and out and the session connection time.
	/// </summary>
    public class ConnectionInformationPanelViewModel : ViewModelBase
    {
        #region Fields

		/// <summary>
		/// Controller fetched once in the constructor and possibly null when none is available;
		/// several getters then fall back to placeholder text instead of reading the device.
		/// </summary>
		private readonly WwanDeviceController	_wwanDevice;

        /// <summary>
        /// Holds the byte counts from the most recent statistics update, written alongside the
        /// ByteIn and ByteOut strings.
        /// </summary>
        private readonly WwanCState	_currentConnectionState						= new WwanCState();
		/// <summary>
		/// Ticks every 1000 ms while connected, and each tick advances _connectionDuration by one
		/// second. With no SynchronizingObject set, System.Timers.Timer raises Elapsed on a
		/// thread-pool thread, which is why UpdateNetworkStatusList marshals to the dispatcher.
		/// </summary>
		private readonly System.Timers.Timer	_timer						= new System.Timers.Timer();

		/// <summary>
		/// Session time shown in the panel. When the device is already connected at construction it
		/// is seeded from the device's ConnectionDuration, and it is reset to zero on disconnect.
		/// </summary>
		private TimeSpan						_connectionDuration;
        private bool                            _isDisposed                 = false;
        /// <summary>
        /// Dispatcher of the thread that constructed the view model, used only to run
        /// CommandManager.InvalidateRequerySuggested. List updates go through
        /// Application.Current.Dispatcher instead.
        /// </summary>
        private System.Windows.Threading.Dispatcher _dispatcher;
        /// <summary>
        /// Cached text of the byte counts; the ByteIn and ByteOut getters hide it whenever the
        /// device is not connected.
        /// </summary>
        private	string							_byteIn;
		private string							_byteOut;

        /// <summary>
        /// Localized labels resolved once per type load. They also serve as the keys that identify
        /// rows in NetworkInfoCollection, so two labels with identical text would share one row.
        /// </summary>
        private static string Connection_Status = SR_VM.GetString("Connection_Status");
        private static string Technology_ = SR_VM.GetString("Technology");
        private static string Service_Provider = SR_VM.GetString("Service_Provider");
        private static string Speed_ = SR_VM.GetString("Speed");
        private static string Signal_RSSI = SR_VM.GetString("Signal_RSSI");
        private static string Gateway_IP_address = SR_VM.GetString("Gateway_IP_address");
        private static string Client_IP_address = SR_VM.GetString("Client_IP_address");
        private static string Session_connection_time = SR_VM.GetString("Session_connection_time");
        private static string Byte_in = SR_VM.GetString("Byte_in");
        private static string Byte_out = SR_VM.GetString("Byte_out");
        private static string APN_ = SR_VM.GetString("APN");

		#endregion

        #region Properties

        #region InfoItem

        /// <summary>
        /// One panel row. Key names the row and Value holds its text, and the row collapses
        /// whenever the text is null or empty, so fields a getter blanks out disappear instead of
        /// showing an empty value.
        /// </summary>
        public class InfoItem : ViewModelBase
        {
            private string _value;
            /// <summary>
            /// The initial value is written to the field directly, so no change notification is
            /// raised for a newly created row.
            /// </summary>
            public InfoItem(string key, string value)
            {
                Key = key;
                _value = value;
            }

            public Visibility ItemVisibility
            {
                get
                {
                    // For example, SignalRSSI returns "" while searching, so the RSSI row
                    // collapses until a reading exists.
                    return string.IsNullOrEmpty(Value) ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            public string Key { get; set; }

            public string Value
            {
                get
                {
                    return _value;
                }
                set
                {
                    // Both notifications are needed because ItemVisibility is derived from Value;
                    // without the second one a value turning empty would leave the row visible.
                    _value = value;
                    OnPropertyChanged("Value");
                    OnPropertyChanged("ItemVisibility");
                }

            }
        }
        #endregion

        /// <summary>
        /// Gets the status of the data connection.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                // Without a controller the status reads as the Ready state description.
                if (_wwanDevice == null)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.Ready);

                // Transitional states are tested first, in a fixed order: radio enabling and
                // disabling, cancelling a connect, connecting, disconnecting, and powering on and
                // off. So a device that is both connecting and powering on reports Connecting, and
                // the device's own state is used only when no transition is active.
                if (_wwanDevice.RadioProperties.IsEnabling)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.RadioEnabling);

                if (_wwanDevice.RadioProperties.IsDisabling)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.RadioDisabling);

                if (_wwanDevice.NetworkProperties.IsCancellingConnect)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.CancellingConnect);

                if (_wwanDevice.NetworkProperties.IsConnecting)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.Connecting);

                if (_wwanDevice.NetworkProperties.IsDisconnecting)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.Disconnecting);

                if (_wwanDevice.PowerProperties.IsPoweringOn)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.PoweringOn);

                if (_wwanDevice.PowerProperties.IsPoweringOff)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.PoweringOff);

                // No service is reported ahead of the device state, which also covers a connected
                // device whose technology is still Unknown.
                if (IsNoService)
                    return TechnologyTypeTextVM.GetStateDescription(PhysicalState.NoService);

                return TechnologyTypeTextVM.GetStateDescription(_wwanDevice.DeviceState.State);
            }
        }

        /// <summary>
        /// Tests if no service.
        /// </summary>
        public bool IsNoService
        {
            get
            {
                // Either condition alone makes the result true. For example, a connected device
                // with WwanTechnologyType.Unknown counts as no service even when its State is not
                // NoService.
                bool result = false;

                if (_wwanDevice.DeviceState.State == PhysicalState.NoService)
                {
                    result = true;
                }

                if (_wwanDevice.NetworkProperties.IsConnected && _wwanDevice.DeviceState.WwanTechnologyType == WwanTechnologyType.Unknown)
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the status whether the device is still in search mode.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                // True when the device reports Searching, or when it is connected with a known
                // technology but has no carrier name yet, which is treated as still searching.
                bool result = false;
                if (_wwanDevice.DeviceState.State == PhysicalState.Searching)
                {
                    result = true;
                }

                if (_wwanDevice.NetworkProperties.IsConnected && _wwanDevice.DeviceState.WwanTechnologyType != WwanTechnologyType.Unknown && string.IsNullOrEmpty(_wwanDevice.Carrier))
                {
                    result = true;
                }

                return result;
            }
        }
        
        /// <summary>
        /// Gets the service provider for the connection.
        /// </summary>
        public string ServiceProvider
        {
            get
            {
                // Empty without a controller. An empty Carrier also leaves the row blank, which
                // collapses it.
                return _wwanDevice == null ? "" : _wwanDevice.Carrier;
            }
        }

        /// <summary>
        /// Gets the technology (such as CDMA, GSM, 1X or 3G) for the connection.
        /// </summary>
        public string Technology
        {
            get
            {
                // Without a controller, the lookup is logged and the technology reads as empty.
                if (_wwanDevice == null)
                {
                    SMTraceUtility.Info(AspMessageCategory.Debug, @" _wwanDevice is null -> Technology property=""""");
                    return "";
                }

                // Make sure that the Technology is only displayed when the physical device is on. 
                if (!_wwanDevice.IsPowerOn || _wwanDevice.DeviceState.State == PhysicalState.Searching
                    || _wwanDevice.DeviceState.State == PhysicalState.NoService || !_wwanDevice.RadioProperties.RadioOn)
                    return "";

                // Reached only when the device is powered, the radio is on, and the device is
                // neither searching nor without service; the text is the device's Protocol string
                // as reported.
                string result = _wwanDevice.DeviceState.Protocol;

                SMTraceUtility.Info(AspMessageCategory.Debug, "Technology property=" + result);

                return result;
            }
        }

        /// <summary>
        /// Gets the speed of the connection.
        /// </summary>
        public string Speed 
        {
            get
            {
                // Reads 0 unless connected, formatted with "F" in the current culture. Under
                // en-US, for example, 3.5 becomes "3.50 Mbps" and a disconnected device shows
                // "0.00 Mbps".
                return (_wwanDevice != null && _wwanDevice.NetworkProperties.IsConnected ? _wwanDevice.DeviceState.Mbps : 0).ToString("F", Thread.CurrentThread.CurrentCulture) + " " + SR_VM.GetString("Mbps");
            }
        }

        /// <summary>
        /// Gets the roaming status.
        /// </summary>
        public string Roaming
        {
            get
            {
                // Null without a controller, empty while searching or without service, and
                // otherwise the localized yes or no text from IsRoaming.
                if (_wwanDevice == null)
                {
                    return null;
                }
                if (IsSearching || this.IsNoService)
                {
                    return string.Empty;
                }
                if (!_wwanDevice.IsRoaming)
                {
                    return SR_VM.GetString("IsRoaming_No");
                }
                return SR_VM.GetString("IsRoaming_Yes");
            }
        }

        /// <summary>
        /// Gets the Signal RSSI.
        /// </summary>
        public string SignalRSSI
        {
            get
            {
                string result = string.Empty;

                // Make sure that the RSSI is not shown when the device is off.
                if (_wwanDevice == null || !_wwanDevice.IsPowerOn || _wwanDevice.DeviceState.State == PhysicalState.Searching
                    || _wwanDevice.DeviceState.State == PhysicalState.NoService || !_wwanDevice.RadioProperties.RadioOn)
                    return string.Empty;

                // Make sure that we are connected to some cellular network.
                if (IsSearching || IsNoService)
                {
                    return string.Empty;
                }

                // Zero counts as no reading and leaves the row empty. Otherwise a minus sign is
                // prepended to the stored magnitude, so 85 is shown as "-85 dBm".
                if (_wwanDevice.DeviceState.SignalRSSI != 0)
                {
                    result = "-" + _wwanDevice.DeviceState.SignalRSSI + " dBm";
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the client IP.
        /// </summary>
        public string ClientIP
        {
            get
            {
                // The not-available text is shown when disconnected and also when the device
                // reports an empty IP.
                if (_wwanDevice == null || !_wwanDevice.NetworkProperties.IsConnected)
                {
                    return SR_VM.GetString("NotAvailable_String");
                }
                if (!string.IsNullOrEmpty(_wwanDevice.DeviceState.IP))
                {
                    return _wwanDevice.DeviceState.IP;
                }
                return SR_VM.GetString("NotAvailable_String");
            }
        }

        /// <summary>
        /// Gets the gateway IP.
        /// </summary>
        public string GatewayIP
        {
            get
            {
                // Shows a zero-filled placeholder address when disconnected. When connected,
                // Gateway is passed through as is, and an empty value collapses the row.
                return _wwanDevice == null || !_wwanDevice.NetworkProperties.IsConnected ? "000.000.000.000" : _wwanDevice.DeviceState.Gateway;
            }
        }

        /// <summary>
        /// Gets the Bytes incoming.
        /// </summary>
        public string ByteIn
        {
            get
            {
                // Empty when disconnected, so the row collapses. Before the first statistics
                // update the field is null, and after a reconnect it still holds the "0" written
                // on disconnect until the next statistics event arrives.
                if (_wwanDevice == null || !_wwanDevice.NetworkProperties.IsConnected)
                {
                    return string.Empty;
                }
                return _byteIn;
            }
            private set
            {
                _byteIn = value;
            }
        }

        /// <summary>
        /// Gets the Bytes outgoing.
        /// </summary>
        public string ByteOut
        {
            get
            {
                if (_wwanDevice == null || !_wwanDevice.NetworkProperties.IsConnected)
                {
                    return string.Empty;
                }
                return _byteOut;
            }
            private set
            {
                _byteOut = value;
            }
        }
        
        /// <summary>
        /// Gets the APN.
        /// </summary>
        public string APN
        {
            get
            {
                string result = string.Empty;
                // The APN comes from the active WWAN profile, looked up by its ID. It stays empty
                // when there is no active ID, no controller, or the device supports CDMA. The "as"
                // cast means a profile of another type is logged as not found, the same as a
                // missing one.
                if (!string.IsNullOrEmpty(ProfileManagerViewModel.Instance.WWanActiveProfileID))
                {
                    WwanTechnologyProfile profile = ApplicationManager.ProfileManager.GetTechnologyProfile(ProfileManagerViewModel.Instance.WWanActiveProfileID) as WwanTechnologyProfile;
                    if (profile != null)
                    {
                        // Only show APN if the device supports GSM
                        if (_wwanDevice != null && !_wwanDevice.SupportTechnology(TechnologyMask.Cdma))
                            result = profile.APN;
                    }
                    else
                    {
                        SMTraceUtility.Info(AspMessageCategory.Data, string.Format("[ConnectionInformationPanelVM] : Could not find profile with name '{0}'", ProfileManagerViewModel.Instance.WWanActiveProfileID));
                    }
                }
                return result;
            }
        }

       
        /// <summary>
        /// Gets the connection time.
        /// </summary>
        public string SessionConnectionTime
        {
            get
            {
                var device = ApplicationManager.DeviceManager.InUseDevice;
                // Hours come from TotalHours cast to int, so they are not wrapped at 24, and D2
                // only sets a minimum width. For example, 26 h 5 min 7 s becomes "26:05:07", and
                // 100 hours prints as "100:00:00".
                return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)_connectionDuration.TotalHours, _connectionDuration.Minutes, _connectionDuration.Seconds);
            }
        }

        #region Network Properties
        /// <summary>
        /// Rows bound by the view. They appear in the order in which UpdateNetworkStatusList first
        /// visits their keys.
        /// </summary>
        public ObservableCollection<InfoItem> NetworkInfoCollection { get; private set; }
    
        /// <summary>
        /// Inserts or updates a row by label key. An unknown key appends a new row; an existing row
        /// is reassigned only when the text differs, so unchanged values raise no property
        /// notifications.
        /// </summary>
        private void UpdateNetworkStatusItem(string propId, string value)
        {
            // A linear search on the key, which is fine for the dozen or so rows here.
            var item = NetworkInfoCollection.FirstOrDefault(item2 => item2.Key == propId);
            if (item == null)
            {
                NetworkInfoCollection.Add(new InfoItem(propId, value));
                SMTraceUtility.Info(AspMessageCategory.Debug, "add("+propId+"="+value+")");
            }
            else
            {
                SMTraceUtility.Info(AspMessageCategory.Debug, "trieng to change "+propId +" from "+ item.Value + " to "+value);
                if (item.Value != value)
                {
                    SMTraceUtility.Info(AspMessageCategory.Debug, "changed");
                    item.Value = value;
                }
            }
        }

        /// <summary>
        /// Re-reads every displayed property into its row. Without a WPF application the method
        /// does nothing. From any other thread it re-invokes itself on the dispatcher, because a
        /// bound ObservableCollection must be changed on the UI thread.
        /// </summary>
        private void UpdateNetworkStatusList()
        {
            if (Application.Current == null)
            {
                return;
            }
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so the timer thread or event thread waits until the UI
                // thread has finished the refresh.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateNetworkStatusList));
            }
            else
            {
                SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[UpdateNetworkStatusList]: Updating connection information. ConnectionStatus='{0}'", Connection_Status));
                // The call order fixes the row order on first fill: status, technology and
                // provider first, APN last.
                UpdateNetworkStatusItem(Connection_Status, ConnectionStatus);
                UpdateNetworkStatusItem(Technology_, Technology);
                UpdateNetworkStatusItem(Service_Provider, ServiceProvider);
                // if we are ericsson we are not to show the Signal_RSSI information.
                if (_wwanDevice != null && !_wwanDevice.IsEricsson)
                {
                    // Because this call is skipped for Ericsson devices, their list never gains an
                    // RSSI row, rather than showing one that is collapsed.
                    UpdateNetworkStatusItem(Signal_RSSI, SignalRSSI);
                }
                UpdateNetworkStatusItem(Gateway_IP_address, GatewayIP);
                UpdateNetworkStatusItem(Client_IP_address, ClientIP);
                UpdateNetworkStatusItem(Session_connection_time, SessionConnectionTime);
                UpdateNetworkStatusItem(Byte_in, ByteIn);
                UpdateNetworkStatusItem(Byte_out, ByteOut);
                UpdateNetworkStatusItem(APN_, APN);

            }
        }
        #endregion
        #endregion

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="ConnectionInformationPanelViewModel"/> class.
		/// </summary>
        public ConnectionInformationPanelViewModel()
        {
            // May return null. In that case no events are subscribed, the timer never starts, and
            // the list is built from the fallback texts.
            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            // The dispatcher of the constructing thread, normally the UI thread, captured for the
            // later command requery calls.
            _dispatcher = Dispatcher.CurrentDispatcher;
			// set up the data connection to handle the events when sent.
            if (_wwanDevice != null)
            {
                _wwanDevice.NetworkProperties.ConnectionStateChanged += WwanConnectionStateChanged;
                _wwanDevice.NetworkProperties.ConnectionStatisticsUpdate += WwanDevice_ConnectionStatisticsUpdate;
                _wwanDevice.DeviceStateChanged += WwanDeviceStateChanged;
                _wwanDevice.RadioProperties.RadioStateChanged += WwanRadioStateChanged;
                _wwanDevice.PowerProperties.PowerStateChanged += WwanPowerStateChanged;
                _wwanDevice.NetworkChanged += _wwanDevice_NetworkChanged;
                _wwanDevice.ServiceProtocolChanged += _wwanDevice_ServiceProtocolChanged;
                _wwanDevice.SignalRssiLevelChanged += _wwanDevice_SignalRssiLevelChanged;

		        // Settings and profile-property subscriptions are made only when a controller
		        // exists, matching the conditional removal in Dispose.
		        ApplicationManager.SettingsController.BroadbandSettingsChanged += SettingsController_BroadbandSettingsChanged;

                ApplicationManager.ProfileManager.ProfilePropertiesChanged += ProfileManager_ProfilePropertiesChanged;
                ApplicationManager.ProfileManager.ProfileRemoved += ProfileManager_ProfileRemoved;
                ApplicationManager.ProfileManager.ProfileAdded += ProfileManager_ProfileAdded;



				_timer.Elapsed += _timer_Elapsed;
				// 10,000,000 ticks per second divided by 10,000 ticks per millisecond gives an
				// interval of 1000 ms.
				_timer.Interval = TimeSpan.TicksPerSecond / TimeSpan.TicksPerMillisecond;
				// only change if it is connected.
				if (_wwanDevice.NetworkProperties.IsConnected)
				{
					// Adds to the zero default, so an already-running session continues from its
					// device-reported length instead of starting at 00:00:00.
					_connectionDuration = _connectionDuration.Add(_wwanDevice.NetworkProperties.ConnectionDuration);
					_timer.Start();
				}
			}
            NetworkInfoCollection = new ObservableCollection<InfoItem>();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.ConnectionInformationPanelViewModel]: Before update Connection Status is {0}", ConnectionStatus));

            // The initial fill that creates the rows.
            UpdateNetworkStatusList();
            if (_wwanDevice != null)
            {
                SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.ConnectionInformationPanelViewModel]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            }
        }

        /// <summary>
        /// Adding or removing a profile can change which active profile is found, so the list is
        /// refreshed to keep the APN row current.
        /// </summary>
        private void ProfileManager_ProfileAdded(ProfileItem profileItem)
        {
            UpdateNetworkStatusList();
        }
        private void ProfileManager_ProfileRemoved(ProfileItem profileItem)
        {
            UpdateNetworkStatusList();
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Finalizes an instance of the <see cref="ConnectionInformationPanelViewModel"/> class.
        /// </summary>
        ~ConnectionInformationPanelViewModel()
        {
            Dispose();
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Performs the tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Guards against running the unsubscription and timer disposal twice.
            if (!_isDisposed)
            {
                // The profile list subscriptions are removed here; the device, settings and
                // ProfilePropertiesChanged handlers are removed below when a controller exists.
                ApplicationManager.ProfileManager.ProfileAdded -= ProfileManager_ProfileAdded;
                ApplicationManager.ProfileManager.ProfileRemoved -= ProfileManager_ProfileRemoved;

                if (_wwanDevice != null)
                {
                    _wwanDevice.NetworkProperties.ConnectionStateChanged -= WwanConnectionStateChanged;
                    _wwanDevice.NetworkProperties.ConnectionStatisticsUpdate -= WwanDevice_ConnectionStatisticsUpdate;
                    _wwanDevice.DeviceStateChanged -= WwanDeviceStateChanged;
                    _wwanDevice.RadioProperties.RadioStateChanged -= WwanRadioStateChanged;
                    _wwanDevice.PowerProperties.PowerStateChanged -= WwanPowerStateChanged;
                    _wwanDevice.NetworkChanged -= _wwanDevice_NetworkChanged;
                    _wwanDevice.ServiceProtocolChanged -= _wwanDevice_ServiceProtocolChanged;
                    _wwanDevice.SignalRssiLevelChanged -= _wwanDevice_SignalRssiLevelChanged;
                    ApplicationManager.SettingsController.BroadbandSettingsChanged -= SettingsController_BroadbandSettingsChanged;
                    ApplicationManager.ProfileManager.ProfilePropertiesChanged -= ProfileManager_ProfilePropertiesChanged;

                    // The timer is stopped and detached before it is disposed, so later ticks no
                    // longer advance the time or refresh the list.
                    _timer.Stop();
                    _timer.Elapsed -= _timer_Elapsed;
                    _timer.Dispose();
                    // Sets the controller's statistics update period to 0.
                    TurnStatisticsOff();

                    // clear the bytes.
                    ByteOut = "";
                    // Writes go through the private setters; the getters would return empty anyway
                    // once the device is disconnected.
                    ByteIn = "";

                    _isDisposed = true;

                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion

        #region Public Methods

        #region IdleCallbacks

        /// <summary>
		/// Turns the statistics idle back on when we are currently connected.
		/// </summary>
        public void TurnStatisticsOn()
        {
            // Sets the controller's statistics update period to 1000, and TurnStatisticsOff sets
            // it back to 0. Both methods dereference _wwanDevice directly, so they require a
            // controller.
            _wwanDevice.NetworkProperties.ConnectionStatisticsUpdatePeriod = 1000;
        }

        /// <summary>
		/// Turns the statistics idle back off for a check.
		/// </summary>
        public void TurnStatisticsOff()
        {
            _wwanDevice.NetworkProperties.ConnectionStatisticsUpdatePeriod = 0;
        }

		#endregion

		#region ChangeStatus Events

		/// <summary>
		/// Called when we need to stop the connection time being updated in the client.
		/// </summary>
		public void Stop()
		{
			// Only halts the ticking; the accumulated duration is kept, and a later connected
			// event restarts the timer from it.
			_timer.Stop();
		}

		#region PropertyPages

		#region Event Handlers

		/// <summary>
		/// Called when the timer has elapsed in our control to update time.
		/// </summary>
		void _timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// update the current amount of time
			_connectionDuration = _connectionDuration.Add(new TimeSpan(TimeSpan.TicksPerSecond));

            // The count is tick-based: every Elapsed adds exactly one second. The full list
            // refresh also rewrites the session time row each second, and the separate
            // notification serves any direct binding to SessionConnectionTime.
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._timer_Elapsed]: Before update Connection Status is {0}", ConnectionStatus));
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._timer_Elapsed]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            OnPropertyChanged("SessionConnectionTime");
        }

        void _wwanDevice_SignalRssiLevelChanged(object sender, SignalLevelChangedEventArgs e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_SignalRssiLevelChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // After the list refresh, SignalRSSI is also raised for views that bind to the
            // property directly instead of to the row.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_SignalRssiLevelChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            OnPropertyChanged("SignalRSSI");
        }
        void _wwanDevice_ServiceProtocolChanged(object sender, WwanServiceProtocolChangedEventArgs e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_ServiceProtocolChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // A protocol change can alter the Technology text, so the whole list is re-read.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_ServiceProtocolChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
        }

        void _wwanDevice_NetworkChanged(object sender, WwanNetworkChangedEventArgs e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_NetworkChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // A network change can alter the provider, roaming and IP fields, so the whole list is
            // re-read.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel._wwanDevice_NetworkChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
        }

        void SettingsController_BroadbandSettingsChanged(object sender, EntityChangedEventArgs<BroadbandSettings> e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.SettingsController_BroadbandSettingsChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // Broadband settings changes trigger the same full refresh as device events.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.SettingsController_BroadbandSettingsChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(),_wwanDevice.ActiveStateCommand.CommandText));
        }

		void ProfileManager_ProfilePropertiesChanged(ProfileItem profileItem)
		{
            // Only a change to the active profile can alter the APN row, so only that case
            // refreshes the list.
            if (profileItem.ID == ProfileManagerViewModel.Instance.WWanActiveProfileID)
            {
                SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.ProfileManager_ProfilePropertiesChanged]: Before update Connection Status is {0}", ConnectionStatus));
                UpdateNetworkStatusList();

                SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.ProfileManager_ProfilePropertiesChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
                SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectionInformationPanelViewModel]: Profile '{0}' has changed. APN is '{1}'.", profileItem.ID, APN));
                return;
            }

            // Changes to any other profile are only logged, and only when the profile is a WWAN
            // technology profile.
            WwanTechnologyProfile techProfile = profileItem.Profile as WwanTechnologyProfile;
            if (techProfile == null)
                return;
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectionInformationPanelViewModel]: Profile '{0}' has changed. Profile's APN is '{1}'. Selected profile is '{2}'", profileItem.ID, techProfile.APN, ProfileManagerViewModel.Instance.WWanActiveProfileID));

        }
		#endregion
		#endregion
		#endregion

		#region Data Connection Handlers

        void WwanRadioStateChanged(object sender, RadioStateChangedEventArgs e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanRadioStateChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // After the refresh, the three device handlers in this region also re-evaluate command
            // CanExecute on the captured dispatcher, so buttons follow radio, power and device
            // state.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanRadioStateChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
        }
        private void WwanPowerStateChanged(object sender, GenericEventArgs<PowerState> e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanPowerStateChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // Power changes feed ConnectionStatus through IsPoweringOn and IsPoweringOff, so the
            // status row is rewritten here.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanPowerStateChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
        }

        void WwanDeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanDeviceStateChanged]: Before update Connection Status is {0}", ConnectionStatus));
            // A device state change can switch Searching or NoService, which blanks or restores
            // the technology, RSSI and roaming values.
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanDeviceStateChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
        }


		/// <summary>
		/// Called when the Data Connection lists a state change in the application.
		/// </summary>
        void WwanConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
		{
            // On disconnect, the duration returns to zero, the byte texts become "0" and the timer
            // stops, so the next session starts at 00:00:00. On connect, the timer is only
            // started; the duration is not reset there.
            if (!_wwanDevice.NetworkProperties.IsConnected)
            {
                SMTraceUtility.Info(AspMessageCategory.Status, string.Format("[Connection Info Panel]: WwanConnectionStateChanged -> IsConnected = false, ConnectionState = {0}, DeviceState={1}", e.ConnectionState, _wwanDevice.DeviceState.State));

                _connectionDuration = new TimeSpan();
                _byteIn = "0";
                _byteOut = "0";
				_timer.Stop();
                // Raised at once so the time display drops to zero without waiting for a tick that
                // will no longer come.
                OnPropertyChanged("SessionConnectionTime");

            }
            else
            {
                SMTraceUtility.Info(AspMessageCategory.Status, string.Format("[Connection Info Panel]: WwanConnectionStateChanged -> IsConnected = true, ConnectionState = {0}, DeviceState={1}", e.ConnectionState, _wwanDevice.DeviceState.State)); 
                _timer.Start();
            }

            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanConnectionStateChanged]: Before update Connection Status is {0}", ConnectionStatus));
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanConnectionStateChanged]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(), _wwanDevice.ActiveStateCommand.CommandText));
            // Connection changes can enable or disable connect and disconnect commands, so command
            // requery follows the list refresh.
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
		}

		/// <summary>
		/// Called when a statistics update occurs.
		/// </summary>
        void WwanDevice_ConnectionStatisticsUpdate(object sender, ConnectionStatisticsUpdateEventArgs e)
        {
            // Stores the raw counts and their string forms; the following refresh pushes the new
            // strings into the byte rows.
            _currentConnectionState.BytesIn = e.BytesIn;
            _currentConnectionState.BytesOut = e.BytesOut;
            ByteIn = e.BytesIn.ToString();
            ByteOut = e.BytesOut.ToString();


            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanDevice_ConnectionStatisticsUpdate]: Before update Connection Status is {0}", ConnectionStatus));
            UpdateNetworkStatusList();
            SMTraceUtility.Info(AspMessageCategory.Debug, string.Format("[ConnectiomInformationViewModel.WwanDevice_ConnectionStatisticsUpdate]: After update Connection Status is {0} Command is {1} Text is {2}", ConnectionStatus, _wwanDevice.ActiveStateCommand.ToString(),_wwanDevice.ActiveStateCommand.CommandText));
        }
		#endregion
		#endregion


    }
}
