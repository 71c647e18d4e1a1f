/*
 * Starts a WPF tray application and keeps it to one copy per machine. Main applies the configured
 * culture, requires .NET Framework 4 with a service pack, and takes a machine-wide named mutex.
 * The first instance shows a splash screen, blocks in Init until the application manager reports
 * initialization (which may also power on the WWAN device), then builds the main window, tray icon
 * and view model and runs the message loop. A later launch either asks the running window to show
 * itself or reports an error. Static fields carry state between the event handlers, and every exit
 * path ends in ShutDownProgram.
 */
#region Using Directives

using System;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using PelsaTor.Atlantis.UI.Properties;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.ViewModel;
using PelsaTor.SharedUI.WPF;
using PelsaTor.WwanDiagnostics;
using hp.BRANEREX.UI.Controls;
using SM = PelsaTor.Presentation;

using System.Windows.Forms;

using AppDataSettingsProxy = PelsaTor.Atlantis.UI.Properties.Settings;
using Action = System.Action;
#endregion

namespace PelsaTor.Atlantis.UI
{
    // Inside the namespace, so that it wins over the namespace PelsaTor.Resources (PelsaTor.Resources.WPF).
    using Resources = PelsaTor.Atlantis.UI.Properties.Resources;

    /// <summary>
    /// This is the entry point of this application.
    /// </summary>
	public partial class Program
	{
		#region Fields

		/// <summary>
		/// Auto-reset event that Instance_InitializationComplete sets and Init waits on.
		/// </summary>
		private static AutoResetEvent _initializationEvent = new AutoResetEvent(false);
		/// <summary>
		/// Not null only while AutoPowerOnWWanDevice waits for the device to leave its initializing
		/// states; WwanDevice_DeviceStateChanged sets it.
		/// </summary>
		private static AutoResetEvent _servicePowerManagementReadyEvent = null;
		/// <summary>
		/// Stays null until Main creates it after Init, so WWAN handlers that fire earlier must
		/// check for null.
		/// </summary>
		private static SMNotifyIconHelper _notifyIcon = null;
		private static SplashScreen _appSplash = null;
		/// <summary>
		/// Set just before RunCommandLine and the message loop; ShutDownProgram stops tracing
		/// itself only while this is false.
		/// </summary>
		private static bool _isApplicationStarted = false;
        /// <summary>
        /// Read by Init: while true, Init returns false whatever the wait result.
        /// </summary>
        private static bool _isCommunicationFailed = false;

		/// <summary>
		/// Init sets this to ShowUcm before starting the application manager.
		/// </summary>
		internal static Commands2Run ucmCommands2Run = Commands2Run.None;

		/// <summary>Set once the program shuts down, whose closing of the main window is no hiding to the tray.</summary>
		internal static bool IsExiting;

		#endregion

		//---------------------------------------------------------------------
		#region Methods

		#region Program Loading And WinMain Entry Point

        private const int APPCONTROLLER_INIT_TIMEOUT = 3 * 100 * 1000;

        private static App _app;

        private static OBRANOMainForm _mainWindow;

        /// <summary>
        /// Replaced with a fresh view model by OnReconnectionComplete.
        /// </summary>
        private static OBRANOMainFormViewModel _mainVM;
        /// <summary>
        /// Set by ApplicationManager_CommunicationError and cleared on reconnection; Main reads it
        /// once the view model exists, because an error raised during Init finds _mainVM still
        /// null.
        /// </summary>
        private static bool _isCommunicationError;

        #region Win32 API declarations
        /// <summary>
        /// user32 PostMessage queues a message to a window and returns without waiting for it to be
        /// handled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hwnd, IntPtr wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// user32 SendMessage, unlike PostMessage, returns only after the target window procedure
        /// has handled the message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hwnd, IntPtr wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// user32 BringWindowToTop moves the given window to the top of the Z order.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int BringWindowToTop(IntPtr hwnd);
        #endregion

        /// <summary>
		/// This is the entry point of this application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
            // Runs first so that the thread cultures and the WPF Language metadata override are in
            // place before the splash screen, App or any window exists.
            ApplyAppSettingsCulture();
                        
			bool createdNew;

            // The app runs only when .NET Framework 4 is installed with a service pack level above
            // 0; otherwise the install message is shown and no mutex is created.
            if (PelsaTor.Common.FrameworkVersionDetection.IsInstalled(FrameworkVersion.Version40) &&
                PelsaTor.Common.FrameworkVersionDetection.GetServicePackLevel(FrameworkVersion.Version40) > 0)
            {
                try
                {
                    // With initiallyOwned true, createdNew comes back true only for the process
                    // that created the mutex. The "Global\" prefix puts the name in the
                    // machine-wide namespace, so launches in other sessions see the same mutex.
                    using (Mutex mutex = new Mutex(true, "Global\\IXVEVO.ConnectionManager", out createdNew))
                    {
                        if (createdNew)
                        {
                            SMTraceUtility.Info(1, "#### IXVEVO.UCM: Starting new instance ####");

                            // The resolver is hooked only in the first instance; a second launch
                            // never loads application assemblies through it.
                            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                            // Allow everyone full control of the mutex and the current
                            // user to take ownership of it.
                            //
                            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                            // The security descriptor built here is applied to the mutex further
                            // down by SetAccessControl.
                            MutexSecurity mutexSecurity = new MutexSecurity();
                            MutexAccessRule mutexRule = new MutexAccessRule(sid,
                                                             MutexRights.FullControl, AccessControlType.Allow);
                            mutexSecurity.AddAccessRule(mutexRule);

                            try
                            {
                                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                                MutexAccessRule mutexOwner = new MutexAccessRule(wi.User,
                                                             MutexRights.TakeOwnership, AccessControlType.Allow);
                                // The second-instance path later searches the mutex ACL for
                                // exactly this TakeOwnership rule to tell whether the running copy
                                // belongs to the same user. If adding it fails, the error is
                                // logged and the ACL is applied with only the world rule.
                                mutexSecurity.AddAccessRule(mutexOwner);
                            }
                            catch (Exception ex)
                            {
                                SMTraceUtility.Trace(TraceLevel.Error, "MutexAccessRule failed to add");
                                SMTraceUtility.Trace(TraceLevel.Error, ex);
                            }

                            // Replaces the mutex's access rules with the ones built above.
                            mutex.SetAccessControl(mutexSecurity);

                            using (StopwatchTracer sw = new StopwatchTracer("GuestUser check"))
                            {
                                // Guest sessions stop here, before the splash screen or App exist,
                                // so stopping the trace is the only cleanup needed.
                                if (SystemInfo.IsGuestUser())
                                {
                                    SMTraceUtility.Trace(TraceLevel.Verbose, "Guest user is not supported");
                                    System.Windows.Forms.MessageBox.Show(
                                        Resources.OBRANO_GuestNotSupported,
                                        Resources.OBRANO_Title);
                                    SMTraceUtility.Stop();
                                    return;
                                }
                            }

                            // Show(false) turns off auto-close, so the splash stays up until
                            // CloseSplashScreen runs after startup or in the outer catch.
                            _appSplash = new SplashScreen("resources/splash.png");
                            _appSplash.Show(false);

                            // Constructing App makes it Application.Current, which the next line
                            // relies on to hook the unhandled-exception handler.
                            _app = new App();

                            // Any exception escaping a dispatcher callback goes to
                            // ShutDownProgramOnError, which shows the error dialog and shuts the
                            // app down.
                            System.Windows.Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                            try
                            {
                                //Inject Assembly (.dll) name for branding file
                                BroadbandBranding.XmlFilePath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
                                // The branding path is set to the executable's folder before
                                // InitializeComponent loads the App resources.
                                _app.InitializeComponent();

                                // Fixing the minimum threadpool thread count...
                                ThreadPool.SetMinThreads(60, 5);

                                // These are subscribed before Init so that a communication failure
                                // during startup is still recorded in _isCommunicationError.
                                ApplicationManager.CommunicationError += ApplicationManager_CommunicationError;
                                ApplicationManager.ReconnectionComplete += ApplicationManager_ReconnectionComplete;

                                // Call Init before any filters are instantiated...
                                bool isCommunicationFail = false;
                                using (StopwatchTracer sw = new StopwatchTracer("Init()"))
                                {
                                    // Blocks the UI thread for up to five minutes while the
                                    // application manager starts.
                                    isCommunicationFail = Init();
                                }
                                

                                StyleWindow.AutoSetMaxHeightLog += StyleWindow_AutoSetMaxHeightLog;

                                _mainWindow = new OBRANOMainForm();

                                EndeavorCommonErrorMessageViewModel.ParentWindow = _mainWindow;

                                //First create the NotifyIcon helper class with an empty MenuStrip.
                                _notifyIcon = new SMNotifyIconHelper(_mainWindow);
                                // A shutdown request from the tray icon goes through
                                // ShutDownProgram(false), so WWAN power-off on exit is still
                                // honoured.
                                _notifyIcon.ShutDownApplication += ShutDownApplicationOnNotifyIcon;

                                //Create viewmodel binded with mainform window
                                //
                                using (StopwatchTracer sw = new StopwatchTracer("new OBRANOMainFormViewModel()"))
                                {
                                    // The view model takes the window, so it is built after both
                                    // the window and the tray icon exist.
                                    _mainVM = new OBRANOMainFormViewModel(_mainWindow);
                                }

                                if (_isCommunicationError)
                                {
                                    // Applies a communication error raised during Init, when no
                                    // view model existed yet to receive it.
                                    _mainVM.PocessCommunicationError(true);
                                }

                                //Make sure only one window shows once
                                ApplicationManager.Hwnd = WindowsMessenger.WindowHandle;

                                using (StopwatchTracer sw = new StopwatchTracer("ApplicationManager.VpnController"))
                                {
                                    // The VPN controller starts only after the window and view
                                    // model exist, so its events have a UI to reach.
                                    ApplicationManager.VpnController.Start();
                                }

                                // Loaded refreshes the tray icon; Activated runs the one-time BIOS
                                // check.
                                _mainWindow.Loaded += MainWindow_Loaded;
                                _mainWindow.Activated += MainWindow_Activated;

                                //Other initials commands are put in MainWindow_Activated event

                                /* The main window to show. */
                                _app.MainWindow = _mainWindow;
                                // Closing the main window ends _app.Run and with it the process.
                                _app.ShutdownMode = ShutdownMode.OnMainWindowClose;

                                using (StopwatchTracer sw = new StopwatchTracer("ProgressWindow.SubscribeToAsyncOperationsEvent()"))
                                {
                                    ProgressWindow.SubscribeToAsyncOperationsEvent(_mainWindow);
                                }

                                using (StopwatchTracer sw = new StopwatchTracer("NotificationController.Instance.Initialize"))
                                {
                                    NotificationController.Instance.Initialize(_mainWindow);
                                }

                                // The splash is closed only after all startup work, so it covers
                                // the whole Init wait.
                                CloseSplashScreen();

                                StopwatchTracer.TraceTotalUseTime("OBRANO Startup time");
                               
                                var loaded = false;
                                // Looks for the serializer assembly by case-insensitive name among
                                // the loaded assemblies. A missing one is only logged, and startup
                                // continues.
                                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                                {
                                    if (string.Compare(a.GetName().Name, 
                                        "PelsaTor.Application.XmlSerializers", 
                                        true) == 0)
                                    {
                                        loaded = true;
                                        break;
                                    }
                                }

                                if (!loaded)
                                    SMTraceUtility.Info(1, 
                                      "Assembly PelsaTor.Application.XmlSerializers.dll was not loaded.");
                                
                                
                                // Set before RunCommandLine, so a shutdown that starts from a
                                // command-line action leaves trace stopping to the normal exit
                                // path.
                                _isApplicationStarted = true;

                                RunCommandLine(args);

                                // Blocks until _app.Shutdown is called or the main window closes.
                                _app.Run();
                            }
                            catch (Exception ex)
                            {
                                // Pay special attention to IXVEVO.UCM production.
                                //
                                ShutDownProgramOnError(ex);
                            }
                        }
                        else
                        {
                            //UI redisign just keep this mutex to make only one copy of OBRANO run
                            using (Mutex twoInstancesMutex = new Mutex(true, "Global\\IXVEVO.ConnectionManager2", out createdNew))
                            {
                                // Only one launcher at a time gets past this second mutex. If it
                                // also exists, this process exits silently with no message.
                                if (createdNew)
                                {
                                    SMTraceUtility.Trace(TraceLevel.Info, "IXVEVO.UCM: Starting second instance");

                                    bool hasCurrentUserTakeOwnershipAccessRules = false;

                                    WindowsIdentity current = WindowsIdentity.GetCurrent();
                                    // Reads the ACL of the first instance's mutex. That instance
                                    // added a TakeOwnership rule for its own user's SID.
                                    MutexSecurity ms = mutex.GetAccessControl();
                                    foreach (MutexAccessRule mutexAccessRule in ms.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                                    {
                                        // The rights must equal TakeOwnership exactly, so the
                                        // world FullControl rule never matches. SIDs are compared
                                        // as case-insensitive strings. A match means the running
                                        // copy belongs to the current user.
                                        if (mutexAccessRule.MutexRights == MutexRights.TakeOwnership &&
                                            mutexAccessRule.AccessControlType == AccessControlType.Allow &&
                                            String.Compare(mutexAccessRule.IdentityReference.Value, current.User.Value, true) == 0)
                                        {
                                            hasCurrentUserTakeOwnershipAccessRules = true;
                                            break;
                                        }
                                    }

                                    //UI redesign - just restore the UCM main window when MASTER instance already exists
                                    if (hasCurrentUserTakeOwnershipAccessRules)
                                    {
                                        // Same user: the running copy is asked to show its window.
                                        // Otherwise it belongs to another user, and an error box
                                        // is shown instead.
                                        WindowsMessenger.SendMessage("HP_UCM_MESSAGE_SERVER", ServiceMessages.SHOW_UCM_WINDOW, IntPtr.Zero, IntPtr.Zero);
                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show(
                                            Resources.Error_SecondInstance,
                                            Resources.OBRANO_Title,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                    }

                                    SMTraceUtility.Stop();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure may leave the splash open. CloseSplashScreen returns at once if
                    // the splash is already gone.
                    CloseSplashScreen();

                    SMTraceUtility.Trace(TraceLevel.Error, ex.Message);
                    SMTraceUtility.Trace(TraceLevel.Error, ex);
                    SMTraceUtility.Stop();
                }
            }
            else
            {
                // The MessageBox replaces the Console output. Need this
                //  message shown when IS not installed.
                //
                System.Windows.Forms.MessageBox.Show(
                    Resources.Error_Install_NET_35,
                    Resources.Error_Install_NET_35_Title);
            }
        }

        /// <summary>
        /// DateTime.Now 之类的会用到CurrentCulture
        /// </summary>
        private static void ApplyAppSettingsCulture()
        {
            SMTraceUtility.Info(1, "#### IXVEVO.UCM: Applying App Settings Culture ####");

            // Starts from the thread's current culture, which is kept if the setting is "default"
            // or the custom name fails to parse.
            CultureInfo oriCurrentCulture = Thread.CurrentThread.CurrentCulture;
            LogCurrentCultureAll("Original culture");

            // The comparison ignores case, so "Default" or "DEFAULT" also keep the system culture.
            if (!AppDataSettingsProxy.Default.CustomCulture.ToLower().Equals("default"))
            {
                try
                {
                    // An unknown culture name makes the constructor throw. The catch only logs,
                    // and the original culture stays.
                    oriCurrentCulture = new CultureInfo(AppDataSettingsProxy.Default.CustomCulture);
                    LogCurrentCulture(oriCurrentCulture, "To apply custom culture");
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Info(TraceLevel.Error,
                        string.Format("Failed to apply custom culture '{0}'. Exception : {1}",
                        AppDataSettingsProxy.Default.CustomCulture,
                        SMTraceUtility.FormatException(ex)));
                }
            }

            // The formatting and UI cultures are set to the same value. WPF elements format with
            // their Language property, which does not follow the thread culture, so its default is
            // overridden below with this culture's IETF tag, for example "fr-FR".
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = oriCurrentCulture;
            LogCurrentCultureAll("After Setting culture");

            // Work-around for incorrect date formatting in WPF:
            FrameworkElement.LanguageProperty.OverrideMetadata(
                  typeof(FrameworkElement),
                     new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(oriCurrentCulture.IetfLanguageTag)));
            LogCurrentCultureAll("After apply WPF culture work around");
        }

        private static void LogCurrentCultureAll(string notes)
        {
            LogCurrentCulture(Thread.CurrentThread.CurrentCulture, notes);
            LogCurrentCulture(Thread.CurrentThread.CurrentUICulture, notes + " (UI)");
        }

        private static void LogCurrentCulture(CultureInfo currentCulture, string notes)
        {
            // Returns early below Verbose, which also skips building the format string.
            if (SMTraceUtility.CurrentTraceLevel < TraceLevel.Verbose) return;

            SMTraceUtility.Info(TraceLevel.Verbose,
            notes + "; " + 
            string.Format("Current Culture: English Name = '{0}'; Name = '{1}'; Use User Override = '{2}'",
                currentCulture.EnglishName,
                currentCulture.Name,
                currentCulture.UseUserOverride));
        }

        /// <summary>
        /// Initializes the global instance of the application controller, causing the configuration to be read etc. 
        /// </summary>
        /// <returns>true to continue, false to stop.</returns>
        public static bool Init()
        {
            // Stays false on timeout or when _isCommunicationFailed is set.
            bool result = false;
            WaitHandle[] waitHandles = new WaitHandle[] { _initializationEvent };

            // Start application:
            ucmCommands2Run = Commands2Run.ShowUcm;

            // Subscribed before Start so that a completion raised during Start is not missed.
            ApplicationManager.InitializationComplete += Instance_InitializationComplete;
            ApplicationManager.Instance.Start();

            int timeout = APPCONTROLLER_INIT_TIMEOUT;

            // The timeout is 3 * 100 * 1000 = 300000 ms, five minutes. WaitAny returns 0 when the
            // event was set and WaitHandle.WaitTimeout when time ran out.
            int waitResult = WaitHandle.WaitAny(waitHandles, timeout, false);
            if (!_isCommunicationFailed)
            {
                switch (waitResult)
                {
                    case WaitHandle.WaitTimeout:
                        result = false;
                        break;
                    default:
                        result = true;

                        // The WWAN progress form subscribes only after a successful
                        // initialization.
                        WwanDiagnostics.FormCustomAsyncOperationProgress.SubscribeToAsyncOperationsEvent();

                        break;
                }
            }
            return result;
        }

        static void Instance_InitializationComplete(object sender, GenericEventArgs<bool> e)
        {
            // Power-on runs before the event is set, so Init's five-minute wait includes any wait
            // inside AutoPowerOnWWanDevice.
            AutoPowerOnWWanDevice();
            _initializationEvent.Set();
        }

        /// <summary>
        /// if the radio is off, wait scheduler Power Management service ready, then power on wwan
        /// </summary>
        private static void AutoPowerOnWWanDevice()
        {
            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            // A null controller means no WWAN device controller. No handlers are attached and
            // nothing is powered on.
            WwanDeviceController wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            if (wwanDeviceController == null)
            {
                SMTraceUtility.Trace(TraceLevel.Info, "wwanDeviceController failed to initialize");
            }
            else
            {
                // These handlers refresh the tray icon; UnsubscribeFromEvents removes all three on
                // a communication error.
                wwanDeviceController.DeviceStateChanged += WwanDevice_DeviceStateChanged;
                wwanDeviceController.NetworkProperties.ConnectionStateChanged += WwanNetworkProperties_ConnectionStateChanged;
                wwanDeviceController.RadioProperties.RadioStateChanged += WwanRadioProperties_RadioStateChanged;

                // Power-on happens only when the program settings ask for it at launch.
                if (!programSettings.PowerWWanOnOnLaunch)
                {
                    SMTraceUtility.Info(TraceLevel.Verbose, "programSettings.PowerWWanOnOnLaunch==false;");
                }
                else
                {
                    #region Power on WWAN automatically failed when find that the radio is off.
                    // if the radio is off, wait scheduler Power Management service ready, then power on wwan
                    if (wwanDeviceController.DeviceState.State == PhysicalState.DeviceInitializing ||
                        wwanDeviceController.DeviceState.State == PhysicalState.RadioSwitchInitializing)
                    {
                        // The ready event exists only for the duration of this wait, which is what
                        // lets WwanDevice_DeviceStateChanged know someone is waiting.
                        _servicePowerManagementReadyEvent = new AutoResetEvent(false);
                        WaitHandle[] waitHandles = new WaitHandle[2];
                        waitHandles[0] = ThreadingHelper.GlobalStopEvent;
                        waitHandles[1] = _servicePowerManagementReadyEvent;
                        // Index 0 is the global stop event and index 1 the ready event, set when
                        // the device state leaves both initializing states. The wait can last five
                        // minutes, all of it inside Init's own five-minute wait.
                        int waitResult = WaitHandle.WaitAny(waitHandles, APPCONTROLLER_INIT_TIMEOUT, false);
                        _servicePowerManagementReadyEvent.Close();
                        _servicePowerManagementReadyEvent = null;

                        // A stop signal (0) or a timeout abandons power-on. Only the ready event
                        // (1) falls through to SwitchPower.
                        switch (waitResult)
                        {
                            case 0:
                            case WaitHandle.WaitTimeout:
                                SMTraceUtility.Trace(TraceLevel.Info, "Failed to power wwan on");
                                return;
                        }
                    }
                    #endregion

                    // power on wwan
                    if (!wwanDeviceController.PowerProperties.SwitchPower(true))
                    {
                        // A false return from SwitchPower(true) is only logged.
                        SMTraceUtility.Trace(TraceLevel.Info, "Failed to power wwan on");
                        return;
                    }
                    else
                    {
                        SMTraceUtility.Info(TraceLevel.Verbose, "Power turned on - successful");
                    }
                }
            }
        }

        static void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_notifyIcon != null)
            {
                // The tray icon is refreshed once the window has loaded.
                _notifyIcon.Update();
            }
        }

        /// <summary>
        /// Update NotifyIcon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void WwanRadioProperties_RadioStateChanged(object sender, RadioStateChangedEventArgs e)
        {
            // The null check is needed because WWAN events can arrive during Init, before Main
            // creates the tray icon.
            if (_notifyIcon != null)
            {
                _notifyIcon.Update();
            }
        }

        /// <summary>
        /// Update NotifyIcon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void WwanNetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (_notifyIcon != null)
            {
                _notifyIcon.Update();
            }
        }

        /// <summary>
        /// Update NotifyIcon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void WwanDevice_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            // Releases AutoPowerOnWWanDevice's wait only while it is waiting and the new state is
            // neither DeviceInitializing nor RadioSwitchInitializing.
            if (_servicePowerManagementReadyEvent != null &&
                e.CurrentState.State != PhysicalState.DeviceInitializing &&
                e.CurrentState.State != PhysicalState.RadioSwitchInitializing)
            {
                _servicePowerManagementReadyEvent.Set();
            }

            if (_notifyIcon != null)
            {
                _notifyIcon.Update();
            }
        }

		#endregion

        public Program() { }
        #endregion

        #region GUI Command\Event Handling

		#region Event Handling

        private static void MainWindow_Activated(object sender, EventArgs e)
        {
            // Nothing happens until the window is both visible and initialized. The handler then
            // detaches itself, so the BIOS check runs once per process.
            if (_mainWindow.Visibility == Visibility.Visible && _mainWindow.IsInitialized)
            {
                _mainWindow.Activated -= MainWindow_Activated;

                if (_mainVM.ShowErrorIfDisabledInBIOS())
                {
                    // When the view model reports WWAN disabled in BIOS, the app exits as if Exit
                    // had been chosen in the tray menu.
                    ShutDownApplicationOnNotifyIcon();
                }
            }
        }

        private static void StyleWindow_AutoSetMaxHeightLog(string traceText)
        {
            SMTraceUtility.Info(TraceLevel.Verbose, traceText);
        }

        private static void ApplicationManager_CommunicationError(object sender, CommunicationExceptionEventArgs e)
        {
            // WWAN handlers are detached so device events stop refreshing the tray icon while
            // communication is down.
            UnsubscribeFromEvents();

            if (_mainVM != null)
            {
                _mainVM.PocessCommunicationError(true);
            }

            // Recorded even with no view model yet, so Main can apply the error once it creates
            // one.
            _isCommunicationError = true;
        }

        private static void UnsubscribeFromEvents()
        {
            WwanDeviceController wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            if (wwanDeviceController != null)
            {
                wwanDeviceController.DeviceStateChanged -= WwanDevice_DeviceStateChanged;
                wwanDeviceController.NetworkProperties.ConnectionStateChanged -= WwanNetworkProperties_ConnectionStateChanged;
                wwanDeviceController.RadioProperties.RadioStateChanged -= WwanRadioProperties_RadioStateChanged;
            }
        }

        private static void ApplicationManager_ReconnectionComplete(object sender, EventArgs e)
        {
            _isCommunicationError = false;
            OnReconnectionComplete();
        }

        private static void OnReconnectionComplete()
        {
            // Reconnection may be reported on another thread. Dispatcher.Invoke runs this method
            // again on the UI thread and waits for it to finish.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(OnReconnectionComplete), null);
            }
            else
            {
                // A new view model is bound to the existing main window, and its visuals are
                // refreshed.
                _mainVM = new OBRANOMainFormViewModel(_mainWindow);
                _mainVM.RefreshVisual();
            }
        }

		private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			try
			{
				// Handled is set only after the shutdown call returns. The empty catch keeps this
				// handler from throwing out of the dispatcher.
				ShutDownProgramOnError(e.Exception);
				e.Handled = true;
			}
			catch
			{
			}
		}

        //Activation - Credentials; MDM
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only names containing "pelsator." in any case are handled. Returning null leaves
            // every other assembly to normal resolution.
            if (!args.Name.ToLower().Contains("pelsator."))
            {
                return null;
            }

            // Runs only when normal probing has failed for a "pelsator." assembly.
            SMTraceUtility.Info(TraceLevel.Info, "[Program.CurrentDomain_AssemblyResolve] Warning: .NET failed to resolve assembly: " + args.Name);

            AssemblyName tempName = new AssemblyName(args.Name);

            //check if it is in current folder
            string fileName = string.Format("{0}.dll", tempName.Name);

            // The relative file name is checked against the process's current directory.
            if (File.Exists(fileName))
            {
                try
                {
                    return Assembly.LoadFrom(Path.GetFullPath(fileName));
                }
                catch (Exception excep)
                {
                    // If the file exists but fails to load, the error is logged and null is
                    // returned; the executable's folder is tried only when the file is missing
                    // here.
                    SMTraceUtility.Trace(TraceLevel.Error, excep);
                }
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Info, "[Program.CurrentDomain_AssemblyResolve] Warning: Cannot find in current folder for file: " + fileName);

                //Load from .exe file folder instead of current directory if not found
                string entAssemblyLocation = Assembly.GetEntryAssembly().Location;
                // The executable's own folder is the fallback when the working directory lacks the
                // file.
                if (!string.IsNullOrEmpty(entAssemblyLocation))
                {
                    FileInfo entAssemblyFileInfo = new FileInfo(entAssemblyLocation);
                    DirectoryInfo entAssemblyFileLocation = entAssemblyFileInfo.Directory;

                    if (entAssemblyFileLocation != null)
                    {
                        string assemblyFilePath = Path.Combine(entAssemblyFileLocation.FullName, fileName);
                        if (File.Exists(assemblyFilePath))
                        {
                            try
                            {
                                return Assembly.LoadFrom(assemblyFilePath);
                            }
                            catch (Exception excep)
                            {
                                SMTraceUtility.Trace(TraceLevel.Error, excep);
                            }
                        }
                        else
                        {
                            SMTraceUtility.Info(TraceLevel.Info, "[Program.CurrentDomain_AssemblyResolve]: Cannot find file: " + assemblyFilePath);
                        }
                    }
                    else
                    {
                        SMTraceUtility.Info(TraceLevel.Info, "[Program.CurrentDomain_AssemblyResolve]: Null directoryInfo for Entry Assembly: " + entAssemblyLocation);
                    }
                }
            }

            // Null tells the runtime the assembly could not be found, so the original load fails.
            return null;
        }

        private static void CloseSplashScreen()
        {
            // A second call returns here because the finally block below nulls the field.
            if (_appSplash == null)
                return;
            
           try
            {
                try
                {
                    //splashscreen transition effect will hang forever whereas bug appears in build server's Native machine need to figure out why? while 'IXVEVO.UCM' assembly doesn't include 'IXVEVO.OBRANO.Presentation' assembly
                    _appSplash.Close(TimeSpan.FromSeconds(0.3));
                }
                catch
                {
                    // The same timed close is tried once more, and any second failure is ignored.
                    try
                    {
                        _appSplash.Close(TimeSpan.FromSeconds(0.3));
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Always cleared, even if both close attempts threw.
                _appSplash = null;
            }
        }
		#endregion

        #region Program Shutdown

		private static void ShutDownApplicationOnNotifyIcon()
		{
			// A tray-initiated exit is not an error, so settings are read and WWAN may be powered
			// off.
			ShutDownProgram(false);
		}

        public static void ShutDownProgram(bool isInError)
        {
            // Set first so that closing the main window during shutdown is treated as an exit.
            IsExiting = true;
            if (_notifyIcon != null)
            {
                _notifyIcon.Hide();
            }

			BeforeShutDownProgram(isInError);

            // Before startup has finished, the trace is stopped here, since no later exit path is
            // guaranteed to do it.
            if (!_isApplicationStarted)
            {
                SMTraceUtility.Info(TraceLevel.Info, "### OBRANO has exited ###");
                SMTraceUtility.Stop();
            }

            // Ends the WPF application, which returns control from _app.Run in Main.
            _app.Shutdown();
        }

		public static void BeforeShutDownProgram(bool isInError)
		{
			SMTraceUtility.Info(TraceLevel.Verbose, "BeforeShutDownProgram: Trying to get programm settings on exit");
			// On the error path, settings and the WWAN controller are not touched; only the
			// manager and log are stopped.
			if (!isInError)
			{
				ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
				if (programSettings.PowerWWanOffOnExit)
				{
					SMTraceUtility.Info(TraceLevel.Verbose, "BeforeShutDownProgram: Trying to power wwan off on exit");
					WwanDeviceController wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
					// Power-off is attempted only if the controller exists, has network properties
					// and its power is currently on.
					if (wwanDeviceController != null && wwanDeviceController.NetworkProperties != null &&
						wwanDeviceController.PowerProperties.IsPowerOn)
					{
						// A false return from SwitchPower(false) is only logged.
						bool isWwanPoweredOff = wwanDeviceController.PowerProperties.SwitchPower(false);

						if (isWwanPoweredOff)
						{
							SMTraceUtility.Trace(TraceLevel.Verbose, "BeforeShutDownProgram: power wwan off on exit");
						}
						else
						{
                            SMTraceUtility.Trace(TraceLevel.Info, "Failed to power wwan off");
						}
					}
				}
			}

			// Stop Threads but wait for them to do it before shutting down.
			if (ApplicationManager.Instance != null)
			{
				// The manager is stopped before the status log, and both before App.Shutdown in
				// ShutDownProgram.
				ApplicationManager.Instance.Stop();
			}

			StatusLogManager.StopLogWaiting();
		}

		/// <summary>
		/// Closes the IXVEVO Connection Manager application without confirmation and saving.
		/// </summary>
		private static void ShutDownProgramOnError(Exception e)
		{
			// The exception is logged in full before any other shutdown work.
			SMTraceUtility.Info(TraceLevel.Error, String.Format("Program.ShutDownProgramOnError: exiting due to exception:{0}{1}", Environment.NewLine, SMTraceUtility.FormatException(e)));

            // The global stop signal is sent before the modal error dialog opens, so stopping
            // starts while the user reads it.
            ThreadingHelper.SendGlobalStopSignal();

            // Show error message box here to avoid OBRANO to be frozen if call it outside.
            EndeavorCommonErrorMessageViewModel.ShowErrorMessageDialog(Resources.OBRANO_ErrorOccured,
                                                                        Resources.OBRANO_Title);
            // Passing true skips reading program settings and powering WWAN off.
            ShutDownProgram(true);
		}

        #endregion
        #endregion
    }
}
