/*
 * Backs the GPS tab: it reads position, satellite count and status from the GPS device controller,
 * formats them for display, and runs a small state machine for the Update command.
 * _currentGpsState moves from IDLE to ACQUIRING when Update starts a refresh, and to TRACKING when
 * a fix arrives during a pending update. It returns to IDLE on power-off, or when the two-minute
 * connection timer fires, which also disconnects the GPS profile. The Update command, the
 * location-fix handler, the power handler and the timer handler share that state and the timer
 * under _locker, since they can run on different threads. While IsUpdateProcessing is true the
 * coordinate and satellite properties return blanks, and IsUpdateProcessingUI holds the busy flag
 * for at least two seconds.
 */
using System;
using System.Windows;
using System.Windows.Input;

using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelsaTor.Resources;
using PelsaTor.Resources.WPF;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    public class GPSDeviceControlViewModel : DeviceControlViewModelBase
    {
        #region Data members

        private const int GPS_CONNECTION_TIMEOUT = 120000; //2 minutes

        /// <summary>
        /// Set true when power goes off or the connection timer expires, and false when an update
        /// starts or when a fix ends a pending update.
        /// </summary>
        public bool ConnectionTimedOut
        {
            get;
            private set;
        }

        /// <summary>
        /// Position in the update state machine; every read and write of it happens inside
        /// lock(_locker).
        /// </summary>
        private GPS_STATE _currentGpsState = GPS_STATE.IDLE;

        /// <summary>
        /// Conversion factor for altitude in non-metric regions: 100 m becomes
        /// Math.Round(328.08399) = 328 ft.
        /// </summary>
        private const decimal FeetPerMetr = 3.2808399m;
        private const int GPS_PROCESSING_FAKE_TIME = 1000; //1 second
        private const int FIELD_NOT_SUPPORTED = -1; //used for tri-band devices, like Ericsson F5521
        /// <summary>
        /// Placeholder returned by Latitude, Longtitude and Altitude when there is no usable value.
        /// </summary>
        private const string EmptyDegree = "-------";

        private bool _isDisposed;
        /// <summary>
        /// Connection watchdog. AutoReset is turned off in the constructor, so each Start yields
        /// one Elapsed. That event is raised on a thread-pool thread because no SynchronizingObject
        /// is set.
        /// </summary>
        private System.Timers.Timer _connectionTimeoutTimer = new System.Timers.Timer();

        /// <summary>
        /// Rows for the details list, rebuilt in place by UpdateInfoList; the field is assigned
        /// only here, so bindings keep the same collection.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> _moreDatailsInfoCollection = new ObservableCollection<KeyValuePair<string, string>>();

        /// <summary>
        /// Serialises the update state machine and the watchdog across the UI thread, the timer
        /// thread and whatever threads raise the controller events.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// A default-constructed device state whose latitude, longitude, altitude and fix time act
        /// as the "no data yet" markers in the display properties.
        /// </summary>
        private readonly PelsaTor.Presentation.GpsDeviceState _EMPTY_GPS_COORDINATES = new PelsaTor.Presentation.GpsDeviceState();

        /// <summary>
        /// Dispatcher of the thread that built the view model, used to run UI-bound work (command
        /// requery, details list rebuild) from event threads.
        /// </summary>
        private Dispatcher _dispatcher;

        #endregion


        #region Construction

        public GPSDeviceControlViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;

            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            _gpsController = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();

            // A missing GPS controller leaves every GPS event unsubscribed, so the state machine
            // stays in IDLE until Update is used.
            if (_gpsController != null)
            {
                _gpsController.DeviceStateChanged += this._controller_DeviceStateChanged;
                _gpsController.LocationFixed += _conroller_LocationFixed;
                _gpsController.PowerProperties.PowerStateChanged += PowerProperties_PowerStateChanged;
            }

            _programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            ApplicationManager.SettingsController.ProgramSettingsChanged += SettingsController_ProgramSettingsChanged;

            // Interval is in milliseconds: 120000 ms is two minutes, counted from each Start.
            _connectionTimeoutTimer.Interval = GPS_CONNECTION_TIMEOUT;
            _connectionTimeoutTimer.AutoReset = false;
            _connectionTimeoutTimer.Elapsed += _connectionTimeoutTimer_Elapsed;

            // && binds tighter than ||, so each clause checks the controller for null before
            // reading its state; any of the three powered-up states leads to a disconnect of the
            // default profile.
            if (_gpsController != null && _gpsController.DeviceState.State == Presentation.PhysicalState.PoweredUpConnecting
                || _gpsController != null && _gpsController.DeviceState.State == Presentation.PhysicalState.PoweredUpConnected
                || _gpsController != null && _gpsController.DeviceState.State == Presentation.PhysicalState.PoweredUpDisconnecting)
            {//if gps is in powered up stage on startup then
                SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel: Connecting in constructor");
                ApplicationManager.ProfileManager.Disconnect(_gpsController.DefaultProfile.ID);
            }
            // Builds the details rows once from the current state; later rebuilds come from
            // DeviceStateChanged.
            UpdateInfoList();
        }

        /// <summary>
        /// The finalizer runs Dispose, which calls the profile manager from the finalizer thread.
        /// </summary>
        ~GPSDeviceControlViewModel()
        {
            SMTraceUtility.Trace(SMLogEntryType.Event, "~GPSDeviceControlViewModel");
            Dispose();
        }

        #endregion


        #region Dispose

        /// <summary>
        /// The first call disconnects the default GPS profile, detaches the power and timer
        /// handlers and calls base.Dispose; later calls only trace. _isDisposed is set after
        /// base.Dispose returns, so an exception there leaves the object open to another Dispose.
        /// GC.SuppressFinalize keeps the finalizer from running it again.
        /// </summary>
        public override void Dispose()
        {
            SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel:Inside GPS's Dispose");
            if (!_isDisposed)
            {
                SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel:IsDisposed is false");
                // _gpsController may be null, as the constructor tolerates a missing GPS controller.
                if (_gpsController != null && _gpsController.DefaultProfile != null)
                {
                    SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel:About to execute Disconnect");
                    ApplicationManager.ProfileManager.Disconnect(_gpsController.DefaultProfile.ID);
                }
                if (_gpsController != null)
                    _gpsController.PowerProperties.PowerStateChanged -= PowerProperties_PowerStateChanged;
                _connectionTimeoutTimer.Elapsed -= _connectionTimeoutTimer_Elapsed;
                base.Dispose();
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion


        #region UI properties

        private PelsaTor.Presentation.ProgramSettings _programSettings;

        /// <summary>
        /// Two-second hold timer behind IsUpdateProcessingUI; non-null exactly while a hold is
        /// running.
        /// </summary>
        private System.Timers.Timer _updateProcessingUITimer;

        private PelsaTor.Business.Controllers.GpsDeviceController _gpsController;
        private PelsaTor.Business.Controllers.WwanDeviceController _wwanDevice;

        /// <summary>
        /// Static, so shared by all instances: IsShowPopup can return true at most once per
        /// process.
        /// </summary>
        private static bool _isFirstShow = true;

        public ObservableCollection<KeyValuePair<string, string>> MoreDatailsInfoCollection
        {
            get { return _moreDatailsInfoCollection; }
        }

        /// <summary>
        /// Rebuilds the details rows from scratch. Nothing is listed when ComPort is null or empty,
        /// which happens with no controller or device state. Otherwise the status row is added,
        /// followed by the COM port row unless the port text is "-1". For example, a port of "-1"
        /// gives a list with only the status row.
        /// </summary>
        public void UpdateInfoList()
        {
            if (_moreDatailsInfoCollection != null)
            {
                _moreDatailsInfoCollection.Clear();

                if (!string.IsNullOrEmpty(ComPort))
                {
                    _moreDatailsInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("GPS_Connection_Status"), ConnectionStatus));

                    if (!string.IsNullOrEmpty(ComPort) && (ComPort != "-1"))
                        _moreDatailsInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_ComPort"), ComPort ?? String.Empty));

                }
            }        
                
        }

        #endregion


        #region Protected properties

        /// <summary>
        /// Text form of the controller's COM port, or null when there is no controller or device
        /// state.
        /// </summary>
        protected string ComPort
        {
            get
            {
                if (_gpsController != null && _gpsController.DeviceState != null)
                {
                    return _gpsController.DeviceState.ComPort.ToString();
                }

                return null;                
            }
        }

        #endregion


        #region Controller event handlers

        #region Power state

        /// <summary>
        /// On power-off it resets the state machine to IDLE, ends any pending update and stops the
        /// watchdog, all under the lock. For any power state it then raises the location properties
        /// outside the lock so bindings re-read them against the new power state.
        /// </summary>
        private void PowerProperties_PowerStateChanged(object sender, GenericEventArgs<PowerState> e)
        {
            lock (_locker)
            {
                if (e.Message == PowerState.Off)
                {
                    _currentGpsState = GPS_STATE.IDLE;
                    IsUpdateProcessing = false;
                    _connectionTimeoutTimer.Stop();
                    ConnectionTimedOut = true;
                }
            }

            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Satellites));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Latitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Longtitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Altitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.LastUpdated));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.IsLastUpdatedVisible));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.UpdateTitle));

            // The requery has to run on the UI dispatcher for WPF to re-evaluate
            // CanUpdateCommandExecute; off that thread it is marshalled with a blocking Invoke.
            if (_dispatcher.CheckAccess())
            {
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new VoidDelegate(CommandManager.InvalidateRequerySuggested));
            }

        }

        #endregion

        /// <summary>
        /// Re-reads the whole settings object rather than using the event payload, then refreshes
        /// Type, which depends on DownloadSatteliteCacheData.
        /// </summary>
        private void SettingsController_ProgramSettingsChanged(object sender, EntityChangedEventArgs<ProgramSettings> e)
        {
            _programSettings = ApplicationManager.SettingsController.GetProgramSettings();

            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Type));
        }

        /// <summary>
        /// Refreshes everything derived from the controller's device state. IsDataFaded is set to
        /// !IsConnected, and the satellite count is re-raised when power is off, where it reads 0.
        /// Location fields are re-raised only while an update is pending.
        /// </summary>
        private void _controller_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            if (IsConnected)
                IsDataFaded = false;
            else
                IsDataFaded = true;

            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.IsDataFaded));

            if (IsPowerOff)
                OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.Satellites));

            // Invoke blocks this thread until the UI thread has rebuilt the ObservableCollection,
            // since WPF needs a bound collection to change on its own thread.
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateInfoList));

            if (IsUpdateProcessing)
                CommonPropertyChanges();

            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.ConnectionStatus));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsEnabled));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsPowerOn));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsPowerOff));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsConnected));
        }

        /// <summary>
        /// icemobile gps, we receive frequent location updates always, so we need to decide whether current update is from refresh data call, in which
        /// case we process it, else we ignore it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _conroller_LocationFixed(object sender, GenericEventArgs<GpsLocationFix> e)
        {
            lock (_locker)
            {
                // Fixes count only in ACQUIRING or TRACKING with an update pending. The first such
                // fix ends the update, which stamps _lastUpdateTime through IsUpdateProcessing,
                // and restarts the watchdog. Later fixes leave the state at TRACKING and change
                // nothing else.
                switch (_currentGpsState)
                {
                    case GPS_STATE.ACQUIRING:
                    case GPS_STATE.TRACKING:
                        {
                            _currentGpsState = GPS_STATE.TRACKING;
                            if (IsUpdateProcessing)
                            {
                                CommonPropertyChanges();

                                IsUpdateProcessing = false;
                                // Stop, Interval and Start restart the two-minute count from this
                                // fix, so the watchdog fires two minutes after the last fix that
                                // ended an update.
                                _connectionTimeoutTimer.Stop();
                                _connectionTimeoutTimer.Interval = GPS_CONNECTION_TIMEOUT;//after every nth call we need to  reset interval timer
                                _connectionTimeoutTimer.Start();
                                ConnectionTimedOut = false;
                            }
                        }
                        break;

                    case GPS_STATE.IDLE:
                        {
                            //from ping call we don't do anything
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread two minutes after the last Start or Interval reset. From
        /// ACQUIRING or TRACKING it returns to IDLE and disconnects the default profile when there
        /// is one. It also ends any pending update. In IDLE the expiry is ignored.
        /// </summary>
        private void _connectionTimeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel:Gps Connection Timer Expired after 2 mins");
            lock (_locker)
            {
                switch (_currentGpsState)
                {
                    case GPS_STATE.ACQUIRING:
                    case GPS_STATE.TRACKING:
                        {//case needed for session trace with tri band, and connectivity timeout (e.g. device removal without gps disconnect)
                            SMTraceUtility.Trace(SMLogEntryType.Debug, "GpsDeviceControlViewModel:GPS Disconnect");
                            _currentGpsState = GPS_STATE.IDLE;

                            if (_gpsController.DefaultProfile != null)
                                ApplicationManager.ProfileManager.Disconnect(_gpsController.DefaultProfile.ID);

                            _connectionTimeoutTimer.Stop();

                            ConnectionTimedOut = true;
                            // Cleared before CommonPropertyChanges, so the raised properties read
                            // live values rather than the update-time blanks.
                            IsUpdateProcessing = false;
                            this.CommonPropertyChanges();
                        }
                        break;

                    case GPS_STATE.IDLE:
                        {
                            //do nothing
                        }
                        break;
                }
            }
        }
        #endregion


        #region Helper methods

        /// <summary>
        /// Raises every location-related property; each getter decides between blank and real
        /// values from IsPowerOn, IsUpdateProcessing and the controller state at the moment WPF
        /// re-reads it.
        /// </summary>
        private void CommonPropertyChanges()
        {
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.Satellites));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsSatellitesVisible));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.Latitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.Longtitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.Altitude));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.LastUpdated));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsLastUpdatedVisible));
            OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.UpdateTitle));
        }

        /// <summary>
        /// Adds the hemisphere from the sign: -12.5125 formats as 12º 30' 45" plus the localized
        /// south short name, and zero counts as north.
        /// </summary>
        private string FormatLatitude(decimal latitude)
        {
            var str = FormatDegree(latitude);

            if (string.IsNullOrEmpty(str))
                return EmptyDegree;

            if (latitude < 0)
                return str + " " + SR_VM.GetString("GPS_ShortName_South");

            return str + " " + SR_VM.GetString("GPS_ShortName_North");
        }

        /// <summary>
        /// Negative values take the west short name; zero and positive values take the east one.
        /// </summary>
        private string FormatLongtitude(decimal longtitude)
        {
            var str = FormatDegree(longtitude);

            if (string.IsNullOrEmpty(str))
                return EmptyDegree;

            if (longtitude < 0)
                return str + " " + SR_VM.GetString("GPS_ShortName_West");

            return str + " " + SR_VM.GetString("GPS_ShortName_East");
        }

        /// <summary>
        /// Metric regions get metres, others feet via FeetPerMetr. Decimal Math.Round rounds halves
        /// to even, so 2.5 m shows as "2 m".
        /// </summary>
        private static string ConvertAltitude(decimal altitude)
        {
            if (System.Globalization.RegionInfo.CurrentRegion.IsMetric)
            {
                return string.Format("{0:F0} m", Math.Round(altitude));
            }
            else
            {
                return string.Format("{0:F0} ft", Math.Round(altitude * FeetPerMetr));
            }
        }

        /// <summary>
        /// Converts decimal degrees to degrees, minutes and seconds, ignoring the sign. Minutes are
        /// truncated and seconds rounded. Example: 12.5125 gives d = 12, f = 0.5125 * 60 = 30.75, s
        /// = 0.75 * 60 = 45, so the text is 12º 30' 45".
        /// </summary>
        private string FormatDegree(decimal degree)
        {
            degree = Math.Abs(degree);
            decimal d = Math.Truncate(degree);
            decimal f = (degree - d) * 60;
            decimal s = ((f - Math.Truncate(f)) * 60);

            f = Math.Truncate(f);
            s = Math.Round(s);
            return String.Format(@"{0:##0}º {1:#0}' {2:#0}""", d, f, s);
        }

        #endregion



        #region TechnologyType members

        public override TechnologyType TechnologyType
        {
            get
            {
                return TechnologyType.GPS;
            }
        }

        public override string ShortName
        {
            get
            {
                return SR_VM.GetString("TechnologyTypeText_GPS");
            }
        }

        #endregion



        #region -----------------------------------------GPS Tab Content-------------------------------------------------
        #region The Type Label Field

        /// <summary>
        /// Standalone text unless satellite cache download is enabled and both controllers exist.
        /// In that case IsGOBI picks "XTRA" and IsEricsson picks "LTO". If both flags are true, the
        /// later IsEricsson check wins.
        /// </summary>
        public string Type
        {
            get
            {
                var result = SR_VM.GetString("GPS_Standalone");
                if (_programSettings.DownloadSatteliteCacheData)
                {
                    result = SR_VM.GetString("GPS_Standalone");
                    if (_gpsController != null && _wwanDevice != null)
                    {
                        if (_wwanDevice.IsGOBI)
                        {
                            result = "XTRA";
                        }

                        if (_wwanDevice.IsEricsson)
                        {
                            result = "LTO";
                        }
                    }

                }
                return result;
            }
        }

        #endregion

        #region -----------------------------------------Receiver Radio Button-------------------------------------------
        /// <summary>
        /// Needs a controller that reports Present and a state other than DisabledHw;
        /// CanUpdateCommandExecute leans on this to reach the controller safely.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _gpsController != null && _gpsController.Present && _gpsController.DeviceState.State != PhysicalState.DisabledHw;
            }
        }

        public bool IsPowerOn
        {
            get
            {
                return _gpsController != null && _gpsController.PowerProperties.IsPowerOn;
            }
        }

        public bool IsPowerOff
        {
            get
            {
                return !IsPowerOn;
            }
        }

        #endregion

        #region -----------------------------------------Connection Status-----------------------------------------------
        /// <summary>
        /// Returns the first transitional state that applies, in this order: radio enabling, radio
        /// disabling, powering on, powering off. Only after those does it use the stored device
        /// state. NotPresent text is used when there is no controller.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {

                if (_gpsController != null)
                {
                    if (_gpsController.RadioProperties.IsEnabling)
                    {
                        return TechnologyTypeText.GetStateDescription(PhysicalState.EnablingSw);
                    }

                    if (_gpsController.RadioProperties.IsDisabling)
                    {
                        return TechnologyTypeText.GetStateDescription(PhysicalState.DisablingSw);
                    }

                    if (_gpsController.PowerProperties.IsPoweringOn)
                    {
                        return TechnologyTypeText.GetStateDescription(PhysicalState.PoweringOnGps);
                    }

                    if (_gpsController.PowerProperties.IsPoweringOff)
                    {
                        return TechnologyTypeText.GetStateDescription(PhysicalState.PoweringOffGps);
                    }

                    // CR:219270 - show No GPS when WWAN not powered
                    if (_gpsController.DeviceState.State == PhysicalState.DetectedHw && _wwanDevice != null && _wwanDevice.DeviceState.State == PhysicalState.PoweredDownWwan)
                    {
                        return TechnologyTypeText.GetStateDescription(PhysicalState.PoweredDownWwan);
                    }

                    return TechnologyTypeText.GetStateDescription(_gpsController.DeviceState.State);
                }

                return TechnologyTypeText.GetStateDescription(PhysicalState.NotPresent);
            }
        }
        #endregion

        #region -----------------------------------------Satellites Receiving Label--------------------------------------

        /// <summary>
        /// gets true for services connected and operating
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Connecting counts as connected, so data is not faded while a connection is being
                // set up.
                return _gpsController.DeviceState.State == PhysicalState.PoweredUpConnected
                    || _gpsController.DeviceState.State == PhysicalState.PoweredUpConnecting;
            }
        }

        #endregion

        #region -----------------------------------------Satellites Receiving Number-------------------------------------

        //returns 0 if gps device is off
        public int Satellites
        {
            get
            {
                // The WWAN device is tested before the GPS null check.
                if (_wwanDevice != null && _wwanDevice.IsEricsson)
                {
                    // -1 marks the field unsupported; IsSatellitesVisible hides the count then,
                    // even when no GPS controller is present.
                    return FIELD_NOT_SUPPORTED;
                }

                //gps tab while update button pressed
                if (_gpsController == null || IsPowerOn == false || IsUpdateProcessing)
                {
                    return 0;
                }

                return _gpsController.DeviceState.Satellites;
            }
        }

        public bool IsSatellitesVisible
        {
            get { return Satellites != FIELD_NOT_SUPPORTED; }
        }
        #endregion


        #region Data faded logic

        /// <summary>
        /// Written only by DeviceStateChanged; stays false until the first device state event
        /// arrives.
        /// </summary>
        public bool IsDataFaded
        {
            get;
            private set;
        }

        #endregion


        #region -----------------------------------------Latitude--------------------------------------------------------

        public string Latitude
        {
            get
            {//if gps device is on and we receive some data then...(we don't receive data while on update call)
                // IsPowerOn is tested first, so _gpsController is known non-null before its state
                // is read; a latitude equal to the empty marker shows dashes.
                if (IsPowerOn && IsUpdateProcessing == false && _gpsController.DeviceState.Latitude != _EMPTY_GPS_COORDINATES.Latitude)
                {
                    return FormatLatitude(_gpsController.DeviceState.Latitude);
                }

                return EmptyDegree;
            }
        }

        #endregion

        #region -----------------------------------------Longtitude------------------------------------------------------

        public string Longtitude
        {
            get
            {
                if (IsPowerOn && IsUpdateProcessing == false && _gpsController.DeviceState.Longtitude != _EMPTY_GPS_COORDINATES.Longtitude)
                {
                    return FormatLongtitude(_gpsController.DeviceState.Longtitude);
                }

                return EmptyDegree;
            }
        }
        #endregion

        #region -----------------------------------------Altitude--------------------------------------------------------

        public string Altitude
        {
            get
            {
                // Altitude shares the degree dashes as its placeholder.
                if (IsPowerOn && IsUpdateProcessing == false && _gpsController.DeviceState.Altitude != _EMPTY_GPS_COORDINATES.Altitude)
                {
                    return ConvertAltitude(_gpsController.DeviceState.Altitude);
                }

                return EmptyDegree;
            }
        }
        #endregion

        /// <summary>
        /// gets or sets if the popup window needs to be shown (from UI level).
        /// if set to true - device doesn't need to show the popup
        /// </summary>
        public bool IsNeverShowPopup
        {
            get
            {
                return !_programSettings.ShowGpsInformationTipOnGpsTab;
            }
            set
            {
                // Only a true value acts, and only while the tip is still on: it clears the
                // setting and saves it. Setting false does not turn the tip back on.
                if (value == true && _programSettings.ShowGpsInformationTipOnGpsTab == true)
                {
                    _programSettings.ShowGpsInformationTipOnGpsTab = false;
                    ApplicationManager.SettingsController.SetProgramSettings(_programSettings);
                }
            }
        }

        /// <summary>
        /// gets if the popup window needs to be shown
        /// </summary>
        public bool IsShowPopup
        {
            get
            {
                // Reading this getter has a side effect: the first true result clears the static
                // flag, so any later read in the process returns false, even on a new instance.
                var result = _isFirstShow && _programSettings.ShowGpsInformationTipOnGpsTab;
                if (result) _isFirstShow = false;
                return result;
            }
        }

        public string UpdateTitle
        {
            get
            {
                // Checks run in order: pending update, then power off or no fix time, then the
                // last-updated caption.
                if (IsUpdateProcessing)
                {
                    return SR_VM.GetString("GPS_Updating_Location");
                }

                if ((!IsPowerOn) || (_gpsController.DeviceState.LastFixTime == _EMPTY_GPS_COORDINATES.LastFixTime))
                {
                    return SR_VM.GetString("GPS_Location_Not_Available");
                }

                return SR_VM.GetString("GPS_Last_Updated");
            }
        }

        #region -----------------------------------------Last Updated----------------------------------------------------
        public string LastUpdated
        {
            get
            {
                // No text while powered off, during an update, or before any fix time exists.
                if (!IsPowerOn || IsUpdateProcessing || _gpsController.DeviceState.LastFixTime == _EMPTY_GPS_COORDINATES.LastFixTime)
                {
                    return string.Empty;
                }

                // Without IsEricsson, LastFixTime is a count of seconds from the fixed epoch
                // below. The (int) cast drops fractions and throws OverflowException beyond int
                // range. The Unspecified-kind DateTime is treated as UTC by ToLocalTime. Example:
                // 90061 is 1 day, 1 h, 1 min, 1 s after the epoch, before the local-time shift.
                if (_wwanDevice == null || !_wwanDevice.IsEricsson)
                {
                    if (_gpsController.DeviceState.LastFixTime == FIELD_NOT_SUPPORTED)
                    {
                        return string.Empty;
                    }
                    decimal u_mtc = _gpsController.DeviceState.LastFixTime;

                    var ts = new TimeSpan(0, 0, 0, (int)u_mtc);
                    var dt1 = new DateTime(1980, 01, 06);
                    DateTime date = (dt1 + ts).ToLocalTime(); ;

                    // The date part is included only when the fix falls on a different local day
                    // than today.
                    if (date.Date != DateTime.Now.Date)
                    {
                        return date.ToShortDateString() + " " + date.ToShortTimeString();
                    }
                    else
                    {
                        return date.ToShortTimeString();
                    }
                }
                else if (_lastUpdateTime != DateTime.MinValue)//Scenario: When ericsson  device is in Power Off/Off state initially by default time value should be blank
                {
                    // The device's fix time is not used on this path; the local time of the last
                    // finished update is shown instead.
                    return _lastUpdateTime.ToShortTimeString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Local time when IsUpdateProcessing last went false; MinValue means no update has
        /// finished yet.
        /// </summary>
        DateTime _lastUpdateTime = DateTime.MinValue;

        public bool IsLastUpdatedVisible
        {
            get { return _gpsController != null && _gpsController.DeviceState != null; }
        }
        #endregion

        #region -----------------------------------------IsUpdateProcessing----------------------------------------------
        /// <summary>
        /// The setter acts only on a change, and mirrors the value into IsUpdateProcessingUI. On
        /// false it stamps _lastUpdateTime and raises LastUpdated by name before raising
        /// IsUpdateProcessing. Setting true then false therefore refreshes the timestamp without a
        /// new fix.
        /// </summary>
        public bool IsUpdateProcessing
        {
            get { return _isUpdateProcessing; }

            protected set
            {
                if (_isUpdateProcessing != value)
                {
                    _isUpdateProcessing = value;
                    IsUpdateProcessingUI = value;

                    if (!value)
                    {
                        _lastUpdateTime = DateTime.Now;
                        OnPropertyChanged("LastUpdated");
                    }
                    OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsUpdateProcessing));
                }
            }
        }

        private bool _isUpdateProcessing;
        #endregion
        #endregion -------------------------------------GPS Tab Content End-------------------------------------------------




        #region -----------------------------------------------Update----------------------------------------------------

        /// <summary>
        /// Busy flag with a two-second minimum. A true value set while no hold runs is applied at
        /// once and starts a 2000 ms timer. Any value set during the hold is only cached, and the
        /// last one wins. Example: true at 0 s and false at 0.3 s keep the UI busy until 2 s, when
        /// the timer applies false.
        /// </summary>
        public bool IsUpdateProcessingUI
        {
            get { return _isUpdateProcessingUI; }

            protected set
            {
                if (_updateProcessingUITimer == null)
                {
                    if (value == true)
                    {
                        _updateProcessingUITimer = new System.Timers.Timer(2000);
                        _updateProcessingUITimer.Elapsed += _updateProcessingUITimer_Elapsed;
                        _updateProcessingUITimer.Start();
                    }

                    _isUpdateProcessingUI = value;
                    OnPropertyChanged(this.PropertyNameNotifier.PropertyName(p => p.IsUpdateProcessingUI));
                }
                else
                {
                    _isUpdateProcessingUICache = value;
                }
            }
        }

        private void _updateProcessingUITimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; nulling the field ends the hold, so re-entering the
            // setter applies the cached value instead of caching it again.
            _updateProcessingUITimer.Elapsed -= _updateProcessingUITimer_Elapsed;
            _updateProcessingUITimer = null;

            // The cache is cleared once applied, so only a value set during this hold is applied.
            // Applying true here starts another 2-second hold.
            if (_isUpdateProcessingUICache != null)
            {
                var cached = (bool)_isUpdateProcessingUICache;
                _isUpdateProcessingUICache = null;
                IsUpdateProcessingUI = cached;
            }
        }

        private bool _isUpdateProcessingUI;
        /// <summary>
        /// Null when nothing was set during the current hold.
        /// </summary>
        private bool? _isUpdateProcessingUICache;

        /// <summary>
        /// Created on first read and reused, so every binding shares one RelayCommand.
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                if (_updateCommand == null)
                {
                    _updateCommand = new RelayCommand(UpdateCommandExecute, CanUpdateCommandExecute);
                }

                return _updateCommand;
            }
        }

        private bool CanUpdateCommandExecute(object obj)
        {
            // IsEnabled short-circuits a missing controller before the state and profile are read;
            // a null default profile also disables Update.
            return IsEnabled && IsPowerOn && _gpsController.DeviceState.State != PhysicalState.NotPresent && _gpsController.DefaultProfile != null;
        }

        private void UpdateCommandExecute(object obj)
        {


            lock (_locker)
            {

                // IDLE starts a device refresh, ACQUIRING only restarts the watchdog count, and
                // TRACKING refreshes the display and timestamp without asking the device.
                switch (_currentGpsState)
                {
                    case GPS_STATE.IDLE:
                        {
                            _currentGpsState = GPS_STATE.ACQUIRING;
                            // Set before raising the properties, so their getters return blanks
                            // while the device acquires a fix; the watchdog starts only after
                            // StartRefreshData is issued.
                            IsUpdateProcessing = true;
                            this.CommonPropertyChanges();
                            _gpsController.StartRefreshData();
                            _connectionTimeoutTimer.Start();
                            ConnectionTimedOut = false;
                        }
                        break;

                    case GPS_STATE.ACQUIRING:
                        {
                            _currentGpsState = GPS_STATE.ACQUIRING;
                            // Setting Interval on an enabled System.Timers.Timer restarts its
                            // count, so repeated presses push the timeout to two minutes after the
                            // latest press.
                            _connectionTimeoutTimer.Interval = GPS_CONNECTION_TIMEOUT;
                        }
                        break;

                    case GPS_STATE.TRACKING:
                        {
                            _currentGpsState = GPS_STATE.TRACKING;

                            // True then false raises IsUpdateProcessing twice and stamps
                            // _lastUpdateTime with the current time.
                            IsUpdateProcessing = true;
                            IsUpdateProcessing = false;
                            this.CommonPropertyChanges();
                            _connectionTimeoutTimer.Interval = GPS_CONNECTION_TIMEOUT;//after the nth call the interval value on the connection timer has to reset so that we get the timeout after 2 mins
                        }
                        break;
                }
            }
        }

        RelayCommand _updateCommand;

        #endregion
    }
}
