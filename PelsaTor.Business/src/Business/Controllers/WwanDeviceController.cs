/*
 * Controls a mobile broadband device on top of the DeviceController base. Device state changes,
 * physical state changes and service notifications arrive through base-class overrides and event
 * handlers. They are coerced into WwanDeviceState, carrier and roaming data is kept current, and
 * many events are raised to the GUI. Both sets of handlers feed UpdateDefaultCommand, which picks
 * the single command the GUI runs next. Public methods wrap operation classes for SIM PIN/PUK
 * work, network scans and carrier firmware images, and cache their results in shared fields such
 * as _simStatus and the PIN/PUK retry counts. OnInitialize must run after construction and sets
 * IsInitialized only as its last step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Controls the mobile broadband (WWAN) device.
    /// </summary>
    public class WwanDeviceController : DeviceController, IRadioProperties, INetworkProperties, IDeviceProperties, IPowerProperties
    {
        /// <summary>
        /// Timeout passed to both firmware image queries, GetCarrierImageInfoList and
        /// RefreshCurrentCarrierImageInfo. The list query can make up to five requests, each with
        /// this timeout.
        /// </summary>
        static readonly int DOUBLE_REQUEST_TIMEOUT = 30000;

        /// <summary>
        /// Assigned to NetworkProperties.ConnectionStatisticsUpdatePeriod in the constructor.
        /// </summary>
        private const int STATISTICS_UPDATE_PERIOD = 0;
        /// <summary>
        /// Used by TrackActivation as the carrier key when the device is not IsGOBI, because only
        /// those devices have a CurrentCarrierImageInfo to name the carrier.
        /// </summary>
        public const string NON_GOBI_CARRIER_KEY = "_";
        /// <summary>
        /// The hardware ID strings are matched as substrings of PID. This pair feeds IsGOBI1, so a
        /// PID containing either string, with any text around it, counts.
        /// </summary>
        public const string GOBI_QDLOADER = "VID_03F0&PID_201D";
        public const string GOBI_ADAPTER = "VID_03F0&PID_1F1D";
        /// <summary>
        /// Substring matches against PID for IsGOBI2. Together with the IsGOBI1 pair, they decide
        /// IsGOBI, which gates all firmware image work in this class.
        /// </summary>
        public const string GOBI2_QDLOADER = "VID_03F0&PID_241D";
        public const string GOBI2_ADAPTER = "VID_03F0&PID_251D";
        /// <summary>
        /// Substring matches against PID for IsEricsson.
        /// </summary>
        public const string ERICSSON_HELMSLEY1 = "VID_03F0&PID_261D";
        public const string ERICSSON_HELMSLEY2 = "VID_03F0&PID_271D";

        #region Implementation

        /// <summary>
        /// Switches off BroadbandSupport by reading the whole ProgramSettings, changing one flag
        /// and writing it back. It is the first half of Reinitialize.
        /// </summary>
        private void UninitializeDevice()
        {
            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            programSettings.BroadbandSupport = false;
            ApplicationManager.SettingsController.SetProgramSettings(programSettings);
        }

        /// <summary>
        /// Counterpart of UninitializeDevice: the same read-modify-write, but sets BroadbandSupport
        /// back to true.
        /// </summary>
        private void InitializeDevice()
        {
            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            programSettings.BroadbandSupport = true;
            ApplicationManager.SettingsController.SetProgramSettings(programSettings);
        }

        /// <summary>
        /// Runs the base state handling, but first clears _isRefreshingProfiles when the device
        /// becomes uninitialized or released. With the flag cleared, GetCarrierImageInfoList
        /// refuses to query in the INITIALIZING state until a new profile creation sets it again.
        /// </summary>
        protected override void OnDeviceStateChanged(BaseDeviceState newState, BaseDeviceState previousState)
        {
            switch (newState.State)
            {
                case PhysicalState.WWAN_STATE_UNINITIALIZED:
                case PhysicalState.WWAN_STATE_DEVICE_RELEASED:
                    _isRefreshingProfiles = false;
                    break;
            }

            // NoService is raised only after the base handling has processed the new state.
            base.OnDeviceStateChanged(newState, previousState);

            if (newState.State == PhysicalState.WWAN_STATE_NO_SERVICE)
            {
                if (_noService != null)
                    _noService(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the helper objects before anything can use them. The three property helpers and
        /// the SMS controller all receive this controller. SubscribeForNotifications and Close
        /// later depend on these fields being non-null.
        /// </summary>
        internal WwanDeviceController()
            : base(TechnologyType.WWAN)
        {
            _isRefreshingProfiles = false;
            // Starting guesses for the retry counters. GetPinPukRetries and the
            // CONNMGR_EVENT_SIM_STATUS branch of ProcessWwanEvent replace them with values
            // reported by the SIM.
            _pinRetries = 3;
            _pukRetries = 10;
            // Empty strings, not null, so readers of the credential properties get a non-null
            // value before anything sets them.
            _useridforauthentication = "";
            _userpasswordforauthentication = "";
            // Starts unsignalled. The only code here that sets it is _smsController_Initialized.
            _smsWaitEvent = new AutoResetEvent(false);
            CurrentFirmwareSwitchingOperation = null;
            _simStatus = new BroadbandSIMStatus();
            _smsController = new SmsController(this);

            // Assigning correct type of device state.
            if (_deviceState == null)
            {
                // The base may already have built a state object. One is created only if none
                // exists, so the DeviceState cast to WwanDeviceState has a real object to work on.
                _deviceState = new WwanDeviceState();
            }

            _networkProperties = new NetworkProperties(this);
            // Must be assigned after the NetworkProperties object exists, since it is a property
            // of that helper.
            _networkProperties.ConnectionStatisticsUpdatePeriod = STATISTICS_UPDATE_PERIOD;

            _radioProperties = new RadioProperties(this);
            _powerProperties = new PowerProperties(this);
        }

        /// <summary>
        /// Releases this controller's own helpers and stops SMS handling before base.Close runs.
        /// The helpers therefore stop working while the base is still intact.
        /// </summary>
        protected override void Close()
        {
            _networkProperties.Dispose();
            _radioProperties.Dispose();
            _powerProperties.Dispose();
            _smsController.Stop();

            base.Close();
        }

        protected override void OnInitialize()
        {
            // The base initialization runs first, so DeviceInfo is available for the PID capture
            // below.
            base.OnInitialize();
            // PID is captured only once, while _pid is still empty.
            // WwanDeviceController_DeviceInfoChanged uses the same rule, so the first non-empty
            // PID seen sticks.
            if (String.IsNullOrEmpty(_pid) && DeviceInfo != null && !String.IsNullOrEmpty(DeviceInfo.PID))
                _pid = DeviceInfo.PID;

            SMTraceUtility.Info(TraceLevel.Info, "[WwanDeviceController] : Starting custom initialization.");

            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            // Writes settings only when support is currently off, so an already enabled setting
            // causes no write. A null settings object skips the step.
            if (programSettings != null && !programSettings.BroadbandSupport)
            {
                programSettings.BroadbandSupport = true;
                ApplicationManager.SettingsController.SetProgramSettings(programSettings);
            }
            // If the profile controller is not ready yet, TechnologyProfileController_Initialized
            // performs the same default-profile lookup later.
            if (TechnologyProfileController.Instance.IsInitialized)
            {
                // Picks the first profile flagged PreConfigured. The cast gives null if that
                // profile is not a WwanTechnologyProfile.
                TechnologyProfile preconfiguredProfile = TechnologyProfileController.Instance.GetProfileList(TechnologyType.WWAN).FirstOrDefault(profile => profile.PreConfigured);
                if (preconfiguredProfile != null) 
                    DefaultProfile = preconfiguredProfile as WwanTechnologyProfile;
            }

            // SMS handling starts before the SIM queries below. Its Initialized event signals
            // _smsWaitEvent.
            _smsController.Start();

            // Firmware carrier work applies only to devices IsGOBI recognises. The current image
            // is read first, then the auto-switch listener starts.
            if (IsGOBI)
            {
                RefreshCurrentCarrierImageInfo();
                _firmwareAutoSwitchOperation = new FirmwareAutoSwitchOperation(this, true, null);
                _firmwareAutoSwitchOperation.StartListen();
            }
            // Both queries ask the SIM card directly, with no progress window and no callback.
            // Their results reach the caches later through the operation callbacks and
            // notifications.
            GetPinPukRetries(true, null, false, null);
            GetSimStatus(true, null, false, null);
            // initial update GobiDeviceImageList flag
            UpdateGobiDeviceImageListFlag();

            SMTraceUtility.Info(TraceLevel.Info, "CALLING UpdateDefaultCommand FROM OnInitialize (736)");
            // The command is chosen after the SIM status request and the image flag update, and
            // IsInitialized is set only after all of it.
            UpdateDefaultCommand();
            IsInitialized = true;
        }

        /// <summary>
        /// Must detach exactly the handlers that SubscribeForEvents attaches. Any handler left
        /// behind would keep receiving events from the profile, settings and SMS controllers.
        /// </summary>
        protected override void UnscribeFromEvents()
        {
            base.UnscribeFromEvents();
            DeviceStateChanged -= WwanDeviceController_DeviceStateChanged;
            DeviceInfoChanged -= WwanDeviceController_DeviceInfoChanged;
            PhysicalStateChanged -= WwanDeviceController_PhysicalStateChanged;
            NetworkProperties.ConnectionStateChanged -= NetworkProperties_ConnectionStateChanged;
            Initialized -= WwanDeviceController_Initialized;
            ApplicationManager.ProfileManager.WwanProfileCreatedBySMManager -= TechnologyProfileController_WwanProfileCreatedBySMManager;
            TechnologyProfileController.Instance.Initialized -= TechnologyProfileController_Initialized;
            ApplicationManager.SettingsController.BroadbandSettingsChanged -= SettingsController_BroadbandSettingsChanged;
            _smsController.Initialized -= _smsController_Initialized;
        }

        /// <summary>
        /// Attaches handlers for this controller's own state events and for the external profile,
        /// settings and SMS controllers. The base subscriptions are made first.
        /// </summary>
        protected override void SubscribeForEvents()
        {
            base.SubscribeForEvents();
            DeviceInfoChanged += WwanDeviceController_DeviceInfoChanged;
            PhysicalStateChanged += WwanDeviceController_PhysicalStateChanged;
            DeviceStateChanged += WwanDeviceController_DeviceStateChanged;
            NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;
            Initialized += WwanDeviceController_Initialized;
            ApplicationManager.ProfileManager.WwanProfileCreatedBySMManager += TechnologyProfileController_WwanProfileCreatedBySMManager;
            TechnologyProfileController.Instance.Initialized += TechnologyProfileController_Initialized;
            ApplicationManager.SettingsController.BroadbandSettingsChanged += SettingsController_BroadbandSettingsChanged;
            _smsController.Initialized += _smsController_Initialized;
        }

        /// <summary>
        /// When the broadband settings change, the provider is resolved again from the newly
        /// selected profile ID and ProviderUpdated is raised. e.NewEntity must be non-null here.
        /// </summary>
        private void SettingsController_BroadbandSettingsChanged(object sender, EntityChangedEventArgs<BroadbandSettings> e)
        {
            BroadbandBranding.UpdateProvider(e.NewEntity.SelectedProfileID);
            if (_providerUpdated != null)
            {
                _providerUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Releases one waiter on _smsWaitEvent. Being an AutoResetEvent, it resets itself after
        /// that waiter passes.
        /// </summary>
        private void _smsController_Initialized(object sender, EventArgs e)
        {
            _smsWaitEvent.Set();
        }

        private void WwanDeviceController_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Repeats the default-profile lookup from OnInitialize for the case where the profile
        /// controller finishes initializing after this device. With no preconfigured profile,
        /// DefaultProfile is left unchanged.
        /// </summary>
        private void TechnologyProfileController_Initialized(object sender, EventArgs e)
        {
            TechnologyProfile preconfiguredProfile = TechnologyProfileController.Instance.GetProfileList(TechnologyType.WWAN).FirstOrDefault(profile => profile.PreConfigured);
            if (preconfiguredProfile != null)
                DefaultProfile = preconfiguredProfile as WwanTechnologyProfile;
        }

        #endregion

        // Device property service controllers.
        #region Device Properties Wrappers

        public virtual NetworkProperties NetworkProperties
        {
            get
            {
                // Created in the constructor and disposed in Close; callers get the same instance
                // throughout.
                return _networkProperties;
            }
        }

        public virtual Type NetworkStatisticsType
        {
            get
            {
                // Returns the type object only; no statistics are read here.
                return typeof(WwanCState);
            }
        }

        public override bool Present
        {
            get
            {
                // Presence comes from the network properties helper, not from the device state.
                // Many checks below start with Present and so follow that helper.
                return _networkProperties.Present;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Enabled also comes from the network properties helper.
                // ProcessServiceNotification uses it to suppress activation reminders.
                return _networkProperties.Enabled;
            }
        }

        public virtual RadioProperties RadioProperties
        {
            get
            {
                // Its RadioOn flag feeds CanConnect and IsReadyForTextMessaging.
                return _radioProperties;
            }
        }

        public PowerProperties PowerProperties
        {
            get
            {
                // Backs IsPowerOn, which IsRoaming and CanRunVzUsageTool consult.
                return _powerProperties;
            }
        }

        #endregion

        //--------------------------properties--------------------------------------------

        public int PinRetries
        {
            get
            {
                return _pinRetries;
            }

            // Every change is traced. PukRetries has no such trace.
            set
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("[PinRetries]: Set to {0}", value));
                _pinRetries = value;
            }
        }
        public int PukRetries
        {
            get
            {
                return _pukRetries;
            }

            set
            {
                // Set directly by callers. ProcessWwanEvent also writes the backing field when a
                // SIM status event arrives.
                _pukRetries = value;
            }
        }
        public string UserpasswordforAuthentication
        {
            get
            {
                return _userpasswordforauthentication;
            }

            // A plain stored value with no validation. It starts as an empty string.
            set
            {
                _userpasswordforauthentication = value;
            }
        }
        public string UseridforAuthentication
        {
            get
            {
                return _useridforauthentication;
            }

            set
            {
                _useridforauthentication = value;
            }
        }

        public bool IsDisabled
        {
            // True only for the single DISABLED state; other states that stop use, such as
            // POWER_OFF, do not count.
            get { return DeviceState.State == PhysicalState.WWAN_STATE_DISABLED; }
        }

        public bool IsPowerOn
        {
            // Reads the power helper directly; IsRoaming combines this with the roaming flag.
            get { return PowerProperties.IsPowerOn; }
        }

        public bool IsSmsSupported
        {
            get
            {
                // The Provider null check comes first so the flag read cannot run on null.
                // DeviceInfo needs no check because its getter never returns null. CDMA devices
                // are always excluded, whatever the provider says.
                return Provider != null && Provider.IsSMSSupported && DeviceInfo.Technology != TechnologyMask.CDMA && SMS.IsSmsWorking;
            }
        }

        public ISmsController SMS
        {
            get
            {
                // Callers see only the ISmsController interface of the concrete controller.
                return _smsController;
            }
        }

        // casting the state to given type
        public virtual WwanDeviceState DeviceState
        {
            get
            {
                // When the base state is not a WwanDeviceState, a new empty state is returned.
                // Callers never get null, but changes made to that temporary object are not kept
                // anywhere.
                WwanDeviceState state = base.DeviceState as WwanDeviceState;
                if (state == null)
                {
                    state = new WwanDeviceState();
                }
                return state;
            }

        }

        public virtual WwanDeviceInfo DeviceInfo
        {
            get
            {
                // Same fallback as DeviceState: a fresh empty WwanDeviceInfo instead of null, so
                // checks like DeviceInfo.PID or DeviceInfo.Technology are always safe to make.
                WwanDeviceInfo info = base.DeviceInfo as WwanDeviceInfo;
                if (info == null)
                {
                    info = new WwanDeviceInfo();
                }
                return info;
            }

        }
        /// <summary>
        /// Current mobile broadband provider.
        /// </summary>
        public BroadbandProvider Provider
        {
            get
            {
                // Whatever BroadbandBranding currently holds. That may be null, which is why
                // IsSmsSupported and CanConnect test it first.
                return BroadbandBranding.Provider;
            }
        }

        // Helper to avoid attempted connects while device is returning from lower sleep
        public bool IsReleased { get; private set; }

        /// <summary>
        /// Gets current provider XML.
        /// </summary>
        public string CurrentProviderXML
        {
            get
            {
                // The raw provider XML from the device state. UpdateProvider compares this value
                // between states to notice provider changes.
                return DeviceState.ProviderXML;
            }
        }

        public virtual bool IsReadyForTextMessaging
        {
            get
            {
                // By operator precedence, DEVICE_HOT alone is enough even with the radio off. For
                // example, radio off plus DEVICE_HOT gives true, while radio off plus
                // BASE_REGISTERED gives false.
                return (RadioProperties.RadioOn
                        && ((DeviceState.State == PhysicalState.WWAN_STATE_BASE_REGISTERED)
                            || (DeviceState.State == PhysicalState.WWAN_STATE_BASE_CONNECTED))
                        || (DeviceState.State == PhysicalState.WWAN_STATE_DEVICE_HOT));
            }
        }

        public virtual bool CanShowProfile
        {
            get
            {
                // Lists the states in which no profile can be shown. Every state not listed, such
                // as SEARCHING, NO_SERVICE or connected states, returns true.
                switch (DeviceState.State)
                {
                    case PhysicalState.WWAN_STATE_UNINITIALIZED:
                    case PhysicalState.WWAN_STATE_DEVICE_NOT_PRESENT:
                    case PhysicalState.WWAN_STATE_INITIALIZING:
                    case PhysicalState.WWAN_STATE_DISABLED:
                    case PhysicalState.WWAN_STATE_LOCKED:
                    case PhysicalState.WWAN_STATE_BLOCKED:
                    case PhysicalState.WWAN_STATE_POWER_OFF:
                    case PhysicalState.WWAN_STATE_DEVICE_ERROR:
                    case PhysicalState.WWAN_STATE_DRIVER_ERROR:
                    case PhysicalState.WWAN_STATE_SIMNOTFOUND:
                    case PhysicalState.WWAN_STATE_SIM_ERROR:
                    case PhysicalState.WWAN_STATE_RADIO_OFF:
                    case PhysicalState.WWAN_STATE_DEVICE_RELEASED:
                    case PhysicalState.WWAN_STATE_FIRMWARE_NOT_PRESENT:
                    case PhysicalState.WWAN_STATE_FIRMWARE_SWITCHING:
                    case PhysicalState.WWAN_STATE_UNCONFIGURED:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public virtual int SignalLevel
        {
            get
            {
                // Kept current by the CONNMGR_EVENT_RSSI branch of ProcessWwanEvent, which writes
                // this field only when the value changes.
                return DeviceState.SignalLevel;
            }
        }

        /// <summary>
        /// Gets whether service provides emergency services when phone is locked.
        /// </summary>
        public virtual bool IsEns
        {
            get
            {
                // Returns false whenever Present is false, even if the cached state still carries
                // the ENS flag.
                return Present && DeviceState.ENS;
            }
        }

        /// <summary>
        /// Gets if the sim is locked.
        /// </summary>
        public virtual bool IsSimLocked
        {
            get
            {
                // While LOCKED, UpdateDefaultCommand offers the unlock command, unless the device
                // is connected or can activate.
                return Present && DeviceState.State == PhysicalState.WWAN_STATE_LOCKED;
            }
        }

        /// <summary>
        /// Gets if the sim is blocked.
        /// </summary>
        public virtual bool IsSimBlocked
        {
            get
            {
                // The BLOCKED state needs the PUK path, UnblockSim. UpdateDefaultCommand checks it
                // only after IsSimLocked.
                return Present && DeviceState.State == PhysicalState.WWAN_STATE_BLOCKED;
            }
        }

        /// <summary>
        /// Gets if the sim is present.
        /// </summary>
        public virtual bool IsSimPresent
        {
            get
            {
                // A SIM error counts as no SIM, just like SIMNOTFOUND, so both states make
                // IsActivated false and can lead to the select-carrier command.
                return Present && DeviceState.State != PhysicalState.WWAN_STATE_SIMNOTFOUND && DeviceState.State != PhysicalState.WWAN_STATE_SIM_ERROR;
            }
        }

        /// <summary>
        /// Gets SIM status. Valid only for GSM devices.
        /// </summary>
        public BroadbandSIMStatus SimStatus
        {
            get
            {
                // The two checks only write warnings to the trace. The cached value is returned in
                // every case, even for non-GSM devices or with no SIM.
                if (!SupportTechnology(TechnologyMask.GSM))
                {
                    SMTraceUtility.Info(TraceLevel.Warning, "WwanDevicewController.SimStatus: Expecting GSM device");
                }
                if(!IsSimPresent)
                {
                    SMTraceUtility.Info(TraceLevel.Warning, "WwanDevicewController.SimStatus: SIM is absent");
                }
                // The cache is replaced by the GetSimStatus callback, by SIMStatusNotification and
                // by ToggleIsPinEnabledAsync.
                return _simStatus;
            }
        }

        /// <summary>
        /// Gets whether device is activated.
        /// </summary>
        public virtual bool IsActivated
        {
            get
            {
                // The three excluded states are exactly those that make CanActivate true. With a
                // SIM present, IsActivated is therefore the opposite of CanActivate.
                return IsSimPresent && DeviceState.State != PhysicalState.WWAN_STATE_NEED_ACTIVATION && DeviceState.State != PhysicalState.WWAN_STATE_ACTIVATING && DeviceState.State != PhysicalState.WWAN_STATE_MONITOR;
            }
        }

        public virtual WwanActivation Activation
        {
            get
            {
                // Created on first access and then reused; Refresh uses it to update the provider
                // XML.
                if (_activation == null)
                    _activation = new WwanActivation(this);

                return _activation;
            }
        }

        /// <summary>
        /// Returns true if Activation
        /// </summary>
        public virtual bool IsActivating
        {
            get
            {
                // A single-state test; CanActivate and IsActivated include this state in wider
                // sets.
                return DeviceState.State == PhysicalState.WWAN_STATE_ACTIVATING;
            }
        }

        /// <summary>
        /// Gets whether device is searching for network.
        /// </summary>
        public virtual bool IsSearching
        {
            get
            {
                // While SEARCHING, CanConnect refuses to connect and CoerceDeviceState blanks the
                // carrier name.
                return DeviceState.State == PhysicalState.WWAN_STATE_SEARCHING;
            }
        }

        /// <summary>
        /// Gets whether device is monitoring the connection.
        /// </summary>
        public virtual bool IsMonitoring
        {
            get
            {
                // MONITOR is one of the three activation states used by CanActivate, and
                // CanConnect also refuses it.
                return DeviceState.State == PhysicalState.WWAN_STATE_MONITOR;
            }
        }

        /// <summary>
        /// Returns true if Initializing
        /// </summary>
        public virtual bool IsInitializing
        {
            get
            {
                // While INITIALIZING, GetCarrierImageInfoList queries only when
                // _isRefreshingProfiles is set.
                return DeviceState.State == PhysicalState.WWAN_STATE_INITIALIZING;
            }
        }

        /// <summary>
        /// Returns the default technology profile (i.e. preconfigured).
        /// </summary>
        public virtual WwanTechnologyProfile DefaultProfile { get; private set; }

        /// <summary>
        /// Gets whether device can be activated.
        /// </summary>
        public virtual bool CanActivate
        {
            get
            {
                // Any of these three states puts activation ahead of the SIM checks in
                // UpdateDefaultCommand.
                return (DeviceState.State == PhysicalState.WWAN_STATE_NEED_ACTIVATION || DeviceState.State == PhysicalState.WWAN_STATE_ACTIVATING || DeviceState.State == PhysicalState.WWAN_STATE_MONITOR);
            }
        }

        /// <summary>
        /// Null until the first UpdateDefaultCommand call. Once set it never goes back to null,
        /// because the setter rejects null.
        /// </summary>
        private StateCommand _activeCommand;
        public virtual StateCommand ActiveStateCommand
        {
            get
            {
                // The trace runs on every read, so frequent reads show up in the log.
                if (_activeCommand != null)
                {
                    SMTraceUtility.Info(TraceLevel.Info,
                        string.Format("Return ActiveStateCommand : CommandText={0},CommandType={1},GetType={2}",
                            _activeCommand.CommandText,
                            _activeCommand.CommandType,
                            _activeCommand.GetType()));
                }
                return _activeCommand;
            }
            set
            {
                SMTraceUtility.Info(TraceLevel.Info, "Try to change ActiveStateCommand");
                // A null value throws before anything changes.
                if (value == null)
                    throw new ArgumentException("StateCommand cannot be null.");

                // The command is replaced only when its runtime type differs. For example, two
                // UpdateDefaultCommand calls while connected each build a new DisconnectCommand,
                // but the second is dropped, the first instance stays, and no change event is
                // raised.
                if (_activeCommand == null || _activeCommand.GetType() != value.GetType())
                {
                    _activeCommand = value;
                    if (_activeStateCommandChanged != null)
                        _activeStateCommandChanged(this, EventArgs.Empty);
                }
                SMTraceUtility.Info(TraceLevel.Info,
                    string.Format("SET ActiveStateCommand new: CommandText={0},CommandType={1},GetType={2}; old:CommandText={3},CommandType={4},GetType={5} ",
                                    value.CommandText, value.CommandType, value.GetType(),
                                    _activeCommand.CommandText, _activeCommand.CommandType, _activeCommand.GetType()));
            }
        }

        // Helper to mark if device is auto-switching the device firmware
        public virtual bool IsAutoswitchingFirmware { get; private set; }

        public virtual bool IsFirmwarePresent
        {
            // Only FIRMWARE_NOT_PRESENT counts as missing firmware. Devices that never report that
            // state always count as having firmware.
            get { return DeviceState.State != PhysicalState.WWAN_STATE_FIRMWARE_NOT_PRESENT; }
        }

        public virtual bool IsDeviceReadyToSelectCarrier
        {
            get
            {
                // _hasGobiDeviceImageList is set only by UpdateGobiDeviceImageListFlag, and only
                // for IsGOBI devices. Other devices therefore keep its default false and are never
                // ready to select a carrier.
                bool result = Present && !NetworkProperties.IsConnected
                              && DeviceState.State != PhysicalState.WWAN_STATE_DISABLED
                              && DeviceState.State != PhysicalState.WWAN_STATE_DEVICE_RELEASED
                              && DeviceState.State != PhysicalState.WWAN_STATE_ACTIVATING
                              && DeviceState.State != PhysicalState.WWAN_STATE_INITIALIZING
                              && _hasGobiDeviceImageList;
                SMTraceUtility.Info(TraceLevel.Info, string.Format("[Select Carrier]:IsDeviceReadyToSelectCarrier={0}, IsConnected={1}, State= {2}, _hasGobiDeviceImageList={3}", result, NetworkProperties.IsConnected, DeviceState.State, _hasGobiDeviceImageList));
                return result;
            }
        }

        /// <summary>
        /// Returns list of CDMA providers available with the firmware.
        /// </summary>
        /// <param name="gobiImageInfoList"></param>
        /// <returns></returns>
        public List<BroadbandProvider> GetGobiCdmaProviderList(List<WWANImageInfo> gobiImageInfoList)
        {
            // Returns null when BroadbandBranding has no provider list; otherwise a list that may
            // be empty.
            List<BroadbandProvider> result = null;

            // Keeps CDMA providers whose package code is among the device's images, minus one
            // provider file excluded by a case-insensitive name compare. The image list must be
            // non-null, since IsGobiFirmwareImageAvailable calls FindIndex on it.
            if (BroadbandBranding.Providers != null)
                result = BroadbandBranding.Providers.FindAll(provider => provider.TechnologyType == BroadbandProvider.TechnologyTypes.CDMA && IsGobiFirmwareImageAvailable(provider.PackageCode, gobiImageInfoList) && string.Compare(provider.ProviderFilename, "Alltel.xml", true) != 0);

            return result;
        }

        /// <summary>
        /// Returns list of tier 1 GSM providers available with the firmware.
        /// </summary>
        /// <param name="gobiImageInfoList"></param>
        /// <returns></returns>
        public List<BroadbandProvider> GetGobiGsmTier1ProviderList(List<WWANImageInfo> gobiImageInfoList)
        {
            List<BroadbandProvider> result = null;

            // A tier-1 GSM provider qualifies through its own package code or through
            // BroadbandBranding.AlternatePackageCode. If the alternate image is on the device,
            // every tier-1 GSM provider is listed.
            if (BroadbandBranding.Providers != null)
                result = BroadbandBranding.Providers.FindAll(provider => provider.TechnologyType == BroadbandProvider.TechnologyTypes.GSM && provider.Tier == 1 
                    && (IsGobiFirmwareImageAvailable(provider.PackageCode, gobiImageInfoList) || IsGobiFirmwareImageAvailable(BroadbandBranding.AlternatePackageCode, gobiImageInfoList))
                    );

            return result;
        }

        /// <summary>
        /// (Helper to avoid calling common commands repeatedly)
        /// </summary>
        /// <remarks>
        /// Querying for the carrier firmware list/carrier image info requires the 
        /// uninitialize/reinitialize of the device and that takes extra amount of time.
        /// Required by GobiDeviceImageListExists property 
        /// </remarks>
        private void UpdateGobiDeviceImageListFlag()
        {
            // For non-GOBI devices the flag is left as it is and only a trace is written.
            if (IsGOBI)
            {
                // This may make up to five firmware list requests, so every caller of this method
                // pays that cost.
                List<WWANImageInfo> carrierImageInfoList = GetCarrierImageInfoList();
                // A null result and an empty result both mean no images, so the flag goes false
                // and IsDeviceReadyToSelectCarrier becomes false.
                if (carrierImageInfoList == null || carrierImageInfoList.Count == 0)
                {
                    _hasGobiDeviceImageList = false;
                }
                else
                {
                    _hasGobiDeviceImageList = true;
                }
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Verbose, "[UpdateGobiDeviceImageListFlag] : Device is not GOBI.");
            }
        }

        /// <summary>
        /// Helper that indicates if the base profile has changed or not.
        /// </summary>
        internal bool IsBaseProfileChanged { get; set; }

        public virtual WWANImageInfo CurrentCarrierImageInfo
        {
            get
            {
                return _currentCarrierImageInfo;
            }
            private set
            {
                // Assigning the value already held does nothing, so CurrentCarrierImageChanged
                // fires only when the value actually changes.
                if (_currentCarrierImageInfo == value)
                    return;

                _currentCarrierImageInfo = value;

                if (_currentCarrierImageInfo != null)
                {
                    SMTraceUtility.Info(TraceLevel.Info, String.Format("[WwanDeviceController.CurrentCarrierImageInfo]: new carrier='{0}', package code='{1}'", _currentCarrierImageInfo.Carrier, _currentCarrierImageInfo.PackageCode));
                }
                else
                {
                    SMTraceUtility.Info(TraceLevel.Info, "[WwanDeviceController.CurrentCarrierImageInfo]: new carrier is null.");
                }

                // Raised for a change to null as well as for a new image.
                if (_currentCarrierImageChanged != null)
                    _currentCarrierImageChanged(this, EventArgs.Empty);
            }
        }


        public string PID
        {
            get
            {
                // Set once from DeviceInfo.PID in OnInitialize or
                // WwanDeviceController_DeviceInfoChanged, and never overwritten once non-empty.
                return _pid;
            }
        }

        public virtual bool IsGOBI
        {
            get
            {
                // True when either generation matches. IsGOBI gates the firmware list, the current
                // image info, auto-switching and TrackActivation's carrier key.
                return IsGOBI1 || IsGOBI2;
            }
        }
        public virtual bool IsGOBI1
        {
            get
            {
                bool bGobi = false;
                // An empty PID gives false and writes a warning trace on every call. Until the PID
                // is captured, the device is treated as non-GOBI.
                if (!String.IsNullOrEmpty(PID))
                {
                    bGobi = PID.Contains(GOBI_ADAPTER) || PID.Contains(GOBI_QDLOADER);
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "Cannot get PID for WWAN device");
                }

                return bGobi;
            }
        }

        public virtual bool IsGOBI2
        {
            get
            {
                bool bGobi = false;
                // Same substring test as IsGOBI1, against the second pair of hardware IDs.
                if (!String.IsNullOrEmpty(PID))
                {
                    bGobi = PID.Contains(GOBI2_ADAPTER) || PID.Contains(GOBI2_QDLOADER);
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "Cannot get PID for WWAN device");
                }

                return bGobi;
            }
        }

        public virtual bool IsEricsson
        {
            get
            {
                bool bEricsson = false;
                // Same pattern as the GOBI checks, using the two Ericsson-named constants.
                if (!String.IsNullOrEmpty(PID))
                {
                    bEricsson = PID.Contains(ERICSSON_HELMSLEY1) || PID.Contains(ERICSSON_HELMSLEY2);
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "Cannot get PID for WWAN device");
                }

                return bEricsson;
            }
        }

        public string CarrierName
        {
            get
            {
                // When the device reports no carrier name, the provider's configured name is used
                // instead.
                if (DeviceState == null || String.IsNullOrEmpty(DeviceState.Carrier))
                {
                    return Provider.CarrierName;
                }
                else
                {
                    return DeviceState.Carrier;
                }
            }
        }



        /// <summary>
        /// The name of the carrier, with the network sharing override applied.
        /// </summary>
        public string Carrier
        {
            get
            {
                // Gives the device carrier after the roaming override, so a roaming name that the
                // override recognises is reported as its fixed home name.
                return GetTeliaSoneraRoamingOverride(new ServiceProviderInfo(DeviceState.Carrier, DeviceState.Roaming)).Carrier;
            }
        }

        public bool IsRoaming
        {
            get
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;property IsRoaming;DeviceState.Carrier={0}; DeviceState.Roaming={1}", DeviceState.Carrier, DeviceState.Roaming));

                // The override may turn a roaming report into home, and ANDing with IsPowerOn
                // makes a powered-off device never report roaming.
                bool result = GetTeliaSoneraRoamingOverride(new ServiceProviderInfo(DeviceState.Carrier, DeviceState.Roaming)).Roaming;
                result &= IsPowerOn;

                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;property IsRoaming;result={0}", result));

                return result;
            }
        }



        #region Event Processing


        private void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // This trace is written for every connection, at Warning level, so the provider file
            // name always reaches the log.
            if (e.ConnectionState == ConnectionState.Connected)
                SMTraceUtility.Info(TraceLevel.Warning, String.Format("Connected with provider '{0}'", BroadbandBranding.Provider?.ProviderFilename));

            // Auto-launch needs an exact, case-sensitive "vzw.xml" match here. CanRunVzUsageTool
            // then checks again with a looser case-insensitive contains test.
            if (e.ConnectionState == ConnectionState.Connected && BroadbandBranding.Provider != null && BroadbandBranding.Provider.ProviderFilename == "vzw.xml")
            {
                ProgramSettings settings = ApplicationManager.SettingsController.GetProgramSettings();
                if (settings != null)
                    SMTraceUtility.Info(TraceLevel.Warning, String.Format("[AutoShowVZUsage] : {0}", settings.AutoShowVZUsage));
                if (settings != null && settings.AutoShowVZUsage)
                {
                    RunVzUsageTool();
                }
            }
            
            SMTraceUtility.Info(TraceLevel.Info, "CALLING UpdateDefaultCommand FROM NetworkProperties_ConnectionStateChanged (1442)");
            // Runs for every connection state change, so the GUI command switches between connect,
            // cancel and disconnect as the connection moves.
            UpdateDefaultCommand();
        }

        private void TechnologyProfileController_WwanProfileCreatedBySMManager(object sender, GenericEventArgs<WwanTechnologyProfile[]> e)
        {
            // Setting this flag lets GetCarrierImageInfoList query while the device is still
            // INITIALIZING. The flag stays set until the device becomes uninitialized or released.
            _isRefreshingProfiles = true;
            SettingsController.Instance.RefreshBroadbandSettings();
            // The first new profile becomes the default; First throws if the array is empty.
            DefaultProfile = e.Message.First();
            if(IsGOBI)
            {
                // IsBaseProfileChanged is set only when someone listens to BaseProfileChanged. The
                // event carries the current DeviceState as both the before and after value.
                if (_baseProfileChanged != null)
                {

                    IsBaseProfileChanged = true;

                    if (_baseProfileChanged != null)
                    {
                        _baseProfileChanged(this, new GenericEventArgs<DeviceStateTransitPair>(new DeviceStateTransitPair(DeviceState, DeviceState)));
                    }
                }

                UpdateGobiDeviceImageListFlag();
            }
            // UpdateHardwareDetails is called for every device before DeviceDataUpdated is raised.
            UpdateHardwareDetails();
            if (SupportTechnology(TechnologyMask.GSM))
            {
                // For GSM devices, DeviceDataUpdated waits until the fresh SIM status has been
                // stored by GetSimStatus. Other devices raise it at once.
                GetSimStatus(true, (param1, param2) =>
                    {
                        OnDeviceDataUpdated();
                    },
                    false, null);
            }
            else
            {
                OnDeviceDataUpdated();
            }            
        }

        private void OnDeviceDataUpdated()
        {
            // A single raise point for DeviceDataUpdated; some other handlers raise the delegate
            // directly.
            if (_deviceDataUpdated != null)
            {
                _deviceDataUpdated(this, EventArgs.Empty);
            }
        }

        private void WwanDeviceController_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            // IsReleased is updated before the null checks below, so it tracks the new state even
            // when the states are not WwanDeviceState objects.
            IsReleased = e.CurrentState.State == PhysicalState.WWAN_STATE_DEVICE_RELEASED;
            
            SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController DeviceStateChanged Begin");
            SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController; WwanDevice IsPresent=" + Present);            
            var currentState = e.CurrentState as WwanDeviceState;
            var previousState = e.PreviousState as WwanDeviceState;

            if (previousState == null)
            {
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;WwanDeviceState previousState=null");
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;WwanDeviceState previousState=" + previousState.State.ToString());
            }

            if (currentState == null)
            {
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;WwanDeviceState currentState=null");
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;WwanDeviceState currentState=" + currentState.State.ToString());
            }
            
            // Both states must be WwanDeviceState; otherwise nothing after the logging runs.
            if (currentState == null || previousState == null)
            {
                return;
            }

            // Provider refresh runs even when the device is not present; the SIM and network
            // events below need Present.
            UpdateProvider(currentState, previousState);
            if (Present)
            {
                // This is an else-if chain, so a move from SIMNOTFOUND to SIMNOTFOUND raises
                // SimRemoved only. SimInserted fires for any move out of SIMNOTFOUND to another
                // state.
                if (e.CurrentState.State == PhysicalState.WWAN_STATE_SIMNOTFOUND && _simRemoved != null)
                {
                    _simRemoved(this, EventArgs.Empty);
                    SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;STATE_SIMNOTFOUND; SIM REMOVED");
                }
                else if (e.PreviousState.State == PhysicalState.WWAN_STATE_SIMNOTFOUND && _simInserted != null)
                {
                    _simInserted(this, EventArgs.Empty);
                    SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;PreviousState==STATE_SIMNOTFOUND; SIM INSERTED");
                }

                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;previousState.Roaming={0}; currentState.Roaming={1}", previousState.Roaming, currentState.Roaming));
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;previousState.Carrier={0}; currentState.Carrier={1}", previousState.Carrier, currentState.Carrier));

                // A change in either the roaming flag or the carrier name counts as a network
                // change.
                if (previousState.Roaming != currentState.Roaming || previousState.Carrier != currentState.Carrier)
                {
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController; Network changed"));

                    if (_networkChanged != null)
                    {
                        NetworkStatus status;
                        // Status is chosen in order: searching or no service, then uninitialized,
                        // then empty carrier, then roaming. For example, state BASE_REGISTERED,
                        // carrier "X" and Roaming true give HandsetStatusRegRoaming.
                        if (currentState.State == PhysicalState.WWAN_STATE_SEARCHING || currentState.State == PhysicalState.WWAN_STATE_NO_SERVICE)
                            status = NetworkStatus.HandsetStatusSearching;
                        else if (currentState.State == PhysicalState.WWAN_STATE_UNINITIALIZED)
                            status = NetworkStatus.NetworkStatusUnknown;
                        else if (string.IsNullOrEmpty(currentState.Carrier))
                            status = NetworkStatus.HandsetStatusNotReg;
                        else if (currentState.Roaming)
                            status = NetworkStatus.HandsetStatusRegRoaming;
                        else
                            status = NetworkStatus.HandsetStatusRegHome;

                        SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;Carrier = '{0}' Network Status = {1}", currentState.Carrier, status));
                        // The override receives the roaming flag derived from the chosen status,
                        // not currentState.Roaming directly.
                        var info = GetTeliaSoneraRoamingOverride(new ServiceProviderInfo(currentState.Carrier, WwanRoamingState.IsInRoaming(status)));

                        SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController; WwanRoamingState.IsInRoaming(status)={0};info.Roaming={1}", WwanRoamingState.IsInRoaming(status), info.Roaming));
                        // When the override disagrees with the status, the override wins and
                        // status becomes RegRoaming or RegHome. The event also carries the
                        // override's carrier name.
                        if (WwanRoamingState.IsInRoaming(status) != info.Roaming)
                        {
                            status = info.Roaming ? NetworkStatus.HandsetStatusRegRoaming : NetworkStatus.HandsetStatusRegHome;
                            SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;status={0};because info.Roaming={1}", status, info.Roaming));
                        }
                        _networkChanged(this, new WwanNetworkChangedEventArgs(new WwanRoamingState(status, info.Carrier)));
                    }
                }

                // Leaving INITIALIZING re-reads the current carrier image. For non-GOBI devices
                // that call returns false without doing anything.
                if (previousState.State == PhysicalState.WWAN_STATE_INITIALIZING)
                    RefreshCurrentCarrierImageInfo();
            }

            SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController DeviceStateChanged End");
        }

        private void UpdateProvider(WwanDeviceState currentState, WwanDeviceState previousState)
        {
            bool eventResult = false;
            // Without both states there is nothing to compare, so ProviderUpdated is not raised.
            if (currentState == null || previousState == null)
            {
                return;
            }
            // A new provider XML makes BroadbandBranding resolve the provider again from the
            // selected profile ID, or from null when there are no broadband settings.
            if (currentState.ProviderXML != previousState.ProviderXML)
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;provider changed;current(new)={0},previous(old)={1}", currentState.ProviderXML,previousState.ProviderXML));
                var broadbandSettings = ApplicationManager.SettingsController.GetBroadbandSettings();
                if (broadbandSettings != null)
                {
                    BroadbandBranding.UpdateProvider(broadbandSettings.SelectedProfileID);
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;BroadbandSettings.SelectedProfileID={0}", broadbandSettings.SelectedProfileID));
                }
                else
                {
                    BroadbandBranding.UpdateProvider(null);
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;BroadbandSettings.SelectedProfileID=null"));                    
                }
                eventResult = true;
            }
            else
            {
                // With the same XML, ProviderUpdated still fires when PowerProperties.GetIsPowerOn
                // gives different answers for the two states.
                if (PowerProperties.GetIsPowerOn(currentState.State) != PowerProperties.GetIsPowerOn(previousState.State))
                {
                    eventResult = true;
                }
            }
            if (eventResult)
            {
                if (_providerUpdated != null)
                {
                    _providerUpdated(this, EventArgs.Empty);
                }
            }
        }


        private void WwanDeviceController_PhysicalStateChanged(object sender, GenericEventArgs<EventArgs> e)
        {
            SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;PhysicalStateChanged;DeviceState.State={0};", DeviceState.State));
            // Reads the current DeviceState, not the event arguments. Each listed problem or
            // search state triggers a full refresh of hardware details, settings and the GOBI
            // image flag.
            if (DeviceState.State == PhysicalState.WWAN_STATE_FIRMWARE_NOT_PRESENT || 
                DeviceState.State == PhysicalState.WWAN_STATE_LOCKED || 
                DeviceState.State == PhysicalState.WWAN_STATE_BLOCKED || 
                DeviceState.State == PhysicalState.WWAN_STATE_SIM_ERROR || 
                DeviceState.State == PhysicalState.WWAN_STATE_SIMNOTFOUND ||
                DeviceState.State == PhysicalState.WWAN_STATE_SEARCHING ||
                DeviceState.State == PhysicalState.WWAN_STATE_NO_SERVICE
                )
            {
                UpdateHardwareDetails();

                SettingsController.Instance.RefreshBroadbandSettings();

                if (IsGOBI)
                {
                    UpdateGobiDeviceImageListFlag();
                }
                // DeviceDataUpdated is raised before SimLocked or SimBlocked, so listeners see
                // refreshed data first.
                if (_deviceDataUpdated != null)
                {
                    _deviceDataUpdated(this, EventArgs.Empty);
                }

                if (DeviceState.State == PhysicalState.WWAN_STATE_LOCKED && _simLocked != null)
                    _simLocked(this, EventArgs.Empty);

                if (DeviceState.State == PhysicalState.WWAN_STATE_BLOCKED && _simBlocked != null)
                    _simBlocked(this, EventArgs.Empty);
            }

            SMTraceUtility.Info(TraceLevel.Info, "CALLING UpdateDefaultCommand FROM WwanDeviceController_PhysicalStateChanged (1636)");
            // Runs for every physical state change, not just the listed states.
            UpdateDefaultCommand();
        }

        private void WwanDeviceController_DeviceInfoChanged(object sender, EventArgs e)
        {
            // Fills _pid only when it is still empty, with the same first-wins rule as
            // OnInitialize.
            if (String.IsNullOrEmpty(_pid) && !String.IsNullOrEmpty(DeviceInfo.PID))
                _pid = DeviceInfo.PID;

            // New device info triggers an image refresh and DeviceDataUpdated only for IsGOBI
            // devices; other devices raise nothing here.
            if (IsGOBI)
            {
                RefreshCurrentCarrierImageInfo();
                UpdateGobiDeviceImageListFlag();

                if (_deviceDataUpdated != null)
                {
                    _deviceDataUpdated(this, EventArgs.Empty);
                }
            }
        }


        #endregion

        /// <summary>
        ///  Starts VZUsage tool
        /// </summary>
        public void RunVzUsageTool()
        {
            // Public callers get the same checks as the auto-launch path. A refused launch writes
            // a trace and returns.
            if (!CanRunVzUsageTool())
            {
                SMTraceUtility.Info(TraceLevel.Info, "RunVzUsageTool(). CanRunVzUsageTool return false.");
                return;
            }

            RunVzUsageToolHelper();
        }

        /// <summary>
        /// Determines the conditions under which vzusage.exe should be started.
        /// </summary>
        private bool CanRunVzUsageTool()
        {
            // The checks run in order: a registered or connected state, power, firmware presence
            // for GOBI devices, then the provider file name. The first failing check returns false
            // with its own trace message.
            if (DeviceState.State != PhysicalState.WWAN_STATE_BASE_REGISTERED && DeviceState.State != PhysicalState.WWAN_STATE_BASE_CONNECTED)
            {
                SMTraceUtility.Trace(TraceLevel.Info, "Will not launch VZUsage due to invalid state.");
                return false;
            }

            if (!IsPowerOn)
            {
                SMTraceUtility.Trace(TraceLevel.Info, "Will not launch VZUsage due to power off.");
                return false;
            }

            if (IsGOBI)
            {
                if (!IsFirmwarePresent)
                {
                    SMTraceUtility.Trace(TraceLevel.Info, "Will not launch VZUsage due to missing gobi device firmware.");
                    return false;
                }
            }

            // A case-insensitive contains test, so any provider file name that contains "vzw.xml"
            // passes.
            if (BroadbandBranding.Provider.ProviderFilename == null || !BroadbandBranding.Provider.ProviderFilename.ToLower().Contains("vzw.xml"))
            {
                SMTraceUtility.Trace(TraceLevel.Info, "Will not launch VZUsage due to non-verizon carrier.");
                return false;
            }

            SMTraceUtility.Trace(TraceLevel.Info, "It is OK to launch VZUsage.");

            return true;
        }

        private void RunVzUsageToolHelper()
        {
            try
            {
                SMTraceUtility.Info(TraceLevel.Verbose, "Inside RunVzUsageTool");

                // Runs vzusage.exe with the argument "/u", using the executing assembly's folder
                // as the working directory.
                ProcessStartInfo pInfo = new ProcessStartInfo("vzusage.exe");
                pInfo.Arguments = "/u";
                string AssemblyLocation = Assembly.GetExecutingAssembly().Location;
                pInfo.WorkingDirectory = Path.GetDirectoryName(AssemblyLocation);
                FileInfo MyCheckForVzUsageExe = new FileInfo(String.Format(@"{0}\vzusage.exe", pInfo.WorkingDirectory));
                
                // The process starts only if the executable exists in that folder. A missing file
                // is traced with the assembly path.
                if (MyCheckForVzUsageExe.Exists)
                {
                    SMTraceUtility.Info(TraceLevel.Verbose, string.Format("WorkingDirectory = {0}", pInfo.WorkingDirectory));
                    Process processRef = Process.Start(pInfo);
                    // A null Process from Process.Start is only traced; no retry follows.
                    if (processRef == null)
                        SMTraceUtility.Info(TraceLevel.Error, "Process.Start failed. The process is null");
                }
                else
                {
                    SMTraceUtility.Info(TraceLevel.Error, string.Format("vzusage.exe is not found at location {0}", AssemblyLocation));
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceLevel.Fatal, ex);
            }
        }

        /// <summary>
        /// Determines if device supports given technology
        /// </summary>
        /// <param name="technologyMask">Technology mask</param>
        /// <returns>True if device supports given technology</returns>
        public bool SupportTechnology(TechnologyMask technologyMask)
        {
            // A device that is not present supports nothing, whatever DeviceInfo reports.
            if (!Present)
                return false;

            // A bitwise test on the technology mask. For example, a device reporting both GSM and
            // CDMA bits returns true for either mask. DeviceInfo is never null, so the null check
            // cannot fail.
            return (DeviceInfo != null && (DeviceInfo.Technology & technologyMask) != 0);
        }

        /// <summary>
        /// Determines if device can connect.
        /// </summary>
        /// <returns>True if device can connect</returns>
        public bool CanConnect()
        {
            BroadbandSettings settings = SettingsController.Instance.GetBroadbandSettings();
            // Without broadband settings the roaming rule cannot be evaluated, so connecting is
            // refused.
            if (settings == null)
            {
                SMTraceUtility.Info(TraceLevel.Warning, "WwanDeviceController.CanConnect() : Failed to get wwansettings.");
                return false;
            }

            if (DeviceState == null)
            {
                SMTraceUtility.Info(TraceLevel.Warning, "WwanDeviceController.CanConnect() : Uninitialized DeviceState.");
                return false;
            }

            // Uses the raw DeviceState.Roaming, not the overridden IsRoaming. For example,
            // HomeOnly mode with Roaming true gives false here.
            bool roamingConditionSatisfied = (settings.RoamingMode == RoamingModeEnum.Any
                                              || (settings.RoamingMode == RoamingModeEnum.HomeOnly &&
                                                  !DeviceState.Roaming)
                                              || (settings.RoamingMode == RoamingModeEnum.RoamingOnly &&
                                                  DeviceState.Roaming));

            // A provider without roaming selection overrides the rule above, so in that case the
            // roaming mode never blocks a connection.
            if (BroadbandBranding.Provider != null) {
              // If the provider does not support roaming selection, the roaming mode
              // setting cannot prevent the connection.
                 if (!BroadbandBranding.Provider.RoamingSelectionSupported)
                   roamingConditionSatisfied = true;
            }
            
            // Transient states in which a connect request must not be issued.
            bool disallowConnect = DeviceState.State == PhysicalState.WWAN_STATE_SEARCHING ||
                DeviceState.State == PhysicalState.WWAN_STATE_DISCONNECTING ||
                DeviceState.State == PhysicalState.WWAN_STATE_ACTIVATING ||
               DeviceState.State == PhysicalState.WWAN_STATE_CONNECTING ||
               DeviceState.State == PhysicalState.WWAN_STATE_INITIALIZING ||
               DeviceState.State == PhysicalState.WWAN_STATE_MONITOR ||
                DeviceState.State == PhysicalState.WWAN_STATE_NO_SERVICE;

            // Besides the transient states, the radio must be on and the SIM must not be locked,
            // blocked, awaiting activation or missing firmware.
            bool result = RadioProperties.RadioOn && roamingConditionSatisfied
                && !disallowConnect
                && DeviceState.State != PhysicalState.WWAN_STATE_LOCKED
                && DeviceState.State != PhysicalState.WWAN_STATE_BLOCKED
                && DeviceState.State != PhysicalState.WWAN_STATE_NEED_ACTIVATION
                && DeviceState.State != PhysicalState.WWAN_STATE_FIRMWARE_NOT_PRESENT;

            // Only refusals are traced, with each input that fed the result.
            if (!result)
            {
                SMTraceUtility.Info(TraceLevel.Warning,
                    string.Format("CanConnect(): RadioOn = {0}, roamingConditionSatisfied = {1}, disallowConnect = {2}, PhysicalState = {3}", RadioProperties.RadioOn, roamingConditionSatisfied, disallowConnect, DeviceState.State));
            }
            return result;
        }

        /// <summary>
        /// Refreshes settings, hardware information and profiles.
        /// </summary>
        /// <param name="clearPreconfiguredProfiles">If true technology profiles are cleared</param>
        public void Refresh(bool clearPreconfiguredProfiles)
        {
            // 1. Get Hardware details
            UpdateHardwareDetails();

            // 2. Get Activation Info
            Activation.UpdateProviderXml();

            // Settings are re-read before the provider is resolved from them; with no settings the
            // provider is resolved from null.
            BroadbandSettings settings = SettingsController.Instance.RefreshBroadbandSettings();
            if (settings != null)
                BroadbandBranding.UpdateProvider(settings.SelectedProfileID);
            else
                BroadbandBranding.UpdateProvider(null);
            // Update GobiDeviceImageList flag. 
            if (IsGOBI)
            {
                UpdateGobiDeviceImageListFlag();
            }
            // Raised for every device after the refresh steps, including non-GOBI devices.
            if (_deviceDataUpdated != null)
            {
                _deviceDataUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Releases device for hibernate/sleep.
        /// </summary>
        /// <returns>true - device was released</returns>
        public bool ReleaseDevice()
        {
            // Sends a "DeviceRelease" command with Release set to true for the WWAN technology.
            var command = new SMApplicationMessage();
            var parameters = new DeviceRelease { Release = true, TechnologyType = TechnologyType.WWAN };
            command.Param = parameters;
            command.TypeId = "DeviceRelease";

            // True only when the command was submitted and the service answered exactly "OK"; a
            // null Result gives false.
            return (SubmitCommand(ref command) == CommandStatus.Success && command.Result != null && command.Result.value == "OK");
        }

        /// <summary>
        /// Retakes device after waking up from sleep.
        /// </summary>
        public void RetakeDevice()
        {
            var command = new SMApplicationMessage();
            // The same command as ReleaseDevice with Release set to false. The outcome is neither
            // checked nor returned.
            var parameters = new DeviceRelease { Release = false, TechnologyType = TechnologyType.WWAN };
            command.Param = parameters;
            command.TypeId = "DeviceRelease";
            SubmitCommand(ref command);
        }

        /// <summary>
        /// Gets network list.
        /// </summary>
        /// <param name="onFinished">Event handler that is invoked when operation is finished</param>
        /// <param name="showProgressWindow">If true progress window is shown while operation is in progress</param>
        /// <param name="owner"></param>
        public void GetNetworkList(GenericEventHandler<List<WwanNetworkInfo>> onFinished, bool showProgressWindow, object owner)
        {
            // A thin pass-through to the operation class, which reports through onFinished.
            GetNetworkListOperation.Invoke(this, onFinished, showProgressWindow, owner);
        }

        /// <summary>
        /// Gets the SIM status. SIM status is provided regardless of the technology.
        /// </summary>
        /// <param name="querySIMCard">If false cached data will be used to determine SIM status</param>
        /// <param name="onFinished">Event handler that is invoked when operation is finished</param>
        /// <param name="showProgressWindow">If true progress window is shown while operation is in progress</param>
        /// <param name="owner"></param>
        public void GetSimStatus(bool querySIMCard, GenericEventHandler<BroadbandSIMStatus> onFinished, bool showProgressWindow, object owner)
        {
            // The caller's callback is wrapped so the cache is updated first, then onFinished
            // runs.
            GetSimStatusOperation.Invoke(querySIMCard, this, (sender, eventArgs) =>
                                                                 {
                                                                     // A null message leaves the previous _simStatus in
                                                                     // place, but onFinished is still called.
                                                                     if (eventArgs.Message != null)
                                                                     {
                                                                         SMTraceUtility.Info(TraceLevel.Info, string.Format("[GetSimStatus]: PinEnabled='{0}', Status='{1}'", eventArgs.Message.PINEnabled, eventArgs.Message.Status));
                                                                         _simStatus = eventArgs.Message;
                                                                     }

                                                                     if (onFinished != null)
                                                                         onFinished(sender, eventArgs);
                                                                 },
                                        showProgressWindow, owner);
        }

        public void GetPinPukRetries(bool querySIMCard, GenericEventHandler<PinPukRetries> onFinished, bool showProgressWindow, object owner)
        {
            // The callback is passed straight through. The controller's retry counters change only
            // through the SIM status event or the property setters.
            GetPinPukRetriesOperarion.Invoke(querySIMCard, this, onFinished, showProgressWindow, owner);
        }

        public void UnblockSim(string newPin, string puk, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            // The new PIN and the PUK go straight to the operation class.
            UnblockSimOperation.Invoke(this, newPin, puk, (sender, e) =>
                                                              {
                                                                  var op = sender as UnblockSimOperation;
                                                                  // If the sender is not an UnblockSimOperation,
                                                                  // nothing runs, not even onFinished. Otherwise
                                                                  // onFinished receives the operation's
                                                                  // NotificationArgs as its sender.
                                                                  if (op != null)
                                                                  {
                                                                      if (onFinished != null)
                                                                          onFinished(op.NotificationArgs, e);

                                                                      // CM_ERROR_SUCCESS raises SimUnblocked; any other
                                                                      // error ID raises SimUnblockFailed carrying that ID.
                                                                      if (op.NotificationArgs.ErrorID == CM_ERROR.CM_ERROR_SUCCESS)
                                                                      {
                                                                          if (_simUnblocked != null)
                                                                              _simUnblocked(this, EventArgs.Empty);
                                                                      }
                                                                      else
                                                                      {
                                                                          if (_simUnblockFailed != null)
                                                                              _simUnblockFailed(this, new GenericEventArgs<CM_ERROR>(op.NotificationArgs.ErrorID));
                                                                      }
                                                                  }
                                                              }, showProgressWindow, owner);
        }

        public void UnlockSim(string pin, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            // Same flow as UnblockSim but with the PIN alone and the unlock events.
            UnlockSimOperation.Invoke(this, pin, (sender, e) =>
                                                     {
                                                         var op = sender as UnlockSimOperation;
                                                         if (op != null)
                                                         {
                                                             if (onFinished != null)
                                                                 onFinished(op.NotificationArgs, e);

                                                            // CM_ERROR_SUCCESS raises SimUnlocked; any other
                                                            // error ID raises SimUnlockFailed carrying that ID.
                                                            if (op.NotificationArgs.ErrorID == CM_ERROR.CM_ERROR_SUCCESS)
                                                             {
                                                                 if (_simUnlocked != null)
                                                                     _simUnlocked(this, EventArgs.Empty);
                                                             }
                                                             else
                                                             {
                                                                 if (_simUnlockFailed != null)
                                                                     _simUnlockFailed(this, new GenericEventArgs<CM_ERROR>(op.NotificationArgs.ErrorID));
                                                             }
                                                         }
                                                     }, showProgressWindow, owner);
        }

        /// <summary>
        /// Sets Gobi device carrier image. This property is valid only for Gobi devices.
        /// </summary>
        /// <param name="imageInfo">Carrier image info</param>
        /// <param name="onFinished">Event handler that is invoked when operation is finished</param>
        public void SetCarrierImage(WWANImageInfo imageInfo, GenericEventHandler<OperationResults> onFinished)
        {
            // This overload always shows a progress window.
            SetCarrierImage(imageInfo, onFinished, true);
        }

        /// <summary>
        /// Sets Gobi device carrier image. This property is valid only for Gobi devices.
        /// </summary>
        /// <param name="imageInfo">Carrier image info</param>
        /// <param name="onFinished">Event handler that is invoked when operation is finished</param>
        /// <param name="showProgressWindow">If true progress window is shown while operation is in progress</param>
        public void SetCarrierImage(WWANImageInfo imageInfo, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow)
        {
            SetWwanCarrierImageOp.Invoke(this, imageInfo, (sender, e) =>
                {
                    // FirmwareChanged fires only on OperationResults.Success and before
                    // onFinished. onFinished always runs, with this controller as sender and the
                    // result wrapped again.
                    if (e.Message == OperationResults.Success && _firmwareChanged != null)
                        _firmwareChanged(this, new GenericEventArgs<WWANImageInfo>(imageInfo));

                    if (onFinished != null)
                        onFinished(this, new GenericEventArgs<OperationResults>(e.Message));
                }, showProgressWindow);
        }

        /// <summary>
        /// Gets the list of Gobi Firmware images available on the device.
        /// </summary>
        public List<WWANImageInfo> GetCarrierImageInfoList()
        {
            if (!IsGOBI)
            {
                // Non-GOBI devices get null without any device request.
                return null;
            }

            // Avoid calling devicecontroller, because could produce an exception
            switch (DeviceState.State)
            {
                // States in which the device cannot answer; null is returned without a request.
                case PhysicalState.WWAN_STATE_UNINITIALIZED: // device not initialized
                case PhysicalState.WWAN_STATE_DEVICE_NOT_PRESENT: // device was removed
                case PhysicalState.WWAN_STATE_DISABLED:
                case PhysicalState.WWAN_STATE_RADIO_OFF:
                case PhysicalState.WWAN_STATE_DEVICE_RELEASED:
                case PhysicalState.WWAN_STATE_FIRMWARE_SWITCHING:
                    return null;
                case PhysicalState.WWAN_STATE_INITIALIZING:
                    // INITIALIZING is allowed only while a profile refresh is in progress, that
                    // is, between WwanProfileCreatedBySMManager and the next uninitialized or
                    // released state.
                    if (!_isRefreshingProfiles)
                    {
                        return null;
                    }
                    break;
                default:
                    break;
            }
            int i = 1;
            // The cached list is cleared first, so a failed run never returns an older list.
            _carriersImageList = null;
            // Makes up to five requests and stops at the first non-empty answer. For example, two
            // empty answers and then three images end the loop with i = 3 after three requests.
            // Five empty answers return null or an empty list.
            while ((_carriersImageList == null || _carriersImageList.Count == 0) && i <= 5) //try 5 times in maximum if failed
            {                
                _carriersImageList = GetParams<WWANImageInfo>(null, ProfileAction.GetFWCarrierList, DOUBLE_REQUEST_TIMEOUT);
                if (_carriersImageList == null || _carriersImageList.Count == 0)
                {                    
                    SMTraceUtility.Info(TraceLevel.Warning, string.Format("Failed to get Carrier Image Info List for GOBI device. Attempt #{0}", i));
                    ++i;
                }
                else
                    SMTraceUtility.Info(TraceLevel.Verbose, "Got Carrier Image Info List for GOBI device. carrierImageInfoList.Count = " + _carriersImageList.Count);
            }

            return _carriersImageList;
        }

        /// <summary>
        /// Checks if the carrier firmware image described by package code is in the given image list.
        /// </summary>
        /// <param name="packageCode">Query PackageCode</param>
        /// <param name="gobiImageInfoList">Query Result List</param>
        /// <returns>True if firmware switch is available </returns>
        public bool IsGobiFirmwareImageAvailable(int packageCode, List<WWANImageInfo> gobiImageInfoList)
        {
            // Matches on package code alone; a null list throws from FindIndex.
            return gobiImageInfoList.FindIndex(image => packageCode == image.PackageCode) > -1;
        }


        /// <summary>
        /// retrieves information about the Gobi image needed for Provisioning the device.
        /// </summary>
        public bool RefreshCurrentCarrierImageInfo()
        {
            // Non-GOBI devices get false and the current image is left unchanged.
            if (!IsGOBI)
            {
                return false;
            }

            // Goes through the property setter, so CurrentCarrierImageChanged fires when the value
            // changes, including a change to null.
            CurrentCarrierImageInfo = GetParam<WWANImageInfo>(null, ProfileAction.GetFwCarrierImageInfo, DOUBLE_REQUEST_TIMEOUT);
            return CurrentCarrierImageInfo != null;
        }

        public void Reinitialize()
        {
            UninitializeDevice();
            // Blocks the calling thread for three seconds between switching broadband support off
            // and on.
            Thread.Sleep(3000);
            InitializeDevice();
        }

        #region Operations

        public void AsyncSetHardware(object param,
                               PoundPoundCommandType ti,
                               string strOpTitleKey,
                               int intTimoutInSec,
                               ref object output,
                               bool showProgressWindow,
                               object owner)
        {
            // Pure pass-through. The operation fills output through the ref parameter.
            AsyncOperationSetHardware.Invoke(this, param, ti, strOpTitleKey, intTimoutInSec, ref output, showProgressWindow, owner);
        }

        /// <summary>
        /// This function manages the WWAN activation/connection state.
        /// It sends the connect or disconnect activation request to the back-end.
        /// </summary>
        /// <param name="key">Active Profile GUID.</param>
        /// <param name="isToConnect">Indication if back-end shall connect (true) or disconnect (false).</param>
        /// <returns>Indication if back-end has been able to process the request.</returns>
        public bool ManageActivationConnection(string key, bool isToConnect)
        {
            bool retValue = true;
            // Both branches send the same "WWAN_Activate" message and differ only in the
            // activation mode: connect before activation or disconnect after it.
            if (isToConnect)
            {
                WWANActivation wwanActive = new WWANActivation();
                wwanActive.Mode = (int)ACTIVATION_MODE.PreActivationConnect;
                SMApplicationMessage dataMsg = new SMApplicationMessage();
                dataMsg.Param = wwanActive;
                dataMsg.TypeId = "WWAN_Activate";
                CommandStatus commandstatus = SubmitCommand(ref dataMsg);
                // The result becomes false if submission failed or the answer was missing or not
                // exactly "OK".
                if (commandstatus != CommandStatus.Success) retValue = false;
                if ((dataMsg.Result == null) || (dataMsg.Result.value != "OK")) retValue = false;
            }
            else
            {
                WWANActivation wwanActive = new WWANActivation();
                wwanActive.Mode = (int)ACTIVATION_MODE.PostActivationDisconnect;
                SMApplicationMessage dataMsg = new SMApplicationMessage();
                dataMsg.Param = wwanActive;
                dataMsg.TypeId = "WWAN_Activate";
                CommandStatus commandstatus = SubmitCommand(ref dataMsg);
                if (commandstatus != CommandStatus.Success) retValue = false;
                if ((dataMsg.Result == null) || (dataMsg.Result.value != "OK")) retValue = false;
            }
            return retValue;
        }

        public void ToggleIsPinEnabledAsync(bool enablePin, string pin, GenericEventHandler<OperationResults> onFinish)
        {
            if (enablePin)
            {
                SetPinStatus.Invoke(true, pin, this, (sender, e) =>
                    {
                        var op = sender as SetPinStatus;
                        // Each completion replaces the cached SIM status with a new object whose
                        // status is UNKNOWN, so other cached SIM details are dropped until the
                        // next query.
                        _simStatus = new BroadbandSIMStatus { Status = WwanSimStatus.SIM_STATUS_UNKNOWN };
                        // On success PINEnabled matches the request; on failure it is set to the
                        // opposite. For example, a failed enable leaves PINEnabled false.
                        if (e.Message == OperationResults.Success)
                        {
                            _simStatus.PINEnabled = true;
                            SMTraceUtility.Info(TraceLevel.Info, "[ToggleIsPinEnabledAsync]: Set PINEnabled=true");
                            if (_pinCheckEnabled != null)
                                _pinCheckEnabled(this, EventArgs.Empty);
                        }
                        else
                        {
                            _simStatus.PINEnabled = false;
                            SMTraceUtility.Info(TraceLevel.Info, "[ToggleIsPinEnabledAsync]: Set PINEnabled=false");
                            if (_pinCheckEnableFailed != null)
                                _pinCheckEnableFailed(this, new GenericEventArgs<CM_ERROR>(op.NotificationArgs.ErrorID));
                        }
                        if (onFinish != null)
                            onFinish(op.NotificationArgs, e);
                    }, false, null);
            }
            else // disabling
            {
                SetPinStatus.Invoke(false, pin, this, (sender, e) =>
                    {
                        var op = sender as SetPinStatus;
                        // Same reset of the SIM status cache as the enable branch, with the flags
                        // and events mirrored.
                        _simStatus = new BroadbandSIMStatus { Status = WwanSimStatus.SIM_STATUS_UNKNOWN };
                        if (e.Message == OperationResults.Success)
                        {
                            _simStatus.PINEnabled = false;
                            SMTraceUtility.Info(TraceLevel.Info, "[ToggleIsPinEnabledAsync]: Set PINEnabled=false");
                            if (_pinCheckDisabled != null)
                                _pinCheckDisabled(this, EventArgs.Empty);
                        }
                        else
                        {
                            _simStatus.PINEnabled = true;
                            SMTraceUtility.Info(TraceLevel.Info, "[ToggleIsPinEnabledAsync]: Set PINEnabled=true");
                            if (_pinCheckDisableFailed != null)
                                _pinCheckDisableFailed(this, new GenericEventArgs<CM_ERROR>(op.NotificationArgs.ErrorID));
                        }
                        if (onFinish != null)
                            onFinish(op.NotificationArgs, e);
                    }, false, null);
            }
        }

        public ResponseResult ChangePin(string OldPin, string NewPin)
        {
            // The command type comes from the ProfileAction.ChangeCode name, and the old and new
            // codes travel in BroadbandChangeCode.
            var command = new SMApplicationMessage
                              {
                                  TypeId = ProfileAction.ChangeCode.ToString()
                              };
            var parameters = new BroadbandChangeCode { OldCode = OldPin, NewCode = NewPin };
            command.Param = parameters;
            var status = SubmitCommand(ref command);
            // Null means submission failed. On success the service's Result is returned as is,
            // which may itself be null.
            return (status != CommandStatus.Success ? null : command.Result);
        }

        public void ChangePinAsync(string oldPin, string newPin,
              GenericEventHandler<OperationResults> onFinished,
              bool showProgressWindow, object owner)
        {
            ChangePinOperation.Invoke(oldPin, newPin, this, (sender, e) =>
                    {
                        var op = sender as ChangePinOperation;
                        // onFinished is skipped when the sender is not a ChangePinOperation.
                        if (onFinished != null && op != null)
                            onFinished(op.NotificationArgs, e);
                    },
                    showProgressWindow, owner);
        }

        #endregion

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // A WWANEvent is recognised by the notification object's type before any TypeId string
            // is checked. Each message takes at most one branch below.
            var wwanEvent = notificationMessage.Notification as WWANEvent;
            if (wwanEvent != null)
            {
                ProcessWwanEvent(wwanEvent);
            }
            else if (notificationMessage.Notification is WWANError)
            {
                var error = notificationMessage.Notification as WWANError;
                // The device state is refreshed only when WwanError has subscribers; without any,
                // the error is dropped.
                if (_wwanError != null)
                {
                    _wwanError(this, new GenericEventArgs<WWANError>(error));
                    RefreshDeviceState();
                }
            }
            else if (notificationMessage.TypeId == "WwanScan")
            {
                if (_networkScanDone != null)
                    _networkScanDone(this, new GenericEventArgs<List<WwanNetworkInfo>>(notificationMessage.Params.ConvertAll(SMApplicationMessage.Converter<WwanNetworkInfo>)));
            }
            else if (notificationMessage.TypeId == "SIMStatusNotification")
            {
                // The cache takes the cast result, which is null when Param is of another type,
                // and subscribers receive that same value.
                _simStatus = notificationMessage.Param as BroadbandSIMStatus;
                if (_simStatusChecked != null)
                    _simStatusChecked(this, new GenericEventArgs<BroadbandSIMStatus>(_simStatus));
            }
            else if (notificationMessage.TypeId == "SendSMSNotification")
            {
                if (_sendSmsResponse != null)
                    _sendSmsResponse(this, new GenericEventArgs<BroadbandSendSMSResponse>(notificationMessage.Notification as BroadbandSendSMSResponse));
            }
            else if (notificationMessage.TypeId == "BroadbandActivationReminder")
            {
                // Activation reminders are dropped while the device is not enabled.
                if (Enabled && _activationReminder != null)
                    _activationReminder(this, new GenericEventArgs<BroadbandActivationInfo>(notificationMessage.Param as BroadbandActivationInfo));
            }
            else if (notificationMessage.TypeId == "SMSMessageStoreReady")
            {
                // Only a ConnectionLogResponse payload is forwarded, and only its FileName.
                var response = notificationMessage.Param as ConnectionLogResponse;
                if (response != null && _smsMessageStoreReady != null)
                    _smsMessageStoreReady(this, new GenericEventArgs<string>(response.FileName));
            }
            else if (notificationMessage.TypeId == "SIMContacts")
            {
                if (_simContactsReceived != null)
                    _simContactsReceived(this, new GenericEventArgs<List<SIMContact>>(notificationMessage.Params.ConvertAll(SMApplicationMessage.Converter<SIMContact>)));
            }
            else if (notificationMessage.TypeId == "FirmwareChangeSucceeded")
            {
                var imageInfo = notificationMessage.Param as WWANImageInfo;
                if (imageInfo != null)
                {
                    SMTraceUtility.Info(TraceLevel.Info, String.Format("[Firmware] : Changed to '{0}'", imageInfo.Carrier));
                    // Success and failure both clear IsAutoswitchingFirmware.
                    // AutoFirmwareChangeStarted sets it, and UpdateDefaultCommand uses it to hold
                    // back the select-carrier command.
                    IsAutoswitchingFirmware = false;
                    if (_firmwareChangeSucceeded != null)
                    {
                        _firmwareChangeSucceeded(this, new GenericEventArgs<WWANImageInfo>(imageInfo));
                    }
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "object 'Param' must be of type 'WWANImageInfo'");
                }
            }
            else if (notificationMessage.TypeId == "FirmwareChangeFailed")
            {
                var imageInfo = notificationMessage.Param as WWANImageInfo;
                if (imageInfo != null)
                {
                    IsAutoswitchingFirmware = false;
                    if (_firmwareChangeFailed != null)
                    {
                        _firmwareChangeFailed(this, new GenericEventArgs<WWANImageInfo>(imageInfo));
                    }
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "object 'Param' must be of type 'WWANImageInfo'");
                }
            }
            else if (notificationMessage.TypeId == "FirmwareChangeStarted")
            {
                var imageInfo = notificationMessage.Param as WWANImageInfo;
                if (imageInfo != null)
                {
                    if (_firmwareChangeStarted != null)
                        _firmwareChangeStarted(this, new GenericEventArgs<WWANImageInfo>(imageInfo));
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "object 'Param' must be of type 'WWANImageInfo'");
                }
            }
            else if (notificationMessage.TypeId == "AutoFirmwareChangeStarted")
            {
                var imageInfo = notificationMessage.Param as WWANImageInfo;
                if (imageInfo != null)
                {
                    IsAutoswitchingFirmware = true;
                    if (_firmwareAutoChangeStarted != null)
                        _firmwareAutoChangeStarted(this, new GenericEventArgs<WWANImageInfo>(imageInfo));
                }
                else
                {
                    SMTraceUtility.Trace(TraceLevel.Warning, "object 'Param' must be of type 'WWANImageInfo'");
                }
            }
            // The base receives every notification, after any handling above.
            base.ProcessServiceNotification(notificationMessage);
        }

        public void GetSimContacts(bool cacheEnabled,
                               GenericEventHandler<List<SIMContact>> onFinished, bool showProgressWindow,
                               object owner)
        {
            // The cacheEnabled flag goes straight to the operation class.
            GetSimContactsOperation.Invoke(cacheEnabled, this, onFinished, showProgressWindow, owner);
        }

        protected override bool CoerceDeviceState(ref PelsaTor.Presentation.BaseDeviceState newState)
        {
            // logging:
            SMTraceUtility.Info(TraceLevel.Info, string.Format("[DEVICE STATE CHANGED]: {0}", newState.State));

            // Anything other than a WwanDeviceState is rejected with false before any change.
            var castedNewState = newState as WwanDeviceState;

            if (castedNewState == null)
            {
                SMTraceUtility.Trace(TraceLevel.Warning, "object 'newState' must be of Type 'WwanDeviceState'");
                return false;
            }

            // Doze is true only in BASE_CONNECTED and is recomputed for every new state.
            castedNewState.Doze = castedNewState.State == PhysicalState.WWAN_STATE_BASE_CONNECTED;

            if (castedNewState.State == PhysicalState.WWAN_STATE_SEARCHING || castedNewState.State == PhysicalState.WWAN_STATE_NO_SERVICE)
            {
                // While searching or without service the carrier name is blanked. This change then
                // shows up as a network change in WwanDeviceController_DeviceStateChanged.
                castedNewState.Carrier = string.Empty;
            }
            // Before, in some cases, the new state is overried by the old state.
            // but the old state may be string.empty or typedefaul
            // the cached DeviceState field was then lost..
            if (castedNewState.WwanTechnologyType == WwanTechnologyType.Undefined)
                castedNewState.WwanTechnologyType = DeviceState.WwanTechnologyType;
            // An undefined technology type or empty protocol in the new state is filled from the
            // current DeviceState, so a partial update keeps the known values.
            if (string.IsNullOrEmpty(castedNewState.Protocol) && !string.IsNullOrEmpty(DeviceState.Protocol))
                castedNewState.Protocol = DeviceState.Protocol;

            SMTraceUtility.Info(TraceLevel.Info, string.Format("[WwanTechnologyType CHANGED]: {0}", castedNewState.WwanTechnologyType));
            SMTraceUtility.Info(TraceLevel.Info, string.Format("[Protocol CHANGED]: {0}", castedNewState.Protocol));
            if (string.IsNullOrEmpty(castedNewState.Protocol))
                castedNewState.Protocol = DeviceState.Protocol;

            bool result = true;

            // Both helpers are asked even if the first refuses, so each can adjust the state. A
            // refusal by either one makes the result false.
            if (_radioProperties != null)
            {
                if (!_radioProperties.CoerceDeviceState(newState))
                    result = false;
            }
            if (_networkProperties != null)
            {
                if (!_networkProperties.CoerceDeviceState(newState))
                    result = false;
            }

            return result;
        }

        private void ProcessWwanEvent(WWANEvent wwanEvent)
        {
            try
            {
                // Each case updates DeviceState through UpdateDeviceStateField or
                // UpdateDeviceStateFields, and then raises the matching event.
                switch (wwanEvent.EventID)
                {
                    case ConnectionManagerEvent.CONNMGR_EVENT_RSSI:
                        // The signal level and raised event only change when the reported value
                        // differs from the stored one, so repeated equal readings raise nothing.
                        if (DeviceState.SignalLevel != wwanEvent.NumberParam)
                        {
                            UpdateDeviceStateField("SignalLevel", wwanEvent.NumberParam);

                            if (_signalLevelChanged != null)
                                _signalLevelChanged(this, new SignalLevelChangedEventArgs(DeviceState.SignalLevel));
                        }
                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_RSS:
                        if (DeviceState.SignalRSSI != wwanEvent.NumberParam)
                        {
                            UpdateDeviceStateField("SignalRSSI", wwanEvent.NumberParam);

                            if (_rssiLevelChanged != null)
                                _rssiLevelChanged(this, new SignalLevelChangedEventArgs(DeviceState.SignalRSSI));
                        }
                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_NEW_SMS:
                        SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController CONNMGR_EVENT_NEW_SMS BEGIN NumberParam=" + wwanEvent.NumberParam);
                        // NewTextSms is stored as NumberParam > 0, and NewSms is raised only for a
                        // positive count.
                        UpdateDeviceStateField("NewTextSms", wwanEvent.NumberParam > 0, false);

                        if (wwanEvent.NumberParam > 0 && _newSms != null)
                        {
                            SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController CONNMGR_EVENT_NEW_SMS RAISED event");
                            _newSms(this, EventArgs.Empty);
                        }
                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_NETWORK_CHANGE:
                        // NumberParam is cast straight to NetworkStatus and StringParam is the
                        // network name. UpdateRoamingState decides whether anything changed.
                        var st = (NetworkStatus)wwanEvent.NumberParam;
                        SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;ProcessWwanEvent;CONNMGR_EVENT_NETWORK_CHANGE; status={0}; StringParam={1} ", st, wwanEvent.StringParam));
                
                        var wwanRoamingState = new WwanRoamingState(st, wwanEvent.StringParam);
                
                        SMTraceUtility.Info(TraceLevel.Info, "Called UpdateRoamingState(wwanRoamingState)");
                        UpdateRoamingState(wwanRoamingState);
                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_NETWORK_ROAMING:                    
                        // A roaming event always means registered and roaming, whatever
                        // NumberParam holds.
                        wwanRoamingState = new WwanRoamingState(NetworkStatus.HandsetStatusRegRoaming, wwanEvent.StringParam);
                        SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;ProcessWwanEvent;CONNMGR_EVENT_NETWORK_ROAMING; NetworkStatus.HandsetStatusRegRoaming; wwanEvent.StringParam={0} ", wwanEvent.StringParam));
                        
                        SMTraceUtility.Info(TraceLevel.Info, "Called UpdateRoamingState(wwanRoamingState)");
                        UpdateRoamingState(wwanRoamingState);
                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_WCDMA_TECH:
                        // Enum.Parse accepts the number's text, so the protocol value is taken
                        // from NumberParam as a WwanProtocol.
                        var wwanTechnology = new WwanTechnology(((WwanProtocol)(System.Enum.Parse(typeof(WwanProtocol), wwanEvent.NumberParam.ToString()))));

                        if (DeviceState.Protocol != wwanTechnology.ProtocolName || DeviceState.WwanTechnologyType != wwanTechnology.Technology)
                        {
                            var dict = new Dictionary<string, object>
                             {
                                 {"Protocol", wwanTechnology.ProtocolName},
                                 {"WwanTechnologyType", wwanTechnology.Technology}
                             };

                            // Protocol and technology type are written in one call, and
                            // ServiceProtocolChanged fires only when either one differed.
                            UpdateDeviceStateFields(dict, false);

                            if (_serviceProtocolChanged != null)
                                _serviceProtocolChanged(this, new WwanServiceProtocolChangedEventArgs(wwanTechnology));
                        }

                        break;

                    case ConnectionManagerEvent.CONNMGR_EVENT_SIM_STATUS:
                        if (String.IsNullOrEmpty(wwanEvent.StringParam))
                        {
                            SMTraceUtility.Info(TraceLevel.Info, "[WwanEvent] : CONNMGR_EVENT_SIM_STATUS with empty StringParam");
                            // An empty payload leaves the method at once; the retry counters keep
                            // their values.
                            return;
                        }

                        // The payload is parsed only when PinPukRetriesDelivered has subscribers.
                        // Without them the cached retry counts do not change.
                        if (_pinPukRetriesDelivered != null)
                        {
                            try
                            {
                                // The payload has the form "pin:puk", for example "3:10" giving 3
                                // PIN and 10 PUK retries. A missing colon or non-numeric text
                                // throws and ends up in the catch below.
                                string[] retries = wwanEvent.StringParam.Trim().Split(new char[] { ':' });
                                _pinRetries = Convert.ToInt32(retries[0]);
                                _pukRetries = Convert.ToInt32(retries[1]);
                                SMTraceUtility.Info(TraceLevel.Info, string.Format("[CONNMGR_EVENT_SIM_STATUS]: PinRetries = {0}, PukRetries = {1}", _pinRetries, _pukRetries));
                                if (_pinPukRetriesDelivered != null)
                                    _pinPukRetriesDelivered(this, new GenericEventArgs<PinPukRetries>(new PinPukRetries(_pinRetries, _pukRetries)));
                            }
                            catch (Exception ex)
                            {
                                SMTraceUtility.Trace(TraceLevel.Fatal, string.Format("[WwanEvent] : CONNMGR_EVENT_SIM_STATUS exception : {0}", SMTraceUtility.FormatException(ex)));

                                // rethrow exception in main thread, hope the main thread catches it, for our higher purpuse
                                Manager.RethrowExceptionInApplicationThread(ex);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // rethrow exception in main thread, hope the main thread catches it, for our higher purpuse
                Manager.RethrowExceptionInApplicationThread(ex);
            }

        }

        private void UpdateRoamingState(WwanRoamingState wwanRoamingState)
        {
            // Nothing happens when both the roaming flag and the network name match the current
            // state.
            if (DeviceState.Roaming == wwanRoamingState.IsRoaming && DeviceState.Carrier == wwanRoamingState.NetworkName)
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;UpdateRoamingState ;DeviceState.Roaming==wwanRoamingState.IsRoaming={0};DeviceState.Carrier==wwanRoamingState.NetworkName={1} ", DeviceState.Roaming, DeviceState.Carrier));
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;UpdateRoamingState;return");
                return;
            }

            // Roaming is always written. Carrier is added only when a name arrived, so an empty
            // name keeps the previous carrier, and while roaming it also writes a warning.
            var dict = new Dictionary<string, object> { { "Roaming", wwanRoamingState.IsRoaming } };

            if (wwanRoamingState.IsRoaming)
            {
                if (string.IsNullOrEmpty(wwanRoamingState.NetworkName))
                {
                    SMTraceUtility.Info(TraceLevel.Warning, "WwanDeviceController:UpdateRoamingState; WWAN_EVENT (CONNMGR_EVENT_NETWORK_ROAMING) : Missing roaming network name");
                }
                else
                {
                    dict.Add("Carrier", wwanRoamingState.NetworkName);
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;UpdateRoamingState;added wwanRoamingState.NetworkName as carrier to collection"));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(wwanRoamingState.NetworkName))
                {
                    dict.Add("Carrier", wwanRoamingState.NetworkName);
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;UpdateRoamingState;IsRoaming=false;added wwanRoamingState.NetworkName as carrier to collection"));
                }
            }

            SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;UpdateRoamingState;Network or Roaming Changed. Carrier = '{0}' Network Status = {1}", wwanRoamingState.NetworkName, wwanRoamingState.State));

            SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;UpdateRoamingState;UpdateDeviceStateFields");
            // The state is updated before the override reads DeviceState, so the override sees the
            // new roaming flag and carrier.
            UpdateDeviceStateFields(dict, false);

            var info = GetTeliaSoneraRoamingOverride(new ServiceProviderInfo(DeviceState.Carrier, DeviceState.Roaming));

            // The reported status is always RegRoaming or RegHome, never a searching or unknown
            // status, unlike the mapping in the state change handler.
            var status = info.Roaming ? NetworkStatus.HandsetStatusRegRoaming : NetworkStatus.HandsetStatusRegHome;
            SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;UpdateRoamingState;status={0};because info.Roaming={1};DeviceState.Carrier={2}; DeviceState.Roaming={3}", status, info.Roaming, DeviceState.Carrier, DeviceState.Roaming));
            if (_networkChanged != null)
            {
                _networkChanged(this, new WwanNetworkChangedEventArgs(new WwanRoamingState(status, info.Carrier)));
            }
        }

        /// <summary>
        /// A struct, so the override changes only its own copy; the caller's argument is not
        /// changed.
        /// </summary>
        private struct ServiceProviderInfo
        {
            public string Carrier;
            public bool Roaming;

            public ServiceProviderInfo(string carrier, bool roaming)
            {
                Carrier = carrier;
                Roaming = roaming;
            }
        }


        private ServiceProviderInfo GetTeliaSoneraRoamingOverride(ServiceProviderInfo initialInfo)
        {
            // DeviceState and DeviceInfo getters never return null, so in practice the checks
            // below decide the result.
            if (DeviceState == null || DeviceInfo == null)
            {
                SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;IsNull(DeviceState)= {0};IsNull(DeviceInfo)={1}", DeviceState == null, DeviceInfo == null));
                SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;return parameter initialInfo;initialInfo.Roaming={0}, initialInfo.Carrier={1}", initialInfo.Roaming, initialInfo.Carrier));
                return initialInfo;
            }

            // While uninitialized, initializing or released, the input is returned unchanged.
            switch (DeviceState.State)
            {
                case PhysicalState.WWAN_STATE_UNINITIALIZED:
                case PhysicalState.WWAN_STATE_INITIALIZING:
                case PhysicalState.WWAN_STATE_DEVICE_RELEASED:
                    SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;return parameter initialInfo;initialInfo.Roaming={0}, initialInfo.Carrier={1};because DeviceState.State={2}", initialInfo.Roaming, initialInfo.Carrier, DeviceState.State));
                    return initialInfo;
            }

            // Without an IMSI nothing can be matched, so the input comes back as is.
            if (String.IsNullOrEmpty(DeviceInfo.IMSI))
            {
                SMTraceUtility.Info(TraceLevel.Info, "WwanDeviceController;GetTeliaSoneraRoamingOverride;CDMA Technology or Network info not ready");
                SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;return parameter initialInfo;initialInfo.Roaming={0}, initialInfo.Carrier={1};because IsNullOrEmpty(this.DeviceInfo.IMSI)", initialInfo.Roaming, initialInfo.Carrier));
                return initialInfo;
            }

            SMTraceUtility.Info(TraceLevel.Info, string.Format("Detecting Sweden network sharing, Raw State='{0}', IMSI='{1}', Carrier='{2}', Protocol='{3}', Roaming='{4}'", DeviceState.State, DeviceInfo.IMSI, initialInfo.Carrier, DeviceState.Protocol, initialInfo.Roaming));

            // Only roaming reports can be overridden; a home report is returned unchanged.
            if (!initialInfo.Roaming)
            {
                SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;return parameter initialInfo;initialInfo.Roaming={0}, initialInfo.Carrier={1};because initialInfo.Roaming=false", initialInfo.Roaming, initialInfo.Carrier));
                return initialInfo;
            }

            // Spaces are removed and the name is upper-cased before matching, so "Sweden 3G"
            // becomes "SWEDEN3G" and matches for either IMSI prefix. The carrier must be non-null
            // here.
            var carrierNoSpaceUpper = initialInfo.Carrier.Replace(" ", "").ToUpper();
            var isSweden3G = carrierNoSpaceUpper == "SWEDEN3G";
            SMTraceUtility.Info(TraceLevel.Info, String.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;isSweden3G={0}", isSweden3G));

            bool doOverride = false;
            // An IMSI starting with "24001" plus a matching carrier name turns the report into a
            // fixed home carrier with Roaming false.
            if (DeviceInfo.IMSI.StartsWith("24001") 
                && (isSweden3G || carrierNoSpaceUpper.Contains("TELIA")))
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;DeviceInfo.IMSI.StartsWith(TeliaSwedenImsiStart);TeliaSwedenImsiStart={0};DeviceInfo.IMSI={1}", "24001", DeviceInfo.IMSI));
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;carrierNoSpaceUpper.Contains(TeliaUpper)={0};carrierNoSpaceUpper={1};TeliaUpper={2}", carrierNoSpaceUpper.Contains("TELIA"), carrierNoSpaceUpper, "TELIA"));
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;set initialInfo:Carrier = {0};Roaming = false;doOverride = true", "Telia S"));
                initialInfo.Carrier = "Telia S";
                initialInfo.Roaming = false;
                doOverride = true;
            }
            else if (DeviceInfo.IMSI.StartsWith("24007")
                && (isSweden3G || carrierNoSpaceUpper.Contains("TELE2")))
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;DeviceInfo.IMSI.StartsWith(Tele2SwedenImsiStart);Tele2SwedenImsiStart={0};DeviceInfo.IMSI={1}", "24007", DeviceInfo.IMSI));
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;carrierNoSpaceUpper.Contains(Tele2Upper)={0};carrierNoSpaceUpper={1};Tele2Upper={2}", carrierNoSpaceUpper.Contains("TELE2"), carrierNoSpaceUpper, "TELE2"));
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;set initialInfo:Carrier = {0};Roaming = false;doOverride = true", "Tele2"));
                initialInfo.Carrier = "Tele2";
                initialInfo.Roaming = false;
                doOverride = true;
            }

            if (doOverride)
            {
                SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;Applied Override, Carrier='{0}', Roaming='{1}'", initialInfo.Carrier, initialInfo.Roaming));
            }

            SMTraceUtility.Info(TraceLevel.Info, string.Format("WwanDeviceController;GetTeliaSoneraRoamingOverride;return parameter initialInfo;initialInfo.Roaming={0}, initialInfo.Carrier={1};returns because end of method", initialInfo.Roaming, initialInfo.Carrier));
            return initialInfo;
        }

        protected override List<PelsaTor.Common.MessageType> SubscribeForNotifications()
        {
            // Subscribing for device controller notifications
            var list = new List<MessageType>(new[]
                                  {
                                      MessageType.WWAN_EVENT,
                                      MessageType.ResponseResult,
                                      MessageType.WWAN_Error,
                                      MessageType.SendSMSNotification,
                                      MessageType.BroadbandActivationReminder,
                                      MessageType.WwanScan,
                                      MessageType.SIMStatusNotification,
                                      MessageType.SIMContacts,
                                      MessageType.SMSMessageStoreready, // mended: handled below but was not subscribed
                                      MessageType.FirmwareChangeSucceeded,
                                      MessageType.FirmwareChangeFailed,
                                      MessageType.FirmwareChangeStarted,
                                      MessageType.AutoFirmwareChangeStarted
                                  });
            // The helpers' notification types are added to the controller's own list, so all three
            // helpers must already exist; the constructor creates them.
            list.AddRange(_networkProperties.SubscribeForNotifications());
            list.AddRange(_powerProperties.SubscribeForNotifications());
            list.AddRange(_radioProperties.SubscribeForNotifications());

            return list;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            // Gives the base a WwanDeviceState, so later casts of the device state to
            // WwanDeviceState work.
            return new WwanDeviceState();
        }

        #region Track Activation

        /// <summary>
        /// Created on the first TrackActivation call with that call's carrier, then reused with the
        /// carrier passed on each later call.
        /// </summary>
        WwanActivationTrackingManager wwanActivationTrackingManager;
        
        private void TrackActivation()
        {
            // Non-GOBI devices are tracked under the fixed NON_GOBI_CARRIER_KEY. GOBI devices use
            // the current image's carrier and are skipped if no image info has been read.
            string carrier = NON_GOBI_CARRIER_KEY;
            if (IsGOBI)
            {
                if (CurrentCarrierImageInfo == null)
                {
                    SMTraceUtility.Info(TraceLevel.Error, "Missing CurrentCarrierImageInfo");
                    return;
                }
                carrier = CurrentCarrierImageInfo.Carrier;
            }

            if (wwanActivationTrackingManager == null)
            {
                wwanActivationTrackingManager = new WwanActivationTrackingManager(
                   carrier);
            }
            wwanActivationTrackingManager.TrackActivation(DeviceInfo, carrier);
        }
        
        #endregion

        #region Helper to update StateCommand
        // The state command that will be executed when command is issued from GUI

        private void UpdateDefaultCommand()
        {
            SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand: Updating command for " + GetType().Name + ". DeviceState =" + DeviceState.State);

            // Checks run in priority order and the first match wins. For example, a device that is
            // connected with a locked SIM gets DisconnectCommand.
            if (NetworkProperties.IsConnected)
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand NetworkProperties.IsConnected(DisconnectCommand)=" + NetworkProperties.IsConnected);
                ActiveStateCommand = new DisconnectCommand(this);
            }
            else if (CanActivate)
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand CanActivate(ActivateWwanCommand)=" + CanActivate);
                ActiveStateCommand = ActivateWwanCommand.Command;
            }
            else if (IsSimLocked)
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand IsSimLocked(UnlockWwanCommand)=" + IsSimLocked);
                ActiveStateCommand = UnlockWwanCommand.Command;
            }
            else if (IsSimBlocked)
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand IsSimBlocked(UnblockWwanCommand)=" + IsSimBlocked);
                ActiveStateCommand = UnblockWwanCommand.Command;
            }
            else if (NetworkProperties.IsConnecting)
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand NetworkProperties.IsConnecting(CancelConnectCommand)=" + NetworkProperties.IsConnecting);
                ActiveStateCommand = CancelConnectCommand.Command;
            }
            else if ((!IsFirmwarePresent || !IsSimPresent) && !IsAutoswitchingFirmware)
            {
                SMTraceUtility.Info(TraceLevel.Info, String.Format("UpdateDefaultCommand (!IsFirmwarePresent={0}||!IsSimPresent={1})&&!IsAutoswitchingFirmware={2}(SelectCarrierCommand)",!IsFirmwarePresent,!IsSimPresent, !IsAutoswitchingFirmware));
                ActiveStateCommand = SelectCarrierCommand.Command;
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Info, "UpdateDefaultCommand default(ConnectTechnologyProfileCommand)=");
                // This and DisconnectCommand are new objects per call; the others are shared
                // static instances. The setter keeps the existing instance whenever the type is
                // unchanged.
                ActiveStateCommand = new ConnectTechnologyProfileCommand(this);
            }
        }
        #endregion

        /// <summary>
        /// Fixed service mode choices offered for CDMA devices.
        /// </summary>
        public readonly ServiceModeEnum[] ServiceModeListCDMA = new[] { ServiceModeEnum.Automatic, ServiceModeEnum.Evdo, ServiceModeEnum.OneXCDMA };
        /// <summary>
        /// Fixed service mode choices offered for GSM devices.
        /// </summary>
        public readonly ServiceModeEnum[] ServiceModeListGSM = new[] { ServiceModeEnum.Automatic, ServiceModeEnum.Low, ServiceModeEnum.High };

        #region --fields--
        /// <summary>
        /// Created in the constructor, disposed in Close. CoerceDeviceState still checks the radio
        /// and network helpers for null before use.
        /// </summary>
        private NetworkProperties _networkProperties;
        private RadioProperties _radioProperties;
        private PowerProperties _powerProperties;
        private WwanActivation _activation;
        /// <summary>
        /// Created once in the constructor, started in OnInitialize and stopped in Close.
        /// </summary>
        private readonly SmsController _smsController;
        /// <summary>
        /// True only between a profile creation by the manager and the next uninitialized or
        /// released state. It lets GetCarrierImageInfoList work during INITIALIZING.
        /// </summary>
        private bool _isRefreshingProfiles;
        /// <summary>
        /// PIN and PUK retry counts, shared by the property setters and the SIM status event
        /// parser.
        /// </summary>
        private int _pinRetries;
        private int _pukRetries;
        /// <summary>
        /// The device's hardware ID string. All device-family checks match substrings of it.
        /// </summary>
        private string _pid;
        private string _useridforauthentication;
        private string _userpasswordforauthentication;
        private AutoResetEvent _smsWaitEvent;
        /// <summary>
        /// Starts false and is read only by IsDeviceReadyToSelectCarrier and its trace.
        /// </summary>
        private bool _hasGobiDeviceImageList; // will be updated in UpdateGobiDeviceImageListFlag()

        // The current executing technology switch operation
        public object CurrentFirmwareSwitchingOperation;

        #endregion
        /// <summary>
        /// Created and started only for IsGOBI devices in OnInitialize.
        /// </summary>
        private FirmwareAutoSwitchOperation _firmwareAutoSwitchOperation;

        #region --SIGNALS--
        /// <summary>
        /// Backing delegates for the events below. Each is raised by checking for null and then
        /// invoking it. The protected ones are also open to derived controllers.
        /// </summary>
        protected GenericEventHandler<PinPukRetries> _pinPukRetriesDelivered;
        protected GenericEventHandler<List<SIMContact>> _simContactsReceived;
        protected GenericEventHandler<string> _smsMessageStoreReady;

        protected EventHandler _activeStateCommandChanged;
        private GenericEventHandler<BroadbandActivationInfo> _activationReminder;

        private EventHandler<SignalLevelChangedEventArgs> _signalLevelChanged;
        private EventHandler<SignalLevelChangedEventArgs> _rssiLevelChanged;
        private EventHandler _newSms;
        private EventHandler<WwanNetworkChangedEventArgs> _networkChanged;
        private EventHandler<WwanServiceProtocolChangedEventArgs> _serviceProtocolChanged;
        private GenericEventHandler<List<WwanNetworkInfo>> _networkScanDone;
        private GenericEventHandler<BroadbandSIMStatus> _simStatusChecked;
        private GenericEventHandler<WWANError> _wwanError;
        private GenericEventHandler<BroadbandSendSMSResponse> _sendSmsResponse;
        private EventHandler _pinCheckEnabled;
        private GenericEventHandler<CM_ERROR> _pinCheckEnableFailed;
        private EventHandler _pinCheckDisabled;
        private GenericEventHandler<CM_ERROR> _pinCheckDisableFailed;
        private EventHandler _simLocked;
        private EventHandler _simBlocked;
        private EventHandler _simUnlocked;
        private GenericEventHandler<CM_ERROR> _simUnlockFailed;
        private EventHandler _simUnblocked;
        private GenericEventHandler<CM_ERROR> _simUnblockFailed;
        private EventHandler _simInserted;
        private EventHandler _simRemoved;
        private EventHandler _noService;
        protected GenericEventHandler<WWANImageInfo> _firmwareAutoChangeStarted;
        protected EventHandler _providerUpdated;
        protected GenericEventHandler<WWANImageInfo> _firmwareChangeStarted;
        protected GenericEventHandler<WWANImageInfo> _firmwareChangeSucceeded;
        protected GenericEventHandler<WWANImageInfo> _firmwareChangeFailed;
        private EventHandler _deviceDataUpdated;
        private GenericEventHandler<DeviceStateTransitPair> _baseProfileChanged;
        private GenericEventHandler<WWANImageInfo> _firmwareChanged;
        protected EventHandler _currentCarrierImageChanged;

        /// <summary>
        /// Internal event; its subscribers decide whether ProcessWwanEvent parses SIM status
        /// payloads at all.
        /// </summary>
        internal event GenericEventHandler<PinPukRetries> PinPukRetriesDelivered
        {
            add { _pinPukRetriesDelivered += value; }
            remove { _pinPukRetriesDelivered -= value; }
        }
        public event GenericEventHandler<List<SIMContact>> SimContactsReceived
        {
            add { _simContactsReceived += value; }
            remove { _simContactsReceived -= value; }
        }
        /// <summary>
        /// Raised only for SMSMessageStoreReady notifications whose payload is a
        /// ConnectionLogResponse.
        /// </summary>
        internal event GenericEventHandler<string> SmsMessageStoreReady
        {
            add { _smsMessageStoreReady += value; }
            remove { _smsMessageStoreReady -= value; }
        }


        /// <summary>
        /// Fires only when ActiveStateCommand changes to a command of a different type.
        /// </summary>
        public event EventHandler ActiveStateCommandChanged
        {
            add { _activeStateCommandChanged += value; }
            remove { _activeStateCommandChanged -= value; }
        }
        public event GenericEventHandler<BroadbandActivationInfo> ActivationReminder
        {
            add { _activationReminder += value; }
            remove { _activationReminder -= value; }
        }

        public event EventHandler<SignalLevelChangedEventArgs> SignalLevelChanged
        {
            add { _signalLevelChanged += value; }
            remove { _signalLevelChanged -= value; }
        }
        public event EventHandler<SignalLevelChangedEventArgs> SignalRssiLevelChanged
        {
            add { _rssiLevelChanged += value; }
            remove { _rssiLevelChanged -= value; }
        }
        internal event EventHandler NewSms
        {
            add { _newSms += value; }
            remove { _newSms -= value; }
        }
        /// <summary>
        /// Raised from both the device state handler and UpdateRoamingState, each time with the
        /// roaming override applied.
        /// </summary>
        public event EventHandler<WwanNetworkChangedEventArgs> NetworkChanged
        {
            add { _networkChanged += value; }
            remove { _networkChanged -= value; }
        }
        public event EventHandler<WwanServiceProtocolChangedEventArgs> ServiceProtocolChanged
        {
            add { _serviceProtocolChanged += value; }
            remove { _serviceProtocolChanged -= value; }
        }

        public event GenericEventHandler<List<WwanNetworkInfo>> NetworkScanDone
        {
            add { _networkScanDone += value; }
            remove { _networkScanDone -= value; }
        }
        public event GenericEventHandler<BroadbandSIMStatus> SimStatusChecked
        {
            add { _simStatusChecked += value; }
            remove { _simStatusChecked -= value; }
        }
        /// <summary>
        /// Having a subscriber here also makes WWANError notifications trigger RefreshDeviceState.
        /// </summary>
        public event GenericEventHandler<WWANError> WwanError
        {
            add { _wwanError += value; }
            remove { _wwanError -= value; }
        }
        internal event GenericEventHandler<BroadbandSendSMSResponse> SendSmsResponse
        {
            add { _sendSmsResponse += value; }
            remove { _sendSmsResponse -= value; }
        }
        public event EventHandler PinCheckEnabled
        {
            add { _pinCheckEnabled += value; }
            remove { _pinCheckEnabled -= value; }
        }
        public event GenericEventHandler<CM_ERROR> PinCheckEnableFailed
        {
            add { _pinCheckEnableFailed += value; }
            remove { _pinCheckEnableFailed -= value; }
        }
        public event EventHandler PinCheckDisabled
        {
            add { _pinCheckDisabled += value; }
            remove { _pinCheckDisabled -= value; }
        }
        public event GenericEventHandler<CM_ERROR> PinCheckDisableFailed
        {
            add { _pinCheckDisableFailed += value; }
            remove { _pinCheckDisableFailed -= value; }
        }
        public event EventHandler SimLocked
        {
            add { _simLocked += value; }
            remove { _simLocked -= value; }
        }
        public event EventHandler SimBlocked
        {
            add { _simBlocked += value; }
            remove { _simBlocked -= value; }
        }
        public event EventHandler SimUnlocked
        {
            add { _simUnlocked += value; }
            remove { _simUnlocked -= value; }
        }
        public event GenericEventHandler<CM_ERROR> SimUnlockFailed
        {
            add { _simUnlockFailed += value; }
            remove { _simUnlockFailed -= value; }
        }
        public event EventHandler SimUnblocked
        {
            add { _simUnblocked += value; }
            remove { _simUnblocked -= value; }
        }
        public event GenericEventHandler<CM_ERROR> SimUnblockFailed
        {
            add { _simUnblockFailed += value; }
            remove { _simUnblockFailed -= value; }
        }
        public event EventHandler SimInserted
        {
            add { _simInserted += value; }
            remove { _simInserted -= value; }
        }

        public event EventHandler SimRemoved
        {
            add { _simRemoved += value; }
            remove { _simRemoved -= value; }
        }

        public event EventHandler NoService
        {
            add { _noService += value; }
            remove { _noService -= value; }
        }
        /// <summary>
        /// Raised on AutoFirmwareChangeStarted, at the point where IsAutoswitchingFirmware becomes
        /// true.
        /// </summary>
        public event GenericEventHandler<WWANImageInfo> FirmwareAutoChangeStarted
        {
            add { _firmwareAutoChangeStarted += value; }
            remove { _firmwareAutoChangeStarted -= value; }
        }
        /// <summary>
        /// Raised on provider XML changes, power on/off changes between states, and broadband
        /// settings changes.
        /// </summary>
        public event EventHandler ProviderUpdated
        {
            add { _providerUpdated += value; }
            remove { _providerUpdated -= value; }
        }
        public event GenericEventHandler<WWANImageInfo> FirmwareChangeStarted
        {
            add { _firmwareChangeStarted += value; }
            remove { _firmwareChangeStarted -= value; }
        }
        public event GenericEventHandler<WWANImageInfo> FirmwareChangeSucceeded
        {
            add { _firmwareChangeSucceeded += value; }
            remove { _firmwareChangeSucceeded -= value; }
        }
        public event GenericEventHandler<WWANImageInfo> FirmwareChangeFailed
        {
            add { _firmwareChangeFailed += value; }
            remove { _firmwareChangeFailed -= value; }
        }
        /// <summary>
        /// Raised after refreshes by Refresh, the physical state and device info handlers, and the
        /// profile-created handler.
        /// </summary>
        public event EventHandler DeviceDataUpdated
        {
            add { _deviceDataUpdated += value; }
            remove { _deviceDataUpdated -= value; }
        }
        /// <summary>
        /// Carries the current DeviceState as both halves of the pair. Subscribing also controls
        /// whether IsBaseProfileChanged is set.
        /// </summary>
        public event GenericEventHandler<DeviceStateTransitPair> BaseProfileChanged
        {
            add { _baseProfileChanged += value; }
            remove { _baseProfileChanged -= value; }
        }
        /// <summary>
        /// Raised only after a successful SetCarrierImage, with the image that was requested.
        /// </summary>
        public event GenericEventHandler<WWANImageInfo> FirmwareChanged
        {
            add { _firmwareChanged += value; }
            remove { _firmwareChanged -= value; }
        }
        public event EventHandler CurrentCarrierImageChanged
        {
            add { _currentCarrierImageChanged += value; }
            remove { _currentCarrierImageChanged -= value; }
        }
        #endregion

        #region Helper properties

        /// <summary>
        /// Last known SIM status, replaced by queries, notifications and PIN toggles, and returned
        /// by SimStatus without any checks.
        /// </summary>
        private BroadbandSIMStatus _simStatus;
        /// <summary>
        /// Changed only through the CurrentCarrierImageInfo setter, so change events stay
        /// consistent.
        /// </summary>
        private WWANImageInfo _currentCarrierImageInfo;
        /// <summary>
        /// The last firmware list result, cleared at the start of each GetCarrierImageInfoList
        /// call.
        /// </summary>
        private List<WWANImageInfo> _carriersImageList;
        #endregion
    }
}
