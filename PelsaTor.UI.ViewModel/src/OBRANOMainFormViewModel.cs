/*
 * Acts as the view model behind the application's main window. It connects the WWAN, GPS, VPN and
 * settings controllers to bindable properties and commands. The constructor subscribes every
 * handler and creates a message-only window whose WndProc forwards VPN connect and disconnect
 * messages to the VPN controller, or brings the main window forward. VPN button visibility is
 * decided in two steps: CheckVpnButtonVisibility starts an asynchronous profile query, and
 * OnGetVpnProfilesFinished applies the result. Starting or stopping the VPN is gated by two flags
 * that other events reset. Handlers that can arrive off the UI thread marshal their UI work to a
 * dispatcher before touching windows, collections or the command manager.
 */
namespace PelsaTor.UI.ViewModel
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using PelsaTor.Business;
    using System.Windows.Threading;
    using System.Collections.ObjectModel;
    using hp.BRANEREX.UI.Controls;
    using System.Windows.Interop;
    using PelsaTor.Business.Controllers;
    using System.Threading;
    using PelsaTor.Common;
    using System.Diagnostics;
    using System.Windows.Input;

    using Microsoft.Win32;
    using System.Windows.Controls;
    using hp.BRANEREX.UI.ViewModel;
    using System.Timers;
    using PelsaTor.Presentation;
    using System.Collections.Generic;
    using static PelsaTor.Interop.VpnWrapper;
    using PelsaTor.UI.Models;
    using PelsaTor.Interop;
    using System.ComponentModel;


    using ApplicationCommands = System.Windows.Input.ApplicationCommands;
    using Message = System.Windows.Forms.Message;
    using Action = System.Action;

    /// <summary>
    /// Needs a non-null StyleWindow and installs itself as that window's DataContext, so each
    /// instance belongs to exactly one main window.
    /// </summary>
    public class OBRANOMainFormViewModel : WorkspaceViewModel
    {
        #region Declarations
        /// <summary>
        /// Dispatcher of the thread that ran the constructor. UpdateGpsTabVisibility marshals its
        /// Devices changes onto it, so the constructor is expected to run on the window's UI
        /// thread.
        /// </summary>
        private Dispatcher _dispatcher;

        /// <summary>
        /// Created with WndProc as its callback. Its handle is stored in the static WindowHandle,
        /// so only the most recently created messenger's handle is held there.
        /// </summary>
        private readonly WindowsMessenger _obranoWindowMessanger;
        /// <summary>
        /// Supplies the HWND for BringWindowToTop. WPF reports IntPtr.Zero here until the window's
        /// native source exists.
        /// </summary>
        private readonly WindowInteropHelper _interopHelper;
        private readonly StyleWindow _window;

        private RelayCommand _showSettingsCommand;
        private RelayCommand _stopVPNCommand;
        private RelayCommand _activeVPNCommand;
        private RelayCommand _showAboutDialog;
        private RelayCommand _showHelp;
        /// <summary>
        /// Null whenever the SMS panel is unavailable. It is created or cleared by the constructor,
        /// _wwanDevice_PhysicalStateChanged and CheckSmsFunctionalityByProvider.
        /// </summary>
        private SMSPanelViewModel _smsPanelViewModel;
        private WWanDeviceControlViewModel _wwanVM;
        
        private readonly WwanDeviceController _wwanDevice;
        private readonly GpsDeviceController _gpsDevice;
        /// <summary>
        /// Created when the field is initialized. UpdateGpsTabVisibility adds it to or removes it
        /// from Devices, and OnDispose disposes it.
        /// </summary>
        private GPSDeviceControlViewModel _gpsVM = new GPSDeviceControlViewModel();
        /// <summary>
        /// Written by the view's tab selection; it only feeds IsSmsPanelVisible.
        /// </summary>
        private ViewModelBase _selectedDevice;
        private bool _vpnButtonVisible;
        private bool _vpnButtonEnabled;
        private bool _showDeviceTabHeader = true;
        /// <summary>
        /// First gate of CanInvokeActiveVpnCommand. It is cleared right after a VPN start is
        /// invoked and set again in VpnController_ConnectionOperationFinished.
        /// </summary>
        private bool _canExecuteVpn = true;
        /// <summary>
        /// Second gate of CanInvokeActiveVpnCommand; both flags must be true for the Start/Stop
        /// button to be executable.
        /// </summary>
        private bool _isCanClickVpnActiveCommand = true;
        /// <summary>
        /// Serializes InvokeActiveVpnCommand, so two concurrent invocations cannot both read
        /// _isCanClickVpnActiveCommand as true before either clears it.
        /// </summary>
        private readonly object _lockVpnCommand = new object();
        /// <summary>
        /// Held for the whole modal balloon in ShowErrorIfDisabledInBIOS, so a caller on another
        /// thread waits until the balloon is closed.
        /// </summary>
        private object _errorBalloonLocker = new object();
        private bool _isCommunicationError;
        /// <summary>
        /// Static, so the lock in CheckSmsFunctionalityByProvider is shared by every instance of
        /// this class.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Null when no click delay is pending. VpnController_VpnConnectionChanged creates it, and
        /// timer_Elapsed disposes it and nulls it.
        /// </summary>
        private System.Timers.Timer _vpnDelayTimer;
        #endregion

        #region Init
        /// <summary>
        /// Order matters here. Controllers are fetched before their events are hooked, and the
        /// window's DataContext is set before the collections the bindings read are filled.
        /// </summary>
        public OBRANOMainFormViewModel(StyleWindow mainWindow)
        {
            if (mainWindow == null)
            {
                throw new ArgumentException("Main window cannot be null.");
            }

            // Dispatcher.CurrentDispatcher returns, or creates, the dispatcher of the calling
            // thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _window = mainWindow;

            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            _gpsDevice = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();

            _gpsDevice.PhysicalStateChanged += _gpsDevice_PhysicalStateChanged;
            _wwanDevice.PhysicalStateChanged += _wwanDevice_PhysicalStateChanged;

            // Messages sent to this handle arrive in WndProc below.
            _obranoWindowMessanger = new WindowsMessenger("HP_UCM_MESSAGE_SERVER", WndProc);
            WindowsMessenger.WindowHandle = _obranoWindowMessanger.Handle;

            _window.DataContext = this;
            _interopHelper = new WindowInteropHelper(_window);

            // Devices starts with the WWAN view model only; the GPS view model may be added by
            // UpdateGpsTabVisibility.
            Devices = new ObservableCollection<ViewModelBase>();

            _wwanVM = new WWanDeviceControlViewModel(_window);
            Devices.Add(_wwanVM);

            // Runs before the subscription loop so that a GPS view model added here also gets
            // DeviceControlPhysicalStateChanged. A GPS view model added by a later call is not
            // subscribed.
            UpdateGpsTabVisibility();

            // Register for events.
            foreach (ViewModelBase vm in Devices)
            {
                vm.PhysicalStateChanged += DeviceControlPhysicalStateChanged;
            }


            // Routes the Help routed command, typically F1, to HelpExecuted.
            mainWindow.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, this.HelpExecuted));
            WwanDeviceController wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            // Device data updates re-run the SMS availability check, and connection state changes
            // drive the VPN button.
            wwanDevice.DeviceDataUpdated += controller_DeviceDataUpdated;
            wwanDevice.NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;
            
            /// check sms functionality when we have provider 
            SMTraceUtility.Info(1, String.Format("[SMS] : Provider='{0}', IsSmsSupported='{1}', IsCDMA='{2}'", wwanDevice.Provider?.ProviderName,
                wwanDevice.Provider?.IsSMSSupported, wwanDevice.DeviceInfo.Technology));

            // The startup panel needs four things: DisableSMS is off, a provider exists, the
            // provider supports SMS, and the technology is not CDMA. Only this startup check reads
            // DisableSMS; the later re-checks look only at provider and technology.
            BroadbandSettings settings = ApplicationManager.SettingsController.GetBroadbandSettings();
            if (!settings.DisableSMS && wwanDevice.Provider != null && wwanDevice.Provider.IsSMSSupported &&
                wwanDevice.DeviceInfo.Technology != TechnologyMask.CDMA)
            {
                _smsPanelViewModel = new SMSPanelViewModel();
            }


            if (_smsPanelViewModel != null)
            {
                // Only the panel created here is subscribed. Panels created later by the other
                // handlers do not toggle the window this way.
                _smsPanelViewModel.PhysicalStateChanged += DeviceControlPhysicalStateChanged;
            }

            // VpnController_Initialized removes itself after its first call, so the initial
            // visibility check runs once.
            ApplicationManager.VpnController.Initialized += VpnController_Initialized;
            ApplicationManager.VpnController.DefaultCommandChanged += VpnController_DefaultCommandChanged;
            ApplicationManager.VpnController.ConnectionOperationFinished += VpnController_ConnectionOperationFinished;
            ApplicationManager.VpnController.VpnConnectionChanged += VpnController_VpnConnectionChanged;
            ApplicationManager.SettingsController.ProgramSettingsChanged += SettingsController_ProgramSettingsChanged;
            // Activation data is refreshed on a thread-pool thread so the constructor does not
            // wait for it.
            ThreadPool.QueueUserWorkItem(param => WWanActivationModel.Instance.RefreshActivationData());
        }
        #endregion Init

        #region _gpsDevice_PhysicalStateChanged
        private void _gpsDevice_PhysicalStateChanged(object sender, GenericEventArgs<EventArgs> e)
        {
            // Safe to call from any thread because UpdateGpsTabVisibility marshals itself onto
            // _dispatcher.
            UpdateGpsTabVisibility();
        }
        #endregion _gpsDevice_PhysicalStateChanged

        #region Language
        public bool IsArabic
        {
            // Compares only the two-letter ISO name of the current UI culture. For example,
            // "ar-EG" yields "ar", so the result is true.
            get { return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower() == "ar"; }
        }
        #endregion Language

        #region VpnController_VpnConnectionChanged
        private void VpnController_VpnConnectionChanged(object sender, GenericEventArgs<VpnConnectionEventArgs> e)
        {
            // A VPN state change (connected, or disconnected after Stop) starts a two-second timer
            // and later ones do not restart it, because a non-null _vpnDelayTimer means one is
            // already running. Until it fires, the Start/Stop VPN button stays blocked by
            // _isCanClickVpnActiveCommand, so a second click cannot undo a change that has just happened.
            if (_vpnDelayTimer == null)
            {
                _vpnDelayTimer = new System.Timers.Timer(2000);
                _vpnDelayTimer.Elapsed += timer_Elapsed;
                _vpnDelayTimer.Start();
            }

            // The button follows the WWAN connection state, but the VpnButtonEnabled setter still
            // stores false while the device is unmanaged.
            VpnButtonEnabled = _wwanVM.IsConnected;
        }
        #endregion VpnController_VpnConnectionChanged

        #region OnVpnConnectionOperationFinished
        /// <summary>
		/// Method is called when VPN Connection/Disconnection operation is finished
		/// </summary>
		/// <param name="sender">Object that invokes the method</param>
		/// <param name="e">Event Arguments of the method</param>
        private void VpnController_ConnectionOperationFinished(object sender, GenericEventArgs<OperationResults> e)
        {
            // Re-opens the Start/Stop gate once the controller reports that the connect or
            // disconnect operation has ended.
            _canExecuteVpn = true;
            // InvalidateRequerySuggested only makes WPF re-query CanExecute when it is called on
            // the UI dispatcher, so calls from other threads are marshalled with a blocking
            // Invoke.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new VoidDelegate(CommandManager.InvalidateRequerySuggested));
            }
        }
        #endregion OnVpnConnectionOperationFinished

        #region SmsPanelViewModel
        public ViewModelBase SmsPanelViewModel
        {
            get { return this._smsPanelViewModel; }
        }
        #endregion SmsPanelViewModel

        #region Proprties

        #region ActiveStateCommandText
        public string ActiveStateCommandText
        {
            get
            {
                // The label follows whichever state command the controller currently offers, and
                // VpnController_DefaultCommandChanged raises a change for it.
                if (ApplicationManager.VpnController.ActionCommand != null)
                {
                    return ApplicationManager.VpnController.ActionCommand.CommandText;
                }
                else
                {
                    // Fallback label shown when the controller has no action command.
                    return "ERROR_NAME";
                }
            }
        }
        #endregion ActiveStateCommandText

        #region RefreshVisual
        /// <summary>
        /// used to refresh data in UI for properties that can be changed on other thread without notification to UI
        /// (e.g. properties from Provider)
        /// </summary>
        public void RefreshVisual()
        {
            // Raises PropertyChanged for every property TypeDescriptor finds on this instance, so
            // every binding re-reads its value, including ones whose values did not change.
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(this))
            {
                OnPropertyChanged(p.Name);
            }
        }
        #endregion RefreshVisual
        #endregion

        #region Implementation

        #region Applying the HotKey

        /// <summary>
        /// Win32 call that returns nonzero on success; ShowWindow ignores the result.
        /// </summary>
        [DllImport("user32")]
        public static extern int BringWindowToTop(IntPtr hwnd);
        #endregion Applying the HotKey

        #region _wwanDevice_PhysicalStateChanged
        /// <summary>
        /// Handles WWAN power changes. Power on creates a new SMS panel when the provider supports
        /// SMS and the technology isn't CDMA, replacing any existing panel. Power off always clears
        /// the panel and notifies the view.
        /// </summary>
        private void _wwanDevice_PhysicalStateChanged(object sender, GenericEventArgs<EventArgs> e)
        {
            // Need a wwan device available to check for SMS functionality.
            if (_wwanDevice.IsPowerOn)
            {
                // Looks the controller up again through the device manager instead of reusing
                // _wwanDevice.
                WwanDeviceController wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                // Create the SMS panel.
                if (wwanDevice.Provider != null && wwanDevice.Provider.IsSMSSupported && wwanDevice.DeviceInfo.Technology != TechnologyMask.CDMA)
                {
                    _smsPanelViewModel = new SMSPanelViewModel();
                    OnPropertyChanged("SmsPanelViewModel");
                }
            }
            else
            {
                // Destroy the SMS panel.
                _smsPanelViewModel = null;
                OnPropertyChanged("SmsPanelViewModel");
            }

            // IsManaged, IsUnmanaged and the GPS tab depend on device state, so all three are
            // re-evaluated after any WWAN power change.
            UpdateGpsTabVisibility();
            OnPropertyChanged("IsUnmanaged");
            OnPropertyChanged("IsManaged");
        }
        #endregion _wwanDevice_PhysicalStateChanged

        #region NetworkProperties_ConnectionStateChanged
        private void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Any state other than Connected disables the button at once. A Connected state does
            // not enable it here; enabling happens in OnGetVpnProfilesFinished after the profile
            // query.
            if (e.ConnectionState != ConnectionState.Connected)
            {
                this.VpnButtonEnabled = false;
            }

            this.CheckVpnButtonVisibility();
        }
        #endregion NetworkProperties_ConnectionStateChanged

        // Asks for the VPN profiles to see if a VPN client is present.
        // This is called again when the WWAN connection state and the settings change.

        #region CheckVpnButtonVisibility
       
        private void CheckVpnButtonVisibility()
        {
            WwanDeviceController wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            // Without a connected WWAN link the button is hidden, and no profile query is made.
            if (wwanDevice == null || !wwanDevice.NetworkProperties.IsConnected)
            {
                this.VpnButtonVisible = false;
                return;
            }

            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();

            // If no VPN was set in the App Settings, then exit the method and do not get VPN Profiles.
            if (programSettings == null || String.IsNullOrEmpty(programSettings.VPNClientApp))
            {
                this.VpnButtonVisible = false;
                return;
            }

            // A client name that maps to ClientType.None hides the button, the same as having no
            // client configured.
            ClientType clientType = ApplicationManager.VpnController.GetClientTypeFromClientName(programSettings.VPNClientApp);

            if (clientType == ClientType.None)
            {
                this.VpnButtonVisible = false;
                return;
            }

            // Asynchronous: visibility stays as it is until OnGetVpnProfilesFinished runs with the
            // profile list.
            ApplicationManager.VpnController.GetVpnProfiles(clientType, this.OnGetVpnProfilesFinished, true);
        }
        #endregion CheckVpnButtonVisibility

        #region OnGetVpnProfilesFinished
        // Enables the VPN button if the remote access client connection
        // profile is present on the computer.
        private void OnGetVpnProfilesFinished(object sender, GenericEventArgs<List<string>> e)
        {
            // The returned profile names arrive in e.Message. The button is shown only when a
            // profile is configured and is either in that list or, for a RasDialer client, found
            // by CheckRasEntryName returning ERROR_ALREADY_EXISTS.
            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();

            if (programSettings != null && !String.IsNullOrEmpty(programSettings.VPNProfile))
            {
                ClientType clientType = ApplicationManager.VpnController.GetClientTypeFromClientName(programSettings.VPNClientApp);

                if (e.Message.Contains(programSettings.VPNProfile) || (clientType == ClientType.RasDialer && RasController.CheckRasEntryName(programSettings.VPNProfile) == RasController.ERROR_ALREADY_EXISTS))
                {
                    if (e.Message.Contains(programSettings.VPNProfile) && clientType == ClientType.RasDialer) //indicate that last version before fix tried do not show vpn button
                        SMTraceUtility.Info(3, "OBRANOMainFormViewModel;OnGetVpnProfilesFinished last version before fix tried do not show vpn button=" );

                    // The enabled state is chosen before visibility is set, so the
                    // VpnButtonVisible test below reads the previous value. Example: on the first
                    // callback with WWAN connected, the button hidden and AutoConnectVPN true, the
                    // else branch gives enabled false, and only then does the button become
                    // visible.
                    if (_wwanVM.IsDisconnecting)
                    {
                        VpnButtonEnabled = false;
                    }
                    else if (_wwanVM.IsConnected && VpnButtonVisible)
                    {
                        VpnButtonEnabled = true;
                    }
                    else
                    {
                        VpnButtonEnabled = !programSettings.AutoConnectVPN; //button shoud be disabled in case of AutoConnect
                    }
                    VpnButtonVisible = true;
                    return;
                }
                else
                {
                    // A configured profile that is neither listed nor found as a RAS entry hides
                    // the button.
                    VpnButtonVisible = false;
                    return;
                }
            }
            // Reached when settings are null or no profile name is configured.
            VpnButtonVisible = false;
            return;
        }
        #endregion OnGetVpnProfilesFinished

        #region VpnController_Initialized

        // This method gets called after the Vpn Controller is initialized

        private void VpnController_Initialized(object sender, EventArgs e)
        {
            // Unsubscribes first, so only one initialization triggers the check. Later checks come
            // from connection state and settings changes.
            ApplicationManager.VpnController.Initialized -= this.VpnController_Initialized;
            this.CheckVpnButtonVisibility();
        }
        #endregion VpnController_Initialized

        #region DeviceControlPhysicalStateChanged
        private void DeviceControlPhysicalStateChanged(bool isEnabled)
        {
            // If the control changed state to not present then all system should be disabled.
            _window.Dispatcher.Invoke(new ThreadStart(() => _window.IsEnabled = isEnabled));
        }
        #endregion DeviceControlPhysicalStateChanged

        #region controller_DeviceDataUpdated:
        // Represent : Function the check the Sms support.
        private void controller_DeviceDataUpdated(object sender, EventArgs e)
        {
            // Blocks the raising thread until the SMS check has run on the window's UI thread.
            _window.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(this.CheckSmsFunctionalityByProvider));
        }
        #endregion controller_DeviceDataUpdated:

        #region CheckSmsFunctionalityByProvider
        /// <summary>
        /// This function is called when the device data was updated.
        /// </summary>
        /// Represent :Function that check Sms functionality by the provider.
        private void CheckSmsFunctionalityByProvider()
        {
            // The panel is created only when none exists and cleared only when one exists, so
            // SmsPanelViewModel notifications fire only on an actual change.
            lock (locker)
            {
                WwanDeviceController wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                SMTraceUtility.Info(1, String.Format("[SMS] : Update SMS View - > Provider='{0}', IsSmsSupported='{1}', IsCDMA='{2}'", wwanDevice.Provider?.ProviderName,
                                                                                            wwanDevice.Provider?.IsSMSSupported, wwanDevice.DeviceInfo.Technology));
                if (wwanDevice.Provider != null && wwanDevice.Provider.IsSMSSupported && wwanDevice.DeviceInfo.Technology != TechnologyMask.CDMA)
                {

                    // Create the SMS panel.
                    if (_smsPanelViewModel == null)
                    {
                        _smsPanelViewModel = new SMSPanelViewModel();
                        OnPropertyChanged("SmsPanelViewModel");
                    }
                }
                else
                {
                    //Destroy the SMS panel
                    if (_smsPanelViewModel != null)
                    {
                        _smsPanelViewModel = null;
                        OnPropertyChanged("SmsPanelViewModel");
                    }
                }
            }
        }
        #endregion CheckSmsFunctionalityByProvider



        #region Commands

        #region ShowHelp
        public ICommand ShowHelp
        {
            get
            {
                if (_showHelp == null)
                {
                    // Passing a null parent control opens the help file without an owner. The
                    // command is always executable.
                    _showHelp = new RelayCommand(param => System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath),
                        param => true);
                }
                return _showHelp;
            }
        }
        #endregion ShowHelp

        #region ShowAboutDialog
        /// <summary>
        /// It occurs when we clicked on 'View'->'About'
        /// </summary>
        public ICommand ShowAboutDialog
        {
            get
            {
                // Created on first access and reused, so every binding gets the same command
                // instance.
                return _showAboutDialog ?? (_showAboutDialog = new RelayCommand(param => OnAbout()));
            }
        }
        #endregion ShowAboutDialog

        #region ShowSettingsCommand
        public ICommand ShowSettingsCommand
        {
            get
            {
                return _showSettingsCommand ?? (_showSettingsCommand = new RelayCommand(param =>  ShowSettings()));
            }   
        }
        #endregion ShowSettingsCommand

        #region StopVPNCommand
        public ICommand StopVPNCommand
        {
            get
            {
                // CanStopVPN queries the controller's connection state each time WPF re-queries
                // the command.
                return _stopVPNCommand ?? (_stopVPNCommand = new RelayCommand(param => this.StopVPN(), param => this.CanStopVPN));
            }
        }
        #endregion StopVPNCommand

        #region ActiveVPNCommand
        /// <summary>
        /// This command is used to change the VPN state form Start to Stop and vice versa
        /// </summary>
        public ICommand ActiveVPNCommand
        {
            get
            {
                return _activeVPNCommand ?? (_activeVPNCommand = new RelayCommand(param => this.InvokeActiveVpnCommand(param), param => this.CanInvokeActiveVpnCommand()));
            }
        }
        #endregion ActiveVPNCommand

        #region CanInvokeActiveVpnCommand
        private bool CanInvokeActiveVpnCommand()
        {
            // Both flags must be true. _canExecuteVpn covers a start still in progress, and
            // _isCanClickVpnActiveCommand covers the two-second delay after a stop.
            return _canExecuteVpn && _isCanClickVpnActiveCommand;
        }
        #endregion CanInvokeActiveVpnCommand

        #region InvokeActiveVpnCommand
        /// <summary>
        /// for start of vpn
        /// 1. GET VPNProfile from settings
        /// for default command is used pre configured command
        ///                     - start vpn
        ///                     - stop vpn
        /// 
        ///     in case of stop it just disconnects actual connection
        /// 
        /// </summary>
        /// <param name="param"></param>
        private void InvokeActiveVpnCommand(object param)
        {
            lock (this._lockVpnCommand)
            {
                SMTraceUtility.Info(3, "InvokeActiveVpnCommand;CanChooseVONActive command=" + this._isCanClickVpnActiveCommand);

                // Checked again inside the lock because a CanExecute result can be stale by the
                // time a click arrives.
                if (_isCanClickVpnActiveCommand) //wait 2 sec if vpn button wase clicked
                {
                    // Dispatches on the controller's current command type; any type other than
                    // StopVpn or StartVpn does nothing.
                    if (ApplicationManager.VpnController.ActionCommand.CommandType == StateCommandType.StopVpn)
                    {
                        SMTraceUtility.Info(3, "InvokeActiveVpnCommand; VPN STOP");
                        // Stopping blocks further clicks until the Disconnected event starts the
                        // two-second timer and it fires. Only timer_Elapsed sets the flag back to
                        // true.
                        this._isCanClickVpnActiveCommand = false;
                        ApplicationManager.VpnController.ActionCommand.Invoke(null); // Stop VPN
                    }
                    else if (ApplicationManager.VpnController.ActionCommand.CommandType == StateCommandType.StartVpn)
                    {
                        SMTraceUtility.Info(3, "InvokeActiveVpnCommand;StartVpn");
                        ProgramSettings settings = ApplicationManager.SettingsController.GetProgramSettings();

                        // Without program settings the start is abandoned and both gates are left
                        // untouched.
                        if (settings == null)
                        {
                            SMTraceUtility.Info(3, "InvokeActiveVpnCommand;StartVpn; ProgramSettings is null");
                            return;
                        }
                        if (!String.IsNullOrEmpty(settings.VPNProfile))
                        {
                            SMTraceUtility.Info(3, "InvokeActiveVpnCommand;StartVpn; VPN STARTING");
                            // Start vpn -
                            ApplicationManager.VpnController.ActionCommand.Invoke(
                                new VpnProfile(ApplicationManager.VpnController.GetClientTypeFromClientName(settings.VPNClientApp),
                                               settings.VPNProfile));
                            // Blocks further Start/Stop clicks until
                            // VpnController_ConnectionOperationFinished sets the flag back to
                            // true.
                            this._canExecuteVpn = false;
                        }
                        else
                        {
                            SMTraceUtility.Info(3, "InvokeActiveVpnCommand;StartVpn; progSettings.VPNProfile is NullOrEmpty");
                        }
                    }
                }
            }
        }
        #endregion InvokeActiveVpnCommand

        #region timer_Elapsed
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing object
        /// is set, so the command requery below must be marshalled to the UI thread.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops and disposes this timer and nulls the field. The next VPN state change then
            // starts a fresh two-second delay instead of finding an old timer.
            _vpnDelayTimer.Stop();
            _isCanClickVpnActiveCommand = true;
            _vpnDelayTimer.Elapsed -= timer_Elapsed;
            _vpnDelayTimer.Dispose();
            _vpnDelayTimer = null;
            // Local copy so that the null check and the dispatcher calls use the same reference.
            var window = _window;
            if (window != null)
            {
                if (window.Dispatcher.CheckAccess())
                {
                    CommandManager.InvalidateRequerySuggested();
                }
                else
                {
                    // Forces WPF to re-query CanInvokeActiveVpnCommand, so the Start/Stop button
                    // re-enables without waiting for user input.
                    window.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
                }
            }
        }
        #endregion timer_Elapsed
        #endregion Commands

        #region Visibilities
        #region IsManaged
        public bool IsManaged
        {
            // Any WWAN state other than ReadOnly, including NotPresent or Error, counts as
            // managed.
            get { return this._wwanDevice.DeviceState.State != PhysicalState.ReadOnly; }
        }
        #endregion IsManaged

        #region IsUnmanaged
        public bool IsUnmanaged
        {
            get { return !this.IsManaged; }
        }
        #endregion IsUnmanaged

        #region VpnButtonEnabled
        /// <summary>
        /// command should be invokable only when wwan device is connected
        /// </summary>
        public bool VpnButtonEnabled
        {
            get
            {
                return this._vpnButtonEnabled;
            }
            set
            {
                // The comparison uses the requested value, but the stored value is forced to false
                // when unmanaged. Example: unmanaged, field false, value true: the check passes,
                // false is stored, and PropertyChanged is raised with no real change.
                if (this._vpnButtonEnabled != value)
                {
                    this._vpnButtonEnabled = this.IsManaged ? value : false;
                    this.OnPropertyChanged("VpnButtonEnabled");
                }
            }
        }
        #endregion VpnButtonEnabled

        #region VpnButtonVisible
        /// <summary>
        /// vpn subprogram is available and set to settings
        /// </summary>
        public bool VpnButtonVisible
        {
            get { return (_vpnButtonVisible); }
            set
            {
                if (_vpnButtonVisible != value)
                {
                    _vpnButtonVisible = value;
                    OnPropertyChanged("VpnButtonVisible");
                }
            }
        }
        #endregion VpnButtonVisible
        #endregion Visibilities

        #region Devices
        /// <summary>
        /// Tab sources for the device area. The WWAN view model is always present; the GPS view
        /// model comes and goes with GPS state.
        /// </summary>
        public ObservableCollection<ViewModelBase> Devices
        {
            get;
            private set;
        }
        #endregion Devices

        #region ShowDeviceTabHeader
        public bool ShowDeviceTabHeader
        {
            get
            {
                return _showDeviceTabHeader;
            }
            set
            {
                // Raises a change only when the value differs.
                if (_showDeviceTabHeader == value)
                {
                    return;
                }
                _showDeviceTabHeader = value;
                OnPropertyChanged("ShowDeviceTabHeader");
            }
        }
        #endregion ShowDeviceTabHeader

        #region SelectedDevice
        public ViewModelBase SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // Notifies IsSmsPanelVisible only; no change is raised for SelectedDevice itself.
                _selectedDevice = value;
                OnPropertyChanged("IsSmsPanelVisible");
            }
        }
        #endregion SelectedDevice

        #region IsSmsPanelVisible
        public bool IsSmsPanelVisible
        {
            // True only while the WWAN tab is selected; a null selection gives false.
            get { return this._selectedDevice is WWanDeviceControlViewModel; }
        }
        #endregion IsSmsPanelVisible

        #region UpdateGpsTabVisibility
        private void UpdateGpsTabVisibility()
        {
            // Calls from other threads re-enter this method through a blocking Invoke on
            // _dispatcher, so Devices is only changed on that thread.
            if (_dispatcher.CheckAccess())
            {
                if (_gpsDevice != null)
                {
                    if (_gpsDevice.Present)
                    {
                        // The GPS tab is shown only for a present device whose state is none of
                        // ReadOnly, NotPresent, Error or Simulation.
                        if (_gpsDevice.DeviceState.State != PhysicalState.ReadOnly && _gpsDevice.DeviceState.State != PhysicalState.NotPresent && _gpsDevice.DeviceState.State != PhysicalState.Error && _gpsDevice.DeviceState.State != PhysicalState.Simulation)
                        {
                            // Run a query.
                            if (!_gpsVM.ConnectionTimedOut && _gpsDevice.DeviceState.State == PhysicalState.Unknown)
                            {
                                _gpsVM.UpdateCommand.Execute(null);
                            }

                            // The Contains check keeps repeated calls from adding the GPS view
                            // model twice.
                            if (!Devices.Contains(_gpsVM))
                            {
                                Devices.Add(_gpsVM);

                            }
                            ShowDeviceTabHeader = true;
                        }
                        else
                        {
                            if (Devices.Contains(_gpsVM))
                            {
                                Devices.Remove(_gpsVM);
                            }
                            ShowDeviceTabHeader = false;
                        }
                    }
                    else
                    {
                        // When Present is false, only the header is hidden; a GPS view model added
                        // earlier stays in Devices.
                        ShowDeviceTabHeader = false;
                    }
                }
                else
                {
                    ShowDeviceTabHeader = false;
                }
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateGpsTabVisibility));
            }
        }

        #endregion UpdateGpsTabVisibility
        #region WndProc
        /// <summary>
        /// to handle messages send by OBRANOService
        /// </summary>
        /// <param name="m">Message to parse</param>
        public void WndProc(ref Message m)
        {
            // Connect and disconnect messages pass WParam and LParam to the controller as ints.
            // IntPtr.ToInt32 throws OverflowException on a 64-bit process if a value does not fit.
            // Messages with other IDs are ignored.
            if (m.Msg == ServiceMessageValues.VPN_CONNECTED_MSG)
            {
                ApplicationManager.VpnController.ConnectedEvent(m.WParam.ToInt32(), m.LParam.ToInt32());
            }
            else
            {
                if (m.Msg == ServiceMessageValues.VPN_DISCONNECTED_MSG)
                {
                    ApplicationManager.VpnController.DisconnectedEvent(m.WParam.ToInt32(), m.LParam.ToInt32());
                }
                else
                {
                    if (m.Msg == ServiceMessageValues.SHOW_UCM_WINDOW)
                    {
                        ShowWindow();
                    }
                }
            }
        }
        #endregion WndProc
        #region ShowSettings
        /// <summary>
        /// Holds the most recently opened settings window; each ShowSettings call replaces it.
        /// </summary>
        private StyleWindow settings;        

        /// <summary>
        /// Opens a new settings window on every call, owned by the main window, with F1 bound to
        /// the settings view model's help.
        /// </summary>
        private void ShowSettings()
        {
            SMTraceUtility.Info(3, "OBRANOMainFormViewModel; create new settings");
            settings = new StyleWindow();     
            settings.IsAutoSetMaxHeight = true;                            
            settings.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            settings.Owner = _window;
            var viewModel = new ApplicationSettingsContainerViewModel(settings);
            settings.Title = SR_VM.GetString("Settings_Title");

            settings.InputBindings.Add(new InputBinding(new RelayCommand(param => viewModel.ShowHelp()), new KeyGesture(Key.F1)));

            
            settings.ResizeMode = ResizeMode.NoResize;
            settings.WindowStyle = WindowStyle.None;
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settings.Content = viewModel;
            settings.DataContext = viewModel;

			settings.WindowType = StyleWindow.WindowTypes.Simple;

            SMTraceUtility.Info(3, "OBRANOMainFormViewModel; before settings.Show");
            // Show returns immediately because the settings window is modeless.
            settings.Show();
            SMTraceUtility.Info(3, "OBRANOMainFormViewModel; after settings.Show");
            // The main window is disabled while settings are open. Settings is shown modelessly,
            // and StyleWindow.OnClosed enables the main window again for a Simple window.
            _window.IsEnabled = false;            
        }

        #endregion ShowSettings
        #region StopVPN
        // This function used for stop any VPN connection.
        private void StopVPN()
        {
            SMTraceUtility.Info(3, "[OBRANOMainFormViewModel] : Clicked 'Stop VPN'.");
            // Asks the controller to disconnect; it does not touch the Start/Stop gates.
            ApplicationManager.VpnController.Disconnect();
        }
        #endregion StopVPN

        #region CanStopVPN
        private bool CanStopVPN
        {
            get
            {
                VpnConnectionEventArgs vpnConnectionEventArgs;
                ApplicationManager.VpnController.GetVpnConnectionState(out vpnConnectionEventArgs);
                // The Stop VPN command is executable when the reported state is Connected.
                return vpnConnectionEventArgs.Connected == VpnConnectionEventArgs.VpnConnectionState.Connected;
            }
        }
        #endregion CanStopVPN

        #region ShowWindow
        // Represent : Default message from the service, that will brig the main window to the front.
        // THIS METHOD IS USED BY THE SERVICE. CHANGING IT WILL AFFECT THE SERVICE.
        private void ShowWindow()
        {
            // Restores a minimized window first, because raising a minimized window would leave it
            // minimized.
            if (_window.WindowState == System.Windows.WindowState.Minimized)
            {
                _window.WindowState = System.Windows.WindowState.Normal;
            }

            // Raises the native window by the handle from WindowInteropHelper, then WPF's Show and
            // Activate give it focus.
            BringWindowToTop(_interopHelper.Handle);

            _window.ShowInTaskbar = true;
            _window.Show();
            _window.Activate();
        }
        #endregion ShowWindow
        #region HelpExecuted
        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the same help file as the ShowHelp command.
            System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath);
        }
        #endregion HelpExecuted

        #region SettingsController_ProgramSettingsChanged
        private void SettingsController_ProgramSettingsChanged(object sender, EntityChangedEventArgs<ProgramSettings> e)
        {
            // Any program settings change, such as a new VPN client or profile, re-runs the
            // visibility check.
            this.CheckVpnButtonVisibility();
        }
        #endregion SettingsController_ProgramSettingsChanged

        #region VpnController_DefaultCommandChanged
        private void VpnController_DefaultCommandChanged(object sender, EventArgs e)
        {
            // Refreshes the button label after the controller switches between its start and stop
            // commands.
            OnPropertyChanged("ActiveStateCommandText");
        }
        #endregion VpnController_DefaultCommandChanged

        #region show diagnostics
        // A function that creates a window of the Connection Log Message
        public void ShowDiagnostics()
        {
            // Opens the connection log as a modal dialog owned by the main window; the call
            // returns only after it closes.
            var window = new StyleWindow();
            var viewModel = new ConnectionLogViewModel(window);
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.Owner = _window;
            window.Title = viewModel.LogCaption;
            window.ResizeMode = ResizeMode.NoResize;
            window.Content = viewModel;
            window.DataContext = viewModel;
            window.WindowStyle = WindowStyle.None;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ResizeMode = ResizeMode.NoResize;
            window.IsAutoSetMaxHeight = false;
            window.TopBottomSpaceFree = 8;

            window.ShowDialog();
        }
        #endregion show diagnostics

        #region ShowMinimizeWarning
       
        public void DoShowMinimizeWarning()
        {           
            // The warning dialog is shown only while ShowMinimizedWarningDialog is set in program
            // settings.
            var settings = ApplicationManager.SettingsController.GetProgramSettings();

            // Check whether to give the minimize warning.
            if ( settings.ShowMinimizedWarningDialog )
            {
                var mw = new StyleWindow();
                mw.Owner = _window;
                mw.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                mw.Title = SR_VM.GetString("AboutWindow_Title");
                mw.ResizeMode = ResizeMode.NoResize;
                mw.WindowStyle = WindowStyle.None;
                mw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The view model receives the window's Close method so it can close its own
                // dialog.
                mw.Content = new MinimizeWarningViewModel(mw.Close);
                mw.ShowDialog();
                
            }            
        }
        #endregion ShowMinimizeWarning
        
        #endregion Implementation

        #region OnAbout
        public void OnAbout()
        {
            // Modal About dialog owned by the main window; AboutViewModel closes it through the
            // passed Close delegate.
            StyleWindow mw = new StyleWindow();

            mw.Owner = _window;
            mw.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            mw.Title = SR_VM.GetString("AboutWindow_Title");
            mw.ResizeMode = ResizeMode.NoResize;
            mw.WindowStyle = WindowStyle.None;
            mw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mw.Content = new AboutViewModel(mw.Close);
            mw.ShowDialog();
        }
        #endregion

        #region Power

        /// <summary>
        /// used for power off  WWAN radio.
        /// 1 check that power if on 
        /// 2 switch power
        /// </summary>
        public void PowerDown()
        {
            //Power settings - read from settings
            var settings = ApplicationManager.SettingsController.GetProgramSettings();

            var controller = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            // Switches power off only when it is on. A false result from SwitchPower is logged and
            // the method returns normally.
            if (controller.PowerProperties.IsPowerOn) 
            {
                if (!controller.PowerProperties.SwitchPower(false))
                {
                    SMTraceUtility.Trace(1,( "Failed to power wwan off"));
                }                
            }

        }
        #endregion Power================================

        /// <summary>
        /// Written only through PocessCommunicationError, which also raises the change
        /// notification.
        /// </summary>
        public bool IsCommunicationError
        {
            get
            {
                return _isCommunicationError;
            }
            private set { _isCommunicationError = value; }
        }

        /// <summary>
        /// Re-enters itself synchronously on the application dispatcher when called from another
        /// thread. For either flag value it closes every window owned by the main window and then
        /// stops the WWAN view model.
        /// </summary>
        public void PocessCommunicationError(bool isError)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(
                    new Action<bool>(PocessCommunicationError), isError);
                return;
            }

            IsCommunicationError = isError;

            OnPropertyChanged("IsCommunicationError");

            foreach (Window window in _window.OwnedWindows)
            {
                window.Close();
            }

            _wwanVM.Stop();
        }

        //WARNING_BIOS_DISABLED_WWAN
        public bool ShowErrorIfDisabledInBIOS()
        {
            // The modal balloon is shown while holding the lock, so the method returns only after
            // the user closes it.
            lock (_errorBalloonLocker)
            {
                if (_wwanVM.IsDisabledInBIOS)
                {
                    // Shown only when the WWAN view model reports the radio disabled in BIOS. The
                    // balloon uses that view model's warning text and targets the main window.
                    var balloonErrorDisableInBIOS = new BalloonWindow(true);
                    var balloonWindowViewModel = new BalloonWindowViewModelBase();
                    balloonWindowViewModel.MessageText = _wwanVM.DisabledInBIOSWarning;
                    balloonErrorDisableInBIOS.Content = balloonWindowViewModel;
                    balloonErrorDisableInBIOS.IsCloseButtonVisible = true;
                    balloonErrorDisableInBIOS.Target = _window;

                    balloonErrorDisableInBIOS.ShowDialog();

                    // True means the balloon was shown and has closed; false means no BIOS
                    // restriction was reported.
                    return true;
                }
                return false;
            }
        }

        protected override void OnDispose()
        {
            // Disposes the GPS view model, which was created when the field was initialized.
            if (_gpsVM != null)
            {
                _gpsVM.Dispose();
            }
        }
    }
}
