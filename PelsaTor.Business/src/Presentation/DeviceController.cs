/*
 * Keeps one object per network technology and keeps them in step with a background service, whose
 * requests and change notifications go through ApplicationController. The first access to Instance
 * builds the only instance. Its constructor loads the system configuration, creates the devices,
 * gives them their first states, picks the in-use device and only then subscribes to power,
 * settings, LAN and service events. After that, each device state notification updates the
 * devices, raises DeviceStateChanged and recomputes the in-use device, which is the connected
 * non-GPS device with the lowest metric, guarded by a reader/writer lock. A radio switch change
 * starts a one-shot timer that later raises RadioStateAlert if a switch-controlled radio is
 * present but off. Static helpers translate between TechnologyType, NetworkDeviceType, RadioType,
 * DeviceTypeToRequest and DiagnosticsType.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Microsoft.Win32;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Enumerating the controller yields the pairs of the private devices dictionary directly, and
    /// Dispose releases only the radio switch timer.
    /// </summary>
    public class DeviceController : IEnumerable<KeyValuePair<TechnologyType, NetworkDevice>>, IDisposable
    {
        /// <summary>
        /// Holds the single instance; Instance creates it under syncObject on first use.
        /// </summary>
        private static DeviceController deviceController = null;
        private static object syncObject = new object();

        /// <summary>
        /// Delay in milliseconds (8 s) between a radio switch change and the check that may raise
        /// RadioStateAlert.
        /// </summary>
        private const double RadioSwitchTimerInterval = 8000;
        /// <summary>
        /// Delay in milliseconds (6 s) after a resume from sleep before device states are read
        /// again from the service.
        /// </summary>
        private const double PowerResumeTimerInterval = 6000;

        /// <summary>
        /// Filled in InitDevicesInfo and never holds Unknown, All or Invalid keys. The this[]
        /// indexer returns null for a missing key, while GetNetworkDevice and GetDeviceRadioEnabled
        /// use the dictionary indexer and throw KeyNotFoundException instead.
        /// </summary>
        private Dictionary<TechnologyType, NetworkDevice> devices;

        public event EventHandler DeviceStateChanged;
        /// <summary>
        /// Static, yet assigned by the instance constructor; SysInfo and both
        /// NotSupportedForModelInspiron overloads read it.
        /// </summary>
        private static SystemConfiguration _SysConfig;
        private Timer radioSwitchTimer;
        private Timer powerResumeTimer;
        /// <summary>
        /// Current in-use device, or null when no eligible device is connected; the InUseDevice
        /// getter and UpdateInUseDevice access it through inUserDeviceReaderWriterLock.
        /// </summary>
        private NetworkDevice2 inUseDevice;

        private RadioSwitchHook radioSwitchHook;
        /// <summary>
        /// Makes EnableRadioSwitchHook do nothing on second and later calls, so only one hook is
        /// ever created and subscribed.
        /// </summary>
        private bool radioSwitchHookEnabled = false;
        /// <summary>
        /// Cached hardware settings. RadioSwitchState loads them lazily, and
        /// RadioSwitchHook_RadioSwitchChanged replaces them on each switch change.
        /// </summary>
        private HardwareSettings _hardwareSettings;

        public event GenericEventHandler<HardwareSettings> RadioSwitchPositionChanged;
        public event GenericEventHandler<String> RadioStateAlert;
        public event EventHandler WifiCatcherCatchNotification;
        public event GenericEventHandler<NetworkDevice2> InUseDeviceChanged;

        /// <summary>
        /// Readers are the InUseDevice getter; the writer is UpdateInUseDevice. Both use timeouts
        /// from application settings, and a timeout raises ApplicationException.
        /// </summary>
        private System.Threading.ReaderWriterLock inUserDeviceReaderWriterLock = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// Serializes whole UpdateInUseDevice calls, so one call's compare-and-swap and its event
        /// dispatch cannot interleave with another's.
        /// </summary>
        private object inUseDeviceUpdateLock = new object();

        /// <summary>
        /// Private so that Instance is the only way to build the controller; the step order below
        /// matters because later steps read what earlier ones produce.
        /// </summary>
        private DeviceController()
        {
            SMApplicationMessage message;

            // A non-success status leaves the configuration at defaults built by
            // SystemConfiguration(true), so later model checks still have an object to read.
            if (ApplicationController.Instance.SendRequest(null, ProfileAction.UPCGet, out message) == CommandStatus.Success)
            {
                _SysConfig = (SystemConfiguration)message.Param;
            }
            else
            {
                _SysConfig = new SystemConfiguration(true);
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, "Failed to get System Configuration");
            }

            // Create Network Interface Objects
            InitDevicesInfo();

            // Initialize State Of each device
            SetInitialStateForAllDevices();

            // Doesn't really matter who gets set first. First one to finish will win.
            SetInUseDeviceInitially();

            // Create Timer to send radio alerts after a delay from radio hardware switch event
            radioSwitchTimer = new Timer(RadioSwitchTimerInterval);
            // Created disabled and one-shot; RadioSwitchHook_RadioSwitchChanged arms it, and
            // setting Enabled false then true again restarts the full interval.
            radioSwitchTimer.Enabled = false;
            radioSwitchTimer.AutoReset = false;
            radioSwitchTimer.Elapsed += new ElapsedEventHandler(RadioSwitchTimer_Elapsed);

            // Subscribe to Manager element change events
            ApplicationController.Instance.DeviceStateChanged += new GenericEventHandler<DeviceStateListMessage>(ApplicationController_DeviceStateChanged);
            // SystemEvents is a static source, so this subscription lives for the whole process;
            // only the Resume mode is acted on.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SettingsController.ProgramSettingsChanged += new EventHandler<EntityChangedEventArgs<ProgramSettings>>(SettingsController_ProgramSettingsChanged);
            // Each later LAN connection change re-applies the rule that turns WLAN/WWAN radios off
            // or on.
            LanDevice.ConnectedStatusChanged += new ConnectionStateChangedEventHandler<ConnectionStateChanged>(LanDevice_ConnectedStatusChanged);
            // Subscribe to NetworkDevice events
            foreach (NetworkDevice device in devices.Values)
            {
                // Devices start listening only after they received their initial state and
                // hardware details above.
                device.SubscribeEvents();
            }
            // Applies the LAN-detect radio rule once at startup with the LAN state already known.
            SwitchRadioOnEthernetConnection(LanDevice.Connected);

            // Set last, once all state is loaded and all events are wired.
            ApplicationController.IsDeviceControllerCreated = true;
        }

#region Event Handlers
        /// <summary>
        /// The connected flag arrives as text; bool.Parse accepts "True"/"False" in any case and
        /// throws FormatException for anything else.
        /// </summary>
        private void LanDevice_ConnectedStatusChanged(object sender, ConnectionStateChangedEventArgs<ConnectionStateChanged> e)
        {
            SwitchRadioOnEthernetConnection(bool.Parse(e.Message.Connected));
        }

        /// <summary>
        /// Turns WLAN and/or WWAN radios off in SMBIOS while Ethernet is connected and back on when
        /// it is not, each only if its own program setting asks for it. Example:
        /// DisableWifiOnLanDetect true, DisableBroadbandOnLanDetect false and LAN connected: only
        /// the Wlan radio is set off and Wwan is untouched. If settings are null or neither flag is
        /// set, the method returns without touching any radio.
        /// </summary>
        private void SwitchRadioOnEthernetConnection(bool ethernetConnected)
        {
            ProgramSettings programSettings = SettingsController.GetProgramSettings();
            if (programSettings == null) return;

            if (!programSettings.DisableWifiOnLanDetect && !programSettings.DisableBroadbandOnLanDetect)
                return;

            if (ethernetConnected)
            {
                if (programSettings.DisableWifiOnLanDetect)
                    ApplicationController.Radio.SetRadioInSmBIOS(false, TechnologyType.Wlan);
                if (programSettings.DisableBroadbandOnLanDetect)
                    ApplicationController.Radio.SetRadioInSmBIOS(false, TechnologyType.Wwan);
            }
            else
            {
                if (programSettings.DisableWifiOnLanDetect)
                    ApplicationController.Radio.SetRadioInSmBIOS(true, TechnologyType.Wlan);
                if (programSettings.DisableBroadbandOnLanDetect)
                    ApplicationController.Radio.SetRadioInSmBIOS(true, TechnologyType.Wwan);
            }
        }

        /// <summary>
        /// Creates the hardware radio switch hook on demand rather than in the constructor;
        /// repeated calls return at once.
        /// </summary>
        public void EnableRadioSwitchHook()
        {
            if (this.radioSwitchHookEnabled)
                return;

            this.radioSwitchHook = new RadioSwitchHook();
            this.radioSwitchHook.RadioSwitchChanged += new EventHandler(RadioSwitchHook_RadioSwitchChanged);
            this.radioSwitchHook.WiFiCatcherStart += new EventHandler(RadioSwitchHook_WiFiCatcherStart);
            this.radioSwitchHookEnabled = true;
        }

        /// <summary>
        /// On resume, a new 6 s one-shot timer is created and stored in powerResumeTimer, so the
        /// refresh happens after the delay rather than straight away.
        /// </summary>
        void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                powerResumeTimer = new Timer(PowerResumeTimerInterval);
                powerResumeTimer.Enabled = false;
                powerResumeTimer.AutoReset = false;
                powerResumeTimer.Elapsed += new ElapsedEventHandler(PowerResumeTimer_Elapsed);
                powerResumeTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Disposes the one-shot timer and clears the field before refreshing, so each resume
        /// leaves no timer behind once it has fired.
        /// </summary>
        private void PowerResumeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            powerResumeTimer.Enabled = false;
            powerResumeTimer.Dispose();
            powerResumeTimer = null;

            RefreshNetworkDeviceState();
        }

        /// <summary>
        /// Order: reload hardware details, refresh provider XML, re-read device states, then
        /// re-apply the LAN-detect radio rule with the possibly changed flags.
        /// </summary>
        void SettingsController_ProgramSettingsChanged(object sender, EntityChangedEventArgs<ProgramSettings> e)
        {
            UpdateAllHardwareDetails();
            ApplicationController.SIM.Activation.UpdateProviderXml();

            RefreshNetworkDeviceState();
            SwitchRadioOnEthernetConnection(LanDevice.Connected);
        }

        /// <summary>
        /// Builds one device per TechnologyType value except Unknown, Invalid and All. Every other
        /// enum value is passed to NetworkDevice.Create.
        /// </summary>
        private void InitDevicesInfo()
        {
            // A fresh dictionary on each call, so any earlier device objects are dropped.
            devices = new Dictionary<TechnologyType, NetworkDevice>();

            foreach (TechnologyType technologyType in Enum.GetValues(typeof(TechnologyType))) {
                switch (technologyType) {
                    case TechnologyType.Unknown:
                    case TechnologyType.All:
                    case TechnologyType.Invalid: continue;
                }
                // NetworkDevice.Create decides the concrete class for each technology; the typed
                // properties later cast these objects with "as".
                devices.Add(technologyType, NetworkDevice.Create(technologyType));
            }
            // Must run after every device is in the dictionary, because UpdateAllHardwareDetails
            // reaches devices through the typed properties.
            UpdateAllHardwareDetails();

        }
#endregion

#region Getters
        /// <summary>
        /// Loads hardware settings on first read. If the settings call returns null, an empty
        /// HardwareSettings is cached and traced, so later reads return that object without asking
        /// again.
        /// </summary>
        public HardwareSettings RadioSwitchState
        {
            get
            {
                if (_hardwareSettings == null)
                {
                    _hardwareSettings = SettingsController.GetHardwareSettings(SettingsModifier.None);
                    if (_hardwareSettings == null)
                    {
                        _hardwareSettings = new HardwareSettings();
                        SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, "Error getting Hardware Settings");
                    }
                }
                return _hardwareSettings;
            }
        }

        /// <summary>
        /// Returns the in-use device under a reader lock. If the lock is not granted within
        /// DeviceStateReadTimeoutMSec, the ApplicationException is traced and the field is returned
        /// without the lock; the inner finally runs only when the lock was actually acquired.
        /// </summary>
        public NetworkDevice2 InUseDevice
        {
            get
            {
                try
                {
                    inUserDeviceReaderWriterLock.AcquireReaderLock(Properties.Settings.Default.DeviceStateReadTimeoutMSec);
                    try
                    {
                        return inUseDevice;
                    }
                    finally
                    {
                        // Ensure that the lock is released.
                        inUserDeviceReaderWriterLock.ReleaseReaderLock();
                    }
                }
                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, ex);
                    return inUseDevice;
                }
            }
        }
        public SystemConfiguration SysInfo
        {
            get
            {
                return _SysConfig;
            }
        }

        /// <summary>
        /// Double-checked creation: the second null test inside the lock stops two threads that
        /// both saw null from building two controllers. BroadbandBranding.UpdateProvider runs once,
        /// right after the first instance is stored, still inside the lock.
        /// </summary>
        public static DeviceController Instance
        {
            get
            {
                if (deviceController == null)
                {
                    lock (syncObject)
                    {
                        if (deviceController == null)
                        {
                            deviceController = new DeviceController();
                            BroadbandBranding.UpdateProvider();
                        }
                    }
                }
                return deviceController;
            }
        }

        /// <summary>
        /// Always returns the AirplaneMode singleton; the controller keeps no airplane state
        /// itself.
        /// </summary>
        public AirplaneMode AirplaneMode
        {
            get
            {
                return AirplaneMode.Instance;
            }
        }

        /// <summary>
        /// Counts connected LAN, WAN, WLAN, GPS and WWAN devices, with WWAN also counted while
        /// dormant, so the result is 0 to 5. Example: LAN connected and WWAN dormant gives 2.
        /// Bluetooth, UWB and Smartcard are never counted.
        /// </summary>
        public short ConnectedCount
        {
            get
            {
                short iResult = 0;

                if (LanDevice.Connected) { iResult++; }
                if (WanDevice.Connected) { iResult++; }
                if (WlanDevice.Connected) { iResult++; }
                if (GpsDevice.Connected) { iResult++; }
                if ((WwanDevice.Connected) || (WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_DORMANT )) { iResult++; }
                return iResult;
            }
        }

        /// <summary>
        /// Counts presence for the same five technologies as ConnectedCount, so the result is 0 to
        /// 5.
        /// </summary>
        public short PresentDeviceCount
        {
            get
            {
                short iResult = 0;

                if (LanDevice.Present) { iResult++; }
                if (WanDevice.Present) { iResult++; }
                if (WlanDevice.Present) { iResult++; }
                if (GpsDevice.Present) { iResult++; }
                if (WwanDevice.Present) { iResult++; }
                return iResult;
            }
        }

        /// <summary>
        /// Builds a new array on each read, so callers can change the array without affecting the
        /// dictionary.
        /// </summary>
        public NetworkDevice[] Devices
        {
            get
            {
                NetworkDevice[] result = new NetworkDevice[ devices.Count ];
                devices.Values.CopyTo( result, 0 );
                return result;
            }
        }

        /// <summary>
        /// Each typed property reads the dictionary through GetNetworkDevice: a missing key throws,
        /// and a stored object of another class yields null.
        /// </summary>
        public DeviceWAN WanDevice { get { return GetNetworkDevice<DeviceWAN>( TechnologyType.Wan ); } }
        [Obsolete("Use the corresponding Property of Property WanDevice instead.")]
        public bool WanPresent { get { return IsNetworkDevicePresent( TechnologyType.Wan ); } }
        [Obsolete("Use the corresponding Property of Property WanDevice instead.")]
        public bool WanEnabled { get { return WanDevice.Enabled; } }
        [Obsolete("Use the corresponding Property of Property WanDevice instead.")]
        public bool WanConnected { get { return WanDevice.Connected; } }
        [Obsolete("Use the corresponding Property of Property WanDevice instead.")]
        public bool WanConnectionLimited { get { return WanDevice.IsLimitedConnection; } }

        public DeviceLAN LanDevice { get { return GetNetworkDevice<DeviceLAN>( TechnologyType.Lan ); } }
        [Obsolete("Use the corresponding Property of Property LanDevice instead.")]
        public bool LanPresent { get { return LanDevice.Present; } }
        public bool LanEnabled { get { return LanDevice.Enabled; } }
        [Obsolete("Use the corresponding Property of Property LanDevice instead.")]
        public bool LanConnected { get { return LanDevice.Connected; } }
        [Obsolete("Use the corresponding Property of Property LanDevice instead.")]
        public bool LanConnectionLimited { get { return LanDevice.IsLimitedConnection; } }

        public DeviceWLAN WlanDevice { get { return GetNetworkDevice<DeviceWLAN>( TechnologyType.Wlan ); } }
        [Obsolete("Use the corresponding Property of Property WlanDevice instead.")]
        public bool WlanPresent { get { return WlanDevice.Present; } }
        [Obsolete("Use the corresponding Property of Property WlanDevice instead.")]
        public bool WlanEnabled { get { return WlanDevice.Enabled; } }
        [Obsolete("Use the corresponding Property of Property WlanDevice instead.")]
        public bool WlanConnected { get { return WlanDevice.Connected; } }
        [Obsolete("Use the corresponding Property of Property WlanDevice instead.")]
        public bool WlanConnectionLimited { get { return WlanDevice.IsLimitedConnection; } }
        [Obsolete("Use the corresponding Property of Property WlanDevice instead.")]
        public int WlanSignalLevel { get { return WlanDevice.SignalLevel; } }
        
        public DeviceWWAN WwanDevice { get { return GetNetworkDevice<DeviceWWAN>( TechnologyType.Wwan ); } }
        [Obsolete("Use the corresponding Property of Property WwanDevice instead.")]
        public bool WWANENS { get { return WwanDevice.ENS; } }
        [Obsolete("Use the corresponding Property of Property WwanDevice instead.")]
        public bool WwanPresent { get { return WwanDevice.Present; } }
        [Obsolete("Use the corresponding Property of Property WwanDevice instead.")]
        public bool WwanConnectionLimited {  get { return WwanDevice.IsLimitedConnection; } }
        [Obsolete("Use the corresponding Property of Property WwanDevice instead.")]
        public bool WwanSIMLocked { get { return WwanDevice.SIMLocked; } }
        [Obsolete("Use the corresponding Property of Property WwanDevice instead.")]
        public bool WwanSIMBlocked { get { return WwanDevice.SIMBlocked; } }

        public DeviceGPS GpsDevice { get { return GetNetworkDevice<DeviceGPS>( TechnologyType.Gps ); } }
        [Obsolete("Use the corresponding Property of Property GpsDevice instead.")]
        public bool GpsPresent { get { return GpsDevice.Present; } }
        [Obsolete("Use the corresponding Property of Property GpsDevice instead.")]
        public bool GpsEnabled { get { return GpsDevice.Enabled; } }
        [Obsolete("Use the corresponding Property of Property GpsDevice instead.")]
        public bool GpsConnected {  get { return GpsDevice.Connected; } }

        public DeviceBluetooth BluetoothDevice { get { return GetNetworkDevice<DeviceBluetooth>( TechnologyType.Bluetooth ); } }
        [Obsolete("Use the corresponding Property of Property BluetoothDevice instead.")]
        public bool BluetoothPresent { get { return BluetoothDevice.Present; } }

        public DeviceUWB UwbDevice { get { return GetNetworkDevice<DeviceUWB>( TechnologyType.Uwb ); } }
        [Obsolete("Use the corresponding Property of Property UwbDevice instead.")]
        public bool UwbPresent { get { return UwbDevice.Present; } }

        public DeviceSmartcard SmartcardDevice { get { return GetNetworkDevice<DeviceSmartcard>( TechnologyType.Smartcard ); } }
        [Obsolete("Use the corresponding Property of Property SmartCardDevice instead.")]
        public bool SmartCardPresent { get { return SmartcardDevice.Present; } }
#endregion

        /// <summary>
        /// Runs on a timer thread once the delay after a switch change ends; RadioStateAlert
        /// carries a null string and is raised only if some switch-controlled radio is present with
        /// its signal off.
        /// </summary>
        private void RadioSwitchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            radioSwitchTimer.Enabled = false;

            // Need to enable any device?
            if ( NeedToEnableAnyDeviceRadio() && RadioStateAlert != null)
            {
                RadioStateAlert(this, new GenericEventArgs<String>(null));
            }
        }

        /// <summary>
        /// Forwards the hook's event with the hook as sender and the original arguments.
        /// </summary>
        private void RadioSwitchHook_WiFiCatcherStart(object sender, EventArgs e)
        {
            if (this.WifiCatcherCatchNotification != null)
                this.WifiCatcherCatchNotification(sender, e);
        }

        /// <summary>
        /// Cancels any pending alert, reloads hardware settings with the SwitchRadio modifier and
        /// caches them. If the switch is on, it re-arms the alert timer and applies the LAN-detect
        /// rule. RadioSwitchPositionChanged is raised in both switch positions, but not when the
        /// settings cannot be read.
        /// </summary>
        private void RadioSwitchHook_RadioSwitchChanged(object sender, EventArgs e)
        {
            radioSwitchTimer.Enabled = false;

            HardwareSettings updatedHardwareSettings = SettingsController.GetHardwareSettings(SettingsModifier.SwitchRadio);
            if (updatedHardwareSettings == null)
            {
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, "Error getting Hardware Settings");
                return;
            }

            _hardwareSettings = updatedHardwareSettings;

            if (updatedHardwareSettings.HardwareSwitch)
            {
                // Restarted on each switch-on, so the 8 s delay counts from the latest change.
                radioSwitchTimer.Enabled = true;

                ProgramSettings programSettings = SettingsController.GetProgramSettings();
                // Compromised Hardware/Device will refuse to work and will make the EC turn off the Switch on raw hardware switch device off
                // In that situation stop LAN detection switch off
                if (programSettings.DisableWifiOnLanDetect &&
                    DeviceController.Instance.WlanDevice != null &&
                    DeviceController.Instance.LanDevice.Connected
                    )
                {
                    // LAN is connected and the setting asks for it, so the WLAN radio goes off
                    // even though the switch was just turned on.
                    DeviceController.Instance.WlanDevice.SwitchRadio(false);
                    // update Hardware Settings
                    if ((updatedHardwareSettings.RadioType & RadioType.Wlan) == RadioType.Wlan)
                        updatedHardwareSettings.RadioType = updatedHardwareSettings.RadioType ^ RadioType.Wlan;
                }

                if (programSettings.DisableBroadbandOnLanDetect &&
                    DeviceController.Instance.WwanDevice != null &&
                    DeviceController.Instance.LanDevice.Connected
                    )
                {
                    // Same rule as for WLAN, applied to the broadband radio.
                    DeviceController.Instance.WwanDevice.SwitchRadio(false);
                    // update Hardware Settings
                    if ((updatedHardwareSettings.RadioType & RadioType.Wwan) == RadioType.Wwan)
                        updatedHardwareSettings.RadioType = updatedHardwareSettings.RadioType ^ RadioType.Wwan;
                }
            }
            if (RadioSwitchPositionChanged != null)
                RadioSwitchPositionChanged(this, new GenericEventArgs<HardwareSettings>(updatedHardwareSettings));
        }

        /// <summary>
        /// Makes the smartcard radio follow the hardware switch position, but only while airplane
        /// mode is off and the smartcard bit is present in RadioType.
        /// </summary>
        private void SwitchSmartcardRadio(HardwareSettings hardwareSettings)
        {
            if (AirplaneMode.AirplaneModeState != AirplaneModeStates.STATE_OFF)
                return;

            if ((hardwareSettings.RadioType & RadioType.Smartcard) != RadioType.Smartcard)
                return;

            ApplicationController.Radio.SetRadio(hardwareSettings.HardwareSwitch, TechnologyType.Smartcard);
        }

        /// <summary>
        /// For notifications not marked FromUI, logs each state and updates the devices. For every
        /// notification, including UI ones, it then raises DeviceStateChanged and recomputes the
        /// in-use device.
        /// </summary>
        private void ApplicationController_DeviceStateChanged(object sender, GenericEventArgs<DeviceStateListMessage> e)
        {
            // Do not dump DeviceState to mesage log if it was set by a UI Command
            if (!e.Message.FromUI)
            {
                StringBuilder statusInfo = new StringBuilder();

                foreach (BaseDeviceState deviceInfo in e.Message.DeviceStateList)
                {
                    // One log line per state: its runtime type name, a colon and its StateDesc.
                    statusInfo.Append(deviceInfo.GetType() + ":" + deviceInfo.StateDesc + Environment.NewLine);
                }
                SMTraceUtility.Info(SMBaseUtility.eTraceLevel.TRACE_INFORMATION, string.Format("DeviceStateChanged notification received: {0}{1}", Environment.NewLine, statusInfo));

                UpdateDevices(e.Message.DeviceStateList);
            }

            // send device change notification
            if (DeviceStateChanged != null)
                DeviceStateChanged(this, EventArgs.Empty);

            // update inUseDevice
            UpdateInUseDevice();
        }

        // hardware specific
        public bool NotSupportedForModelInspiron(PelsaTor.Presentation.NetworkDeviceType deviceType)
        {
            if (_SysConfig.Model == DeviceModel.Inspiron)
            {
                switch (deviceType)
                {
                    case NetworkDeviceType.D2_WLAN:
                    case NetworkDeviceType.D5_Bluetooth:
                    case NetworkDeviceType.D6_UWB:
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule keyed by TechnologyType; both overloads must list the same three device kinds.
        /// </summary>
        public bool NotSupportedForModelInspiron(TechnologyType deviceType)
        {
            return _SysConfig.Model == DeviceModel.Inspiron
                && (deviceType == TechnologyType.Wlan
                || deviceType == TechnologyType.Bluetooth
                || deviceType == TechnologyType.Uwb);
        }

        /// <summary>
        /// Asks the service for details of "all" devices with MseUpdateAll. Each returned parameter
        /// is cast to DeviceInfo and routed by its runtime class name to the LAN, WLAN, WWAN, WAN
        /// or GPS device; any other class is ignored. On a failed request, the devices keep their
        /// previous details.
        /// </summary>
        private void UpdateAllHardwareDetails()
        {
            SMApplicationMessage list;
            string errMsg;

            if (ApplicationController.Instance.SendRequest("all", ProfileAction.MseUpdateAll, out list) != CommandStatus.Success)
            {
                errMsg = "Cannot get Device Hardware Details.";
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR,errMsg);
                return;
            }

            DeviceInfo deviceInfo;
            foreach (ParamClass e in list.Params)
            {
                // A direct cast, so a parameter that is not a DeviceInfo throws
                // InvalidCastException.
                deviceInfo = (DeviceInfo)e;

                switch (deviceInfo.GetType().Name)
                {
                    case "LanDeviceInfo":
                        LanDevice.UpdateHardwareDetails(deviceInfo);
                        break;
                    case "WlanDeviceInfo":
                        WlanDevice.UpdateHardwareDetails(deviceInfo);
                        break;
                    case "WwanDeviceInfo":
                        WwanDevice.UpdateHardwareDetails(deviceInfo);
                        break;
                    case "WanDeviceInfo":
                        WanDevice.UpdateHardwareDetails(deviceInfo);
                        break;
                    case "GpsDeviceInfo":
                        GpsDevice.UpdateHardwareDetails(deviceInfo);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Get relevant main network device
        /// </summary>
        /// <param name="technologyType">
        /// (1) LAN - DeviceLAN
        /// (2) WAN - DeviceWAN
        /// (3) WLAN - DeviceWLAN
        /// (4) WWAN - DeviceWWAN
        /// (5) GPS - DeviceGPS
        /// </param>
        public bool GetMainNetworkDevice(TechnologyType technologyType, out NetworkDevice2 networkDevice)
        {
            bool result = true;
            networkDevice = null;

            switch (technologyType)
            {
                case TechnologyType.Lan:
                    networkDevice = LanDevice;
                    break;

                case TechnologyType.Wan:
                    networkDevice = WanDevice;
                    break;

                case TechnologyType.Wlan:
                    networkDevice = WlanDevice;
                    break;

                case TechnologyType.Wwan:
                    networkDevice = WwanDevice;
                    break;

                case TechnologyType.Gps:
                    networkDevice = GpsDevice;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;

        }

        /// <summary>
        /// "as T" yields null when the stored object is not of the requested class; the dictionary
        /// indexer throws KeyNotFoundException when the key is absent.
        /// </summary>
        private T GetNetworkDevice<T>( TechnologyType techType ) where T : NetworkDevice
        {
            return devices[ techType ] as T;
        }

        /// <summary>
        /// Maps the known protocol families to fixed display text, and OTHER and UNKNOWN to an
        /// empty string. Any other value shows its enum name minus its first 13 characters; Remove
        /// throws ArgumentOutOfRangeException if a name is shorter than that.
        /// </summary>
        public static String GetWwanProtocalText(WwanProtocol protocal)
        {
            string protocalstr = string.Empty;

            switch (protocal)
            {
                case WwanProtocol.WIMAX_EVDO_FAMILY:
                    protocalstr = "1x EVDO";
                    break;
                case WwanProtocol.WIMAX_EVDO_REV_A:
                    protocalstr = "1x EVDO Rev A";
                    break;
                case WwanProtocol.WIMAX_RTT_REV_1:
                    protocalstr = "1x RTT";
                    break;
                case WwanProtocol.WIMAX_CDMA_FAMILY:
                case WwanProtocol.WIMAX_CDMA_UNKNOWN:
                    protocalstr = "CDMA";
                    break;
                case WwanProtocol.WIMAX_EDGE_FAMILY:
                    protocalstr = "EDGE";
                    break;
                case WwanProtocol.WIMAX_GPRS_FAMILY:
                    protocalstr = "GPRS";
                    break;
                case WwanProtocol.WIMAX_HSPA_FAMILY:
                    protocalstr = "HSPA";
                    break;
                case WwanProtocol.WIMAX_UMTS_FAMILY:
                    protocalstr = "3G/UMTS";
                    break;
                case WwanProtocol.WIMAX_OTHER:
                case WwanProtocol.UNKNOWN:
                    protocalstr = string.Empty;
                    break;
                default:
                    protocalstr = protocal.ToString().Remove(0, 13);
                    break;
            }

            return protocalstr;
        }

        /// <summary>
        /// Reads all device states from the service and hands them to
        /// ApplicationController.OnDeviceStateChanged instead of updating devices here. A failed
        /// read changes nothing.
        /// </summary>
        public void RefreshNetworkDeviceState()
        {
            List<BaseDeviceState> deviceStateList;
            if (GetNetworkDeviceStateListFromService(TechnologyType.All, out deviceStateList))
            {
                ApplicationController.Instance.OnDeviceStateChanged(new DeviceStateListMessage(false, deviceStateList));
                // With true, GetTotalMemory forces a garbage collection before returning; the
                // returned size is discarded.
                GC.GetTotalMemory(true);
            }
        }

        /// <summary>
        /// Maps a single radio flag to its technology. The exact Bluetooth|Wlan combination, and
        /// any value without a case, give Unknown.
        /// </summary>
        public static TechnologyType MapToTechnologyType(RadioType radioType)
        {
            TechnologyType technologyType = TechnologyType.Unknown;

            switch (radioType)
            {
                case RadioType.BluetoothRadio:
                    technologyType = TechnologyType.Bluetooth;
                    break;
                case RadioType.Smartcard:
                    technologyType = TechnologyType.Smartcard;
                    break;
                case RadioType.Wlan:
                    technologyType = TechnologyType.Wlan;
                    break;
                case RadioType.Wwan:
                    technologyType = TechnologyType.Wwan;
                    break;
                // This case label combines two flags, so it matches only that exact
                // combination.
                case RadioType.BluetoothRadio | RadioType.Wlan:
                    // cannot map in this case
                    break;
            }
            return technologyType;
        }

        /// <summary>
        /// True only when the device exists, is present and its signal is off. Example: WLAN
        /// present with signal off gives true, while an absent WLAN gives false.
        /// </summary>
        private bool NeedToEnableRadio(TechnologyType technologyType)
        {
            NetworkDevice radioDevice = this[technologyType];

            if (radioDevice == null || !radioDevice.Present || radioDevice.SignalOn)
                return false;

            return true;
        }

        /// <summary>
        /// Tries every RadioType value. Values that map to Unknown find no device, because Unknown
        /// is never a dictionary key, so only single-flag radios can make this true.
        /// </summary>
        public bool HasAnyHardwareRadioSwitchControlledDevice()
        {
            foreach (RadioType radioType in Enum.GetValues(typeof(RadioType)))
            {
                if (IsNetworkDevicePresent(MapToTechnologyType(radioType)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads fresh hardware settings rather than the cache. It returns false when settings are
        /// missing or the switch is off. Otherwise it returns true at the first technology whose
        /// radio bit is governed by the switch and whose device is present with its signal off.
        /// </summary>
        private bool NeedToEnableAnyDeviceRadio()
        {
            HardwareSettings hardwareSettings = SettingsController.GetHardwareSettings();
            if (hardwareSettings == null) return false;

            // Check to see if the actual hardware radio switch is off first.
            if (!hardwareSettings.HardwareSwitch)
                return false;


            foreach (TechnologyType technologyType in Enum.GetValues(typeof(TechnologyType)))
            {
                // For Each TechnologyType, include RadioTypes in list 
                switch (technologyType)
                {
                    // LAN, WAN and Smartcard are skipped here, so a smartcard never triggers the
                    // radio alert.
                    case TechnologyType.Unknown:
                    case TechnologyType.Lan:
                    case TechnologyType.Wan:
                    case TechnologyType.Smartcard: continue;
                }

                RadioType? hardwareSwitchControlledRadioType = NetworkDevice.MapToRadioType(technologyType);

                // Technologies with no radio mapping, such as All or Invalid, are skipped.
                if (!hardwareSwitchControlledRadioType.HasValue) continue;

                // Next, make sure that the hardware switch controlled device is not blocked by the hardware radio switch
                if ((hardwareSettings.RadioType & hardwareSwitchControlledRadioType.Value) == 0)
                    continue;

                // Finally, check to make sure the device needs to have its radio enabled.
                if (NeedToEnableRadio(technologyType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Null-safe: a technology without a device reads as not present.
        /// </summary>
        public bool IsNetworkDevicePresent(TechnologyType technologyType)
        {
            NetworkDevice device = this[technologyType];
            return device != null && device.Present;
        }

        /// <summary>
        /// Bypass when the switch does not govern this radio; otherwise Off or On follows the
        /// switch. Example: settings RadioType Wlan queried with Wwan gives Bypass, and queried
        /// with Wlan while the switch is off gives Off.
        /// </summary>
        public static DeviceHardwareRadioSwitchStatus GetDeviceRadioSwitchStatus(HardwareSettings hardwareSettings, RadioType radioType)
        {
            if ((hardwareSettings.RadioType & radioType) == 0)
                return DeviceHardwareRadioSwitchStatus.Bypass;
            else if (!hardwareSettings.HardwareSwitch)
                return DeviceHardwareRadioSwitchStatus.Off;
            return DeviceHardwareRadioSwitchStatus.On;
        }

        /// <summary>
        /// Throws ApplicationException for any value without a case, so the NetworkDeviceType
        /// indexer throws too.
        /// </summary>
        public static TechnologyType MapToTechnologyType(NetworkDeviceType deviceType)
        {
            TechnologyType result;

            switch (deviceType)
            {
                case NetworkDeviceType.D5_Bluetooth:
                    result = TechnologyType.Bluetooth;
                    break;
                case NetworkDeviceType.D4_GPS:
                    result = TechnologyType.Gps;
                    break;
                case NetworkDeviceType.D0_LAN:
                    result = TechnologyType.Lan;
                    break;
                case NetworkDeviceType.D7_Smartcard:
                    result = TechnologyType.Smartcard;
                    break;
                case NetworkDeviceType.D6_UWB:
                    result = TechnologyType.Uwb;
                    break;
                case NetworkDeviceType.D1_WAN:
                    result = TechnologyType.Wan;
                    break;
                case NetworkDeviceType.D2_WLAN:
                    result = TechnologyType.Wlan;
                    break;
                case NetworkDeviceType.D3_WWAN:
                    result = TechnologyType.Wwan;
                    break;
                default: throw new ApplicationException(deviceType.ToString() + " not implemented");
            }

            return result;
        }

        /// <summary>
        /// Inverse of MapToTechnologyType(NetworkDeviceType); All, Unknown and Invalid throw
        /// ApplicationException.
        /// </summary>
        public static NetworkDeviceType MapToNetworkDeviceType(TechnologyType techType)
        {
            NetworkDeviceType networkDeviceType;

            switch (techType)
            {
                case TechnologyType.Bluetooth:
                    networkDeviceType = NetworkDeviceType.D5_Bluetooth;
                    break;
                case TechnologyType.Gps:
                    networkDeviceType = NetworkDeviceType.D4_GPS;
                    break;
                case TechnologyType.Lan:
                    networkDeviceType = NetworkDeviceType.D0_LAN;
                    break;
                case TechnologyType.Smartcard:
                    networkDeviceType = NetworkDeviceType.D7_Smartcard;
                    break;
                case TechnologyType.Uwb:
                    networkDeviceType = NetworkDeviceType.D6_UWB;
                    break;
                case TechnologyType.Wan:
                    networkDeviceType = NetworkDeviceType.D1_WAN;
                    break;
                case TechnologyType.Wlan:
                    networkDeviceType = NetworkDeviceType.D2_WLAN;
                    break;
                case TechnologyType.Wwan:
                    networkDeviceType = NetworkDeviceType.D3_WWAN;
                    break;
                default: throw new ApplicationException(techType.ToString() + " not implemented");
            }

            return networkDeviceType;

        }

        /// <summary>
        /// Returns true with the device's SignalOn for the six radio technologies and throws for
        /// the others, so it never returns false. GPS counts as a radio here, but not in
        /// IsAnyRadioDeviceEnabled.
        /// </summary>
        public bool GetDeviceRadioEnabled(TechnologyType techType, out bool enabled)
        {
            bool result = enabled = false;
            // Only these network device types are radio devices
            switch (techType)
            {
                case TechnologyType.Bluetooth:
                case TechnologyType.Gps:
                case TechnologyType.Wwan:
                case TechnologyType.Uwb:
                case TechnologyType.Smartcard:
                case TechnologyType.Wlan:
                    enabled = devices[techType].SignalOn;
                    result = true;
                    break;
                default:
                    throw new ApplicationException(techType.ToString() + " is not a radio device");
            }
            return result;
        }

        /// <summary>
        /// Returns false with STATE_UNKNOWN when no device exists for the type; an unmapped type
        /// throws from the indexer before that check.
        /// </summary>
        public bool GetDeviceRawState(NetworkDeviceType deviceType, out RawNetWorkDeviceState rawState)
        {
            rawState = RawNetWorkDeviceState.STATE_UNKNOWN;
            NetworkDevice networkDevice = this[ deviceType ];
            if ( networkDevice == null ) { return false; }
            rawState = networkDevice.RawDeviceState;
            return true;
        }

        /// <summary>
        /// Same pattern as GetDeviceRawState, with S0_Absent as the value when no device exists.
        /// </summary>
        public bool GetDeviceOrderedState(NetworkDeviceType deviceType, out NetworkDeviceBinaryStateSeries orderedState)
        {
            orderedState = NetworkDeviceBinaryStateSeries.S0_Absent;
            NetworkDevice networkDevice = this[ deviceType ];
            if ( networkDevice == null ) { return false; }
            orderedState = networkDevice.OrderedState;
            return true;
        }

        /// <summary>
        /// True as soon as one radio device has its signal on. An unexpected key such as All
        /// throws, and InitDevicesInfo does not add that key.
        /// </summary>
        public bool IsAnyRadioDeviceEnabled()
        {
            bool result = false;

            foreach ( KeyValuePair<TechnologyType, NetworkDevice> kvp in devices )
            {
                // If NetworkDevice is a radio device it will have signal state
                switch ( kvp.Key )
                {
                    case TechnologyType.Bluetooth:
                    case TechnologyType.Wlan:
                    case TechnologyType.Wwan:
                    case TechnologyType.Uwb:
                    case TechnologyType.Smartcard:
                        // GPS is skipped by the case below, unlike in GetDeviceRadioEnabled.
                        result = kvp.Value.SignalOn;
                        break;
                    case TechnologyType.Lan:
                    case TechnologyType.Wan:
                    case TechnologyType.Gps:
                        continue;
                    default:
                        throw new ApplicationException(kvp.Key.ToString() + " is not implemented");
                }
                if ( result ) { break; }
            }
            return result;
        }
#region Updating
        /// <summary>
        /// Routes each state to its device by the state's runtime class name, so renaming a state
        /// class sends it to the traced default branch. A null or empty list does nothing.
        /// </summary>
        public void UpdateDevices(List<BaseDeviceState> deviceList)
        {
            if (deviceList == null || deviceList.Count == 0)
                return;

            foreach (BaseDeviceState deviceInfo in deviceList)
            {
                switch (deviceInfo.GetType().Name)
                {
                    case "GpsDeviceState":
                        GpsDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "BluetoothDeviceState":
                        BluetoothDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "WlanDeviceState":
                        WlanDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "WwanDeviceState":
                        WwanDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "LanDeviceState":
                        LanDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "WanDeviceState":
                        WanDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "UWBDeviceState":
                        UwbDevice.UpdateDeviceState(deviceInfo);
                        break;
                    case "SmartcardDeviceState":
                        SmartcardDevice.UpdateDeviceState(deviceInfo);
                        break;
                    default:
                        string Err = deviceInfo.GetType().Name + " is not implemented.";
                        SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, Err);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads all states from the service and passes each one, with the current hardware
        /// settings, to the matching device's InitializeDeviceState. If any read fails, the devices
        /// keep their constructed state; missing hardware settings are replaced by defaults so
        /// initialization still runs.
        /// </summary>
        public void SetInitialStateForAllDevices()
        {
            List<BaseDeviceState> deviceStateList;
            if (!GetNetworkDeviceStateListFromService(TechnologyType.All, out deviceStateList))
                return;

            if (deviceStateList == null || deviceStateList.Count == 0) return;

            HardwareSettings hardwareSettings = SettingsController.GetHardwareSettings(SettingsModifier.None);
            if (hardwareSettings == null)
            {
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, "Error getting Hardware Settings");
                hardwareSettings = new HardwareSettings();
            }

            foreach (BaseDeviceState deviceInfo in deviceStateList)
            {
                switch (deviceInfo.GetType().Name)
                {
                    case "GpsDeviceState":
                        GpsDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "BluetoothDeviceState":
                        BluetoothDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "WlanDeviceState":
                        WlanDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "WwanDeviceState":
                        WwanDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "LanDeviceState":
                        LanDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "WanDeviceState":
                        WanDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "UWBDeviceState":
                        UwbDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    case "SmartcardDeviceState":
                        SmartcardDevice.InitializeDeviceState(deviceInfo, hardwareSettings);
                        break;
                    default:
                        string Err = deviceInfo.GetType().Name + " is not implemented.";
                        SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, Err);
                        break;
                }
            }

        }

        /// <summary>
        /// Runs without the reader/writer lock and raises no InUseDeviceChanged. An
        /// ApplicationException is traced, and the field then holds whatever GetInUseDeviceType
        /// assigned, null at the least.
        /// </summary>
        internal void SetInUseDeviceInitially()
        {
            try
            {
                GetInUseDeviceType(out inUseDevice);
            }
            catch (ApplicationException ex)
            {
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, ex);
            }
        }

        /// <summary>
        /// Recomputes the in-use device under the writer lock. When both devices exist they are
        /// compared by NetworkDeviceType; otherwise by reference, so a change to or from null
        /// counts. If nothing changed, the early return still releases the lock through finally and
        /// no event is raised. A writer lock timeout throws ApplicationException, which is traced
        /// and leaves the field unchanged.
        /// </summary>
        public void UpdateInUseDevice()
        {
            lock (inUseDeviceUpdateLock)
            {
                try
                {
                    inUserDeviceReaderWriterLock.AcquireWriterLock(Properties.Settings.Default.DeviceStateWriteTimeoutMSec);
                    try
                    {
                        NetworkDevice2 newInUseDevice;
                        bool inUseDeviceChanged;
                        
                        GetInUseDeviceType(out newInUseDevice);
                        
                        if (newInUseDevice != null && inUseDevice != null)
                        {
                            inUseDeviceChanged = newInUseDevice.NetworkDeviceType != inUseDevice.NetworkDeviceType;
                        }
                        else
                        {
                            inUseDeviceChanged = newInUseDevice != inUseDevice;
                        }

                        if (!inUseDeviceChanged)
                        {
                            return;
                        }

                        inUseDevice = newInUseDevice;
                    }
                    finally
                    {
                        // Ensure that the lock is released.
                        inUserDeviceReaderWriterLock.ReleaseWriterLock();
                    }
                    // Dispatched after the writer lock is released, carrying the new device, which
                    // may be null.
                    NetworkDevice.BeginInvokeEventHandlers(this, new GenericEventArgs<NetworkDevice2>(inUseDevice), InUseDeviceChanged);
                }
                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Picks, among connected NetworkDevice2 objects other than GPS, the one with the smallest
        /// metric; on equal metrics the first in dictionary order wins. Example: LAN metric 10 and
        /// WLAN metric 25 gives LAN. Because the search starts at UInt64.MaxValue, a device whose
        /// metric is exactly MaxValue is never chosen. Returns false with null when nothing
        /// qualifies.
        /// </summary>
        private bool GetInUseDeviceType(out NetworkDevice2 networkDevice)
        {
            bool result = false;
            networkDevice = null;

            UInt64 metric = UInt64.MaxValue;
            DeviceState networkDeviceState;
            foreach (NetworkDevice device in devices.Values)
            {
                if (device is NetworkDevice2
                    && device.OrderedState == NetworkDeviceBinaryStateSeries.S4_Connected
                    && device is DeviceGPS == false)
                {
                    networkDeviceState = device.DeviceState as DeviceState;
                    if (networkDeviceState.Metric < metric)
                    {
                        result = true;
                        metric = networkDeviceState.Metric;
                        networkDevice = device as NetworkDevice2;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when there is no in-use device; otherwise wraps a new DeviceStateDetail
        /// built from the field, which is read directly rather than through InUseDevice.
        /// </summary>
        public DeviceTypeOption GetActiveConnection()
        {
            if (inUseDevice == null)
            {
                return null;
            }

            DeviceTypeOption activeConnection;

            activeConnection = new DeviceTypeOption();
            activeConnection.DevideStateDetail = new DeviceStateDetail(inUseDevice);

            return activeConnection;
        }

        /// <summary>
        /// Builds the list from the states held in memory, with no service call. For "all",
        /// capacity is the number of DeviceTypeToRequest values minus one (the "all" entry itself),
        /// one state is added per device, and the result is true if any were added. A single type
        /// is mapped to a TechnologyType and gives true only when that key is present.
        /// </summary>
        public bool GetNetworkDeviceStateList(DeviceTypeToRequest type, out List<BaseDeviceState> deviceStateList)
        {
            bool result = false;
            deviceStateList = null;

            if (type == DeviceTypeToRequest.all)
            {
                deviceStateList = new List<BaseDeviceState>(Enum.GetValues(typeof(DeviceTypeToRequest)).GetLength(0) - 1);
                foreach (NetworkDevice device in devices.Values)
                {
                    deviceStateList.Add(device.DeviceState);
                }

                if (deviceStateList.Count > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                deviceStateList = new List<BaseDeviceState>(1);
                TechnologyType techType = DeviceController.MapRequestDeviceTypeToTechnologyType(type);

                if (devices.ContainsKey(techType))
                {
                    deviceStateList.Add(devices[techType].DeviceState);
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the technology name with MseGet. A non-success status, a null reply, a result code
        /// other than AGENT_OK, or an empty state list each trace and return false. An
        /// ApplicationException also returns false, while any other exception is rethrown.
        /// </summary>
        public bool GetNetworkDeviceStateListFromService(TechnologyType type, out List<BaseDeviceState> deviceStateList)
        {
            bool result = false;
            deviceStateList = null;
            try
            {
                String errMsg = "Error in processing request " + ProfileAction.MseGet.ToString();
                CommandStatus statusCode;
                SMApplicationMessage msg;

                statusCode = ApplicationController.Instance.SendRequest(type.ToString(), ProfileAction.MseGet, out msg);

                if (statusCode != CommandStatus.Success)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, errMsg + " CommandStatus = " + statusCode.ToString());
                    return result;
                }
                if (msg == null)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, errMsg);
                    return result;
                }

                if (msg.Result.code != (int)AgentReturnCodes.AGENT_OK)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, errMsg + " return code = " + msg.Result.code + " return value = " + msg.Result.value);
                    return result;
                }

                if (msg.DeviceStates == null || msg.DeviceStates.Count == 0)
                {
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, errMsg);
                    return result;
                }
                deviceStateList = msg.DeviceStates;
                result = true;
            }
            catch (Exception ex)
            {
                if (ex is ApplicationException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            return result;
        }
        #endregion
        /// <summary>
        /// New list on each call, in dictionary order, covering every technology; unlike
        /// ConnectedCount, a dormant WWAN is not included.
        /// </summary>
        public List<NetworkDevice> GetConnectedDevices()
        {
            List<NetworkDevice> connectedDevices = new List<NetworkDevice>();

            foreach (NetworkDevice device in devices.Values)
            {
                if (device.Connected)
                {
                    connectedDevices.Add(device);
                }
            }
            return connectedDevices;
        }

        /// <summary>
        /// Maps a state object to its device type by class. An unknown class is traced, and the
        /// catch traces it again before rethrowing. A null argument fails every "is" test, so
        /// GetType in the else branch throws NullReferenceException, which is traced and rethrown.
        /// </summary>
        public static NetworkDeviceType GetDeviceType(BaseDeviceState deviceStateInfo)
        {
            NetworkDeviceType deviceType = NetworkDeviceType.D0_LAN;
            try
            {
                if (deviceStateInfo is LanDeviceState)
                {
                    deviceType = NetworkDeviceType.D0_LAN;
                }
                else if (deviceStateInfo is WanDeviceState)
                {
                    deviceType = NetworkDeviceType.D1_WAN;
                }
                else if (deviceStateInfo is WlanDeviceState)
                {
                    deviceType = NetworkDeviceType.D2_WLAN;
                }
                else if (deviceStateInfo is WwanDeviceState)
                {
                    deviceType = NetworkDeviceType.D3_WWAN;
                }
                else if (deviceStateInfo is GpsDeviceState)
                {
                    deviceType = NetworkDeviceType.D4_GPS;
                }
                else if (deviceStateInfo is BluetoothDeviceState)
                {
                    deviceType = NetworkDeviceType.D5_Bluetooth;
                }
                else if (deviceStateInfo is UWBDeviceState)
                {
                    deviceType = NetworkDeviceType.D6_UWB;
                }
                else if (deviceStateInfo is SmartcardDeviceState)
                {
                    deviceType = NetworkDeviceType.D7_Smartcard;
                }
                else
                {
                    ApplicationException appEx = new ApplicationException("Support for NetworkDeviceType " + deviceStateInfo.GetType().FullName + " is not implemented.");
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, appEx);
                    throw appEx;
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, ex);
                throw;
            }
            return deviceType;
        }

        /// <summary>
        /// Only the LAN, WAN, WLAN and WWAN diagnostics types map; any other throws
        /// ApplicationException.
        /// </summary>
        public TechnologyType MapDiagnosticsTypeToTechnologyType(DiagnosticsType typeDiagnostics)
        {
            switch (typeDiagnostics)
            {
                case DiagnosticsType.Lan:
                    return TechnologyType.Lan;
                case DiagnosticsType.Wan:
                    return TechnologyType.Wan;
                case DiagnosticsType.Wlan:
                    return TechnologyType.Wlan;
                case DiagnosticsType.Wwan:
                    return TechnologyType.Wwan;
                default:
                    throw new ApplicationException( "Passed DiagnosticsType cannot be mapped to TechnologyType" );
            }
        }

        /// <summary>
        /// Returns the simple class name of the state type, the same strings that UpdateDevices and
        /// SetInitialStateForAllDevices switch on.
        /// </summary>
        public static String GetDeviceStateMessageTypeName(NetworkDeviceType deviceType)
        {
            Type type = null;

            switch (deviceType)
            {
                case NetworkDeviceType.D0_LAN:
                    type = typeof(LanDeviceState);
                    break;
                case NetworkDeviceType.D1_WAN:
                    type = typeof(WanDeviceState);
                    break;
                case NetworkDeviceType.D2_WLAN:
                    type = typeof(WlanDeviceState);
                    break;
                case NetworkDeviceType.D3_WWAN:
                    type = typeof(WwanDeviceState);
                    break;
                case NetworkDeviceType.D4_GPS:
                    type = typeof(GpsDeviceState);
                    break;
                case NetworkDeviceType.D5_Bluetooth:
                    type = typeof(BluetoothDeviceState);
                    break;
                case NetworkDeviceType.D6_UWB:
                    type = typeof(UWBDeviceState);
                    break;
                case NetworkDeviceType.D7_Smartcard:
                    type = typeof(SmartcardDeviceState);
                    break;
                default:
                    ApplicationException appEx = new ApplicationException(deviceType.ToString() + " is not implemented.");
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, appEx);
                    throw appEx;
            }

            return type.Name;
        }

        /// <summary>
        /// Same mapping as MapToTechnologyType(NetworkDeviceType); unmapped values throw
        /// ApplicationException.
        /// </summary>
        public static TechnologyType MapNetworkDeviceTypeToTechnologyType(NetworkDeviceType deviceType)
        {
            switch (deviceType)
            {
                case NetworkDeviceType.D0_LAN:
                    return TechnologyType.Lan;
                case NetworkDeviceType.D1_WAN:
                    return TechnologyType.Wan;
                case NetworkDeviceType.D2_WLAN:
                    return TechnologyType.Wlan;
                case NetworkDeviceType.D3_WWAN:
                    return TechnologyType.Wwan;
                case NetworkDeviceType.D4_GPS:
                    return TechnologyType.Gps;
                case NetworkDeviceType.D5_Bluetooth:
                    return TechnologyType.Bluetooth;
                case NetworkDeviceType.D6_UWB:
                    return TechnologyType.Uwb;
                case NetworkDeviceType.D7_Smartcard:
                    return TechnologyType.Smartcard;
                default:
                    throw new ApplicationException(String.Format("Parameter NetworkDeviceType '{0}' cannot be mapped to TechnologyType", deviceType));
            }
        }

        /// <summary>
        /// Technologies without a request type, such as Bluetooth, UWB or Smartcard, are traced and
        /// fall back to "all" instead of throwing.
        /// </summary>
        public static DeviceTypeToRequest MapTechnologyTypeToRequestDeviceType(TechnologyType techType)
        {
            DeviceTypeToRequest typeToRequest = DeviceTypeToRequest.all;

            switch (techType)
            {
                case TechnologyType.All:
                    typeToRequest = DeviceTypeToRequest.all;
                    break;
                case TechnologyType.Lan:
                    typeToRequest = DeviceTypeToRequest.lan;
                    break;
                case TechnologyType.Wan:
                    typeToRequest = DeviceTypeToRequest.wan;
                    break;
                case TechnologyType.Wlan:
                    typeToRequest = DeviceTypeToRequest.wlan;
                    break;
                case TechnologyType.Wwan:
                    typeToRequest = DeviceTypeToRequest.wwan;
                    break;
                case TechnologyType.Gps:
                    typeToRequest = DeviceTypeToRequest.gps;
                    break;
                default:
                    string Err = techType.ToString() + " is not implemented.";
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, Err);
                    break;
            }
            return typeToRequest;
        }

        /// <summary>
        /// Unmapped request types are traced and fall back to TechnologyType.All, which
        /// GetNetworkDeviceStateList then finds absent from the dictionary.
        /// </summary>
        public static TechnologyType MapRequestDeviceTypeToTechnologyType(DeviceTypeToRequest typeToRequest)
        {
            TechnologyType techType = TechnologyType.All;

            switch (typeToRequest)
            {
                case DeviceTypeToRequest.all:
                    techType = TechnologyType.All;
                    break;
                case DeviceTypeToRequest.lan:
                    techType = TechnologyType.Lan;
                    break;
                case DeviceTypeToRequest.wan:
                    techType = TechnologyType.Wan;
                    break;
                case DeviceTypeToRequest.wlan:
                    techType = TechnologyType.Wlan;
                    break;
                case DeviceTypeToRequest.wwan:
                    techType = TechnologyType.Wwan;
                    break;
                case DeviceTypeToRequest.gps:
                    techType = TechnologyType.Gps;
                    break;
                default:
                    string Err = typeToRequest.ToString() + " is not implemented.";
                    SMTraceUtility.Trace(SMBaseUtility.eTraceLevel.TRACE_ERROR, Err);
                    break;
            }
            return techType;
        }
#region Indexer
        /// <summary>
        /// Returns null instead of throwing for keys not in the dictionary, such as Unknown, All or
        /// Invalid.
        /// </summary>
        public NetworkDevice this[ TechnologyType technologyType ]
        {
            get
            {
                if ( devices.ContainsKey( technologyType ) )
                {
                    return devices[ technologyType ];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Maps first, so a NetworkDeviceType without a TechnologyType throws ApplicationException
        /// before any lookup.
        /// </summary>
        public NetworkDevice this[ NetworkDeviceType networkDeviceType ]
        {
            get
            {
                return this[ MapToTechnologyType( networkDeviceType ) ];
            }
        }
#endregion

#region IEnumerable<KeyValuePair<TechnologyType,NetworkDevice>> member functions
        /// <summary>
        /// Hands out the live dictionary enumerator, not a copy.
        /// </summary>
        IEnumerator<KeyValuePair<TechnologyType, NetworkDevice>> IEnumerable<KeyValuePair<TechnologyType, NetworkDevice>>.GetEnumerator()
        {
            return devices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return devices.GetEnumerator();
        }
#endregion


#region IDisposable Member

        /// <summary>
        /// Disposes only the radio switch timer; a pending power resume timer disposes itself when
        /// it fires.
        /// </summary>
        void IDisposable.Dispose()
        {
            radioSwitchTimer.Dispose();
        }

#endregion
    }
}
