/*
 * Code-behind for the main window. The constructor fills in localized text and points the
 * activate-WWAN command at this class's handler. On load it takes the view model from DataContext,
 * adds a Win32 message hook that passes VPN connect and disconnect messages to the view model, and
 * subscribes to the WWAN controller's activation reminders. Reminders and the command both open
 * the activation wizard through one locked flag, so only one wizard is open at a time. Hidden "##"
 * commands launch diagnostic forms only for CDMA devices. Closing the window hides it unless the
 * program is exiting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Input;
using hp.BRANEREX.UI.Controls;
using IXVEVO.Controls;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.WwanDiagnostics;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel;
using System.Windows.Forms;
using PelsaTor.SharedUI.WPF;


namespace PelsaTor.Atlantis.UI
{
    public partial class OBRANOMainForm : StyleWindow
    {
        /// <summary>
        /// Read from DataContext in OnMainObranoLoaded and null until then; Dispose, WndProc and
        /// the click handlers use it without a check, so they assume the window has loaded with
        /// this view model type as its DataContext.
        /// </summary>
        OBRANOMainFormViewModel _viewModel;
        /// <summary>
        /// Fetched on load, or lazily by IsGSMDevice if still null; it stays null when the device
        /// manager has no WWAN controller.
        /// </summary>
        WwanDeviceController _wwanDevice;

        /// <summary>
        /// Guards only _isActivationWizardActive, so the check-and-set in
        /// ActivateWWanCommandImplNew is atomic across threads.
        /// </summary>
        object _activationWizardLock = new object();
        bool _isActivationWizardActive = false;
        /// <summary>
        /// Set by the reminder handler just before it runs the command, then read and cleared by
        /// OpenActivationWizard, which passes it to the wizard as firstCall.
        /// </summary>
        bool _isLaunchedByActivationReminder = false;

        /// <summary>
        /// Maps short keys to the "##" command text handed to the diagnostic launcher; an unknown
        /// key would throw KeyNotFoundException.
        /// </summary>
        Dictionary<String, String> _poundPoundCommandDesc = new Dictionary<String, String> { { "DEBUG", "##DEBUG" }, { "DATA", "##DATA" }, { "PRL", "##PRL" }, { "RTN", "##RTN" }, { "LIST", "##LIST" } };

        /// <summary>
        /// Holds the forms returned by the DEBUG, DATA and LIST launches so OnClosed can close
        /// them. PRL and RTN results are not kept, and nothing is ever dequeued.
        /// </summary>
        Queue<HPForm> _poundPoundForms = new Queue<HPForm>();

        /// <summary>
        /// Win32 call returning the active window attached to the calling thread's message queue;
        /// used as the native owner of the wizard dialog.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Localizes title, text blocks and tooltips from resources, then binds ActivateWwanCommand
        /// to ActivateWWanCommandImplNew. The cast throws if that command is not a
        /// DelegateMethodCommand.
        /// </summary>
        public OBRANOMainForm()
        {
            InitializeComponent();

            Title = Atlantis.UI.Properties.Resources.MainForm_Title;
            TextBlock_1.Text = Atlantis.UI.Properties.Resources.MainForm_TextBlock_1;
            TextBlock_2.Text = Atlantis.UI.Properties.Resources.MainForm_TextBlock_2;

            SettingsBtn.ToolTip = Atlantis.UI.Properties.Resources.MainForm_Settings_Tooltip;
            AboutObranoImage.ToolTip = Atlantis.UI.Properties.Resources.MainForm_About_Tooltip;
            HelpObranoImage.ToolTip = Atlantis.UI.Properties.Resources.MainForm_Help_Tooltip;
            obranoDiagnosticsImage.ToolTip = Atlantis.UI.Properties.Resources.MainForm_Diagnostics_Tooltip;

            // Hook the command implementation here.
            ((DelegateMethodCommand)ActivateWwanCommand.Command).Method = ActivateWWanCommandImplNew;
        }

        #region IDisposable Members
        /// <summary>
        /// Forwards to the view model only, so it assumes the window has loaded.
        /// </summary>
        public override void Dispose()
        {
            _viewModel.Dispose();
        }
        #endregion

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // Iterates a snapshot, skipping null or already disposed forms. One exception ends
                // the loop for the remaining forms and is only traced.
                foreach (HPForm form in _poundPoundForms.ToArray())
                {
                    if (form != null && !form.IsDisposed)
                    {
                        form.Close();
                        form.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "OnClosing exception" + ex.ToString());
            }
        }

        /// <summary>
        /// Detaches the reminder handler so a controller that outlives the window stops calling
        /// into it.
        /// </summary>
        private void OBRANOMainForm_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_wwanDevice != null) {
                _wwanDevice.ActivationReminder -= new GenericEventHandler<BroadbandActivationInfo>(wwanDevice_ActivationReminder);
            }
        }

        /// <summary>
        /// The window handle exists by Loaded, so the HwndSource lookup can succeed here. The
        /// Unloaded handler is attached here to pair with the subscription above.
        /// </summary>
        private void OnMainObranoLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as OBRANOMainFormViewModel;
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(new HwndSourceHook(WndProc));

            // Start listening for Activation Reminders
            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            if (_wwanDevice != null) {
                _wwanDevice.ActivationReminder += new GenericEventHandler<BroadbandActivationInfo>(wwanDevice_ActivationReminder);
            }

            // Stop listening for Activation Reminders
            Unloaded += new RoutedEventHandler(OBRANOMainForm_Unloaded);
        }

        /// <summary>
        /// Case guards are used because the VPN message IDs are compared as values, not case
        /// constants. Both IDs are copied into a WinForms Message for the view model's WndProc and
        /// marked handled. Every message returns zero.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
            IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // Monitor for the VPN Connection flag, and then update property appropriately.
                case int _ when msg == ServiceMessageValues.VPN_CONNECTED_MSG:
                case int _ when msg == ServiceMessageValues.VPN_DISCONNECTED_MSG:
                    System.Windows.Forms.Message message = new System.Windows.Forms.Message();
                    message.Msg = msg;
                    message.LParam = lParam;
                    message.WParam = wParam;
                    _viewModel.WndProc(ref message);
                    handled = true;
                    break;

                default:
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// The wizard flag is checked and set under the lock. The work runs synchronously on the UI
        /// thread and ShowDialog blocks, so the flag is cleared only after the wizard closes. A
        /// reminder that arrives while the dialog pumps messages therefore finds the flag set and
        /// returns.
        /// </summary>
        private void ActivateWWanCommandImplNew(object parameter)
        {
            lock (_activationWizardLock) {
                if (_isActivationWizardActive)
                {
                    // A reminder met by an open wizard leaves no flag for the next wizard.
                    _isLaunchedByActivationReminder = false;
                    return;
                }

                _isActivationWizardActive = true;
            }

            // False when the caller is not on the window's thread, for example a reminder raised
            // from another thread. Invoke blocks until the wizard finishes.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>(p => OpenActivationWizard(p)), parameter);
            }
            else
            {
                OpenActivationWizard(parameter);
            }

            lock (_activationWizardLock)
            {
                _isActivationWizardActive = false;
            }
        }

        /// <summary>
        /// Makes the main window visible, restored and active before the wizard opens over it.
        /// </summary>
        private void EnsureDialogParentWindowShown()
        {
            // Want the main form shown when a dialog is shown - not THE most important step, especially as we want the Activation form to show on it's own but, hey, do it anyway!
            // Also, we want to all the user to interact with both windows at the same time to avoid odd User timing and issues with Download during Activation.
            if (Visibility != Visibility.Visible)
                Visibility = Visibility.Visible;

            // If the Parent Window is minimized, restore it.
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;

            // Activate the window
            Activate();
        }

        /// <summary>
        /// The reminder flag is captured before it is reset. The parameter picks the wizard's
        /// starting request. A carrier pane gives its CarrierOperationType and is closed. A
        /// device-control view model gives SelectRequest for SelectWwanProvider, otherwise
        /// "Activate". For anything else a warning is logged and the request stays null. The
        /// reminder path passes the window itself, so it gets a null request with firstCall true.
        /// </summary>
        private void OpenActivationWizard(object parameter)
        {
            EnsureDialogParentWindowShown();

            WWanActivationModel model = WWanActivationModel.Instance;
            WWanActivationWizardVM vm;
            bool firstCall = _isLaunchedByActivationReminder;
            WWanCarrierPaneViewModel carrierOp = null;
            string startingRequest = null;

            //reset the flag for the next Activation Reminder call
            _isLaunchedByActivationReminder = false;

            if (parameter != null)
            {
                if (parameter is WWanCarrierPaneViewModel)
                {
                    carrierOp = parameter as WWanCarrierPaneViewModel;
                    startingRequest = carrierOp.CarrierOperationType;
                    carrierOp.Close();
                }
                else if (parameter is WWanDeviceControlViewModel)
                {
                    if ((parameter as WWanDeviceControlViewModel).ActionCommandType == StateCommandType.SelectWwanProvider)
                    {
                        startingRequest = WWanActivationWizardVM.SelectRequest;
                    }
                    else
                    {
                        startingRequest = "Activate";
                    }
                }
                else
                {
                    SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Warning, "Invalid 'Parameter': " + parameter.ToString());
                }
            }
            else
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Warning, "'Parameter' is null");
            }

            vm = new WWanActivationWizardVM(model, this, firstCall, startingRequest);
            WizardDialog dialog = new WizardDialog(vm);
            WindowInteropHelper interop = new WindowInteropHelper(dialog);
            interop.Owner = GetActiveWindow();
            // Both a native owner and a WPF owner are assigned before ShowDialog, so the modal
            // dialog is tied to an owner window.
            dialog.Owner = System.Windows.Application.Current.MainWindow;

            WWanActivationWizardVM.Shown = true;

            // Show and wait
            bool? result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true counts as accepted.
            if (result != null && result.Value)
            {
                // Activate if it's expected
                if (model.ActivateType == WWanActivateType.Silently)
                {
                    // This will put up the Activation Progress Bar Dialog. It is a long modal operation.
                    model.Activate();
                }
                else
                {
                    // Nothing to do, the User will has applied the actions required in other dialogs that appeared during this dialog.
                }
            }
        }

        /// <summary>
        /// A reminder asking to force the activation agent opens no dialog. Otherwise the flag is
        /// set and the command runs with this window as its parameter.
        /// </summary>
        private void wwanDevice_ActivationReminder(object sender, GenericEventArgs<BroadbandActivationInfo> e)
        {
            if (e.Message.ForceRunActivationAgent)
            {
                // Stop processing.
                return;
            }

            // Show the Activation Dialog
            _isLaunchedByActivationReminder = true;
            ActivateWWanCommandImplNew(this);
        }

        /// <summary>
        /// Matches on the lowercased provider filename by substring, in order: "vzw.xml", then
        /// "sprint.xml", then the device carrier name equal to "at&amp;t" or "cingular". For
        /// example, a filename ending "Sprint.XML" gives Sprint. If the provider or its filename is
        /// null, the result is Unknown.
        /// </summary>
        private CarrierEnum GetCurrentCarrier()
        {
            CarrierEnum result = CarrierEnum.Unknown;

            BroadbandProvider provider = BroadbandBranding.Provider;
            if (provider != null && provider.ProviderFilename != null)
            {
                if (provider.ProviderFilename.ToLower().Contains("vzw.xml"))
                    result = CarrierEnum.Verizon;
                else if (provider.ProviderFilename.ToLower().Contains("sprint.xml"))
                    result = CarrierEnum.Sprint;
                else if (_wwanDevice.CarrierName.ToLower() == "at&t" || _wwanDevice.CarrierName.ToLower() == "cingular")
                    result = CarrierEnum.ATT;
            }

            return result;
        }

        /// <summary>
        /// True when the WWAN device is idle or not yet activated; passed to the diagnostic
        /// launcher.
        /// </summary>
        private bool IsIdle()
        {
            return DeviceManager.IsWwanDeviceIdle() || DeviceManager.IsWwanDeviceUnactivated();
        }

        /// <summary>
        /// Returns 1 for GSM, 0 for any other provider technology and -1 when the controller or
        /// provider is missing or an exception occurs. The log in the finally block calls -1
        /// "assumed to be CDMA", yet callers act only on 0.
        /// </summary>
        private int IsGSMDevice()
        {
            int isGSMDevice     = 0;//0 = CDMA, 1 = GSM, -1 = error calculating.
            bool isDeviceFound  = false;

            try
            {
                if (null == _wwanDevice)
                {
                    _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                }
                if (null != _wwanDevice)
                {
                    if (null != BroadbandBranding.Provider)
                    {
                        if ((PelsaTor.Business.BroadbandProvider.TechnologyTypes.GSM) == BroadbandBranding.Provider.TechnologyType)
                        {
                            isGSMDevice = 1;
                        }
                        else
                        {
                            isGSMDevice = 0;
                        }

                        isDeviceFound = true;
                    }
                    else
                    {
                        SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "Within IsGSMDevice, BroadbandBranding.Provider is null.");
                        isGSMDevice = -1;
                    }
                }
                else
                {
                    SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "Within IsGSMDevice, _wwanDevice is null.");
                    isGSMDevice = -1;
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, ex);
                isGSMDevice = -1;
            }
            finally
            {
                // "found" only when the provider was read; every non-1 value is logged as CDMA.
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "The device is " + ((isDeviceFound) ? "found" : "assumed") + " to be " + ((1 == isGSMDevice) ? "GSM" : "CDMA device/mode.") );
            }

            return isGSMDevice;
        }

        /// <summary>
        /// Runs only when IsGSMDevice returns exactly 0, so GSM devices (1) and unknown devices
        /// (-1) both do nothing. The launched form is queued for OnClosed.
        /// </summary>
        private void PoundPoundDebugCommand_Executed(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "PoundPoundDebug Command captured.");

            if (0 == IsGSMDevice())
                _poundPoundForms.Enqueue(Utility.DoQualcommDiagnosticLaunch(_poundPoundCommandDesc["DEBUG"], IsIdle(), GetCurrentCarrier()));
        }

        private void PoundPoundDataCommand_Executed(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "PoundPoundData Command captured.");

            if (0 == IsGSMDevice())
                _poundPoundForms.Enqueue(Utility.DoQualcommDiagnosticLaunch(_poundPoundCommandDesc["DATA"], IsIdle(), GetCurrentCarrier()));
        }

        private void PoundPoundPRLCommand_Executed(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "PoundPoundPRL Command captured.");

            // The PRL launch result is discarded, so OnClosed never closes it.
            if (0 == IsGSMDevice())
                Utility.DoQualcommDiagnosticLaunch(_poundPoundCommandDesc["PRL"], IsIdle(), GetCurrentCarrier());
        }

        private void PoundPoundRTNCommand_Executed(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "PoundPoundRTN Command captured.");

            // Same CDMA-only rule as the other commands; the RTN result is not queued either.
            if (0 == IsGSMDevice())
                Utility.DoQualcommDiagnosticLaunch(_poundPoundCommandDesc["RTN"], IsIdle(), GetCurrentCarrier());
        }

        private void PoundPoundListommand_Executed(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Info, "PoundPoundLIST Command captured.");

            // The LIST form is queued like DEBUG and DATA.
            if (0 == IsGSMDevice())
                _poundPoundForms.Enqueue(Utility.DoQualcommDiagnosticLaunch(_poundPoundCommandDesc["LIST"], IsIdle(), GetCurrentCarrier()));
        }

        /// <summary>
        /// Forwards to the view model's About action.
        /// </summary>
        private void AboutObranoImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _viewModel.OnAbout();
        }

        private void Window1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request but the program's shutdown is cancelled and the window is hidden
            // instead. The view model then shows its minimise warning.
            if (Program.IsExiting)
                return;
            // Cancelling keeps the window and its view model alive while hidden; the native hook
            // and reminder subscription stay in place.
            e.Cancel = true;
            Hide();

            _viewModel.DoShowMinimizeWarning();
        }

        /// <summary>
        /// Forwards to the view model's diagnostics view.
        /// </summary>
        private void obranoDiagnosticsImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _viewModel.ShowDiagnostics();
        }

        /// <summary>
        /// Runs the view model's ShowHelp command with no parameter.
        /// </summary>
        private void HelpObranoImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _viewModel.ShowHelp.Execute(null);
        }

    }

    /// <summary>
    /// We need to make our commands public since we need them for binding in the XAML
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Static readonly so that bindings referring to these fields always get the same
        /// instances. They are created here with no text, name or input gestures.
        /// </summary>
        public static readonly ICommand PoundPoundDebug = new RoutedUICommand();
        public static readonly ICommand PoundPoundData  = new RoutedUICommand();
        public static readonly ICommand PoundPoundPRL   = new RoutedUICommand();
        public static readonly ICommand PoundPoundRTN   = new RoutedUICommand();
        public static readonly ICommand PoundPoundLIST  = new RoutedUICommand();
    }

}
