/*
 * Provides the command plumbing and view models behind several WPF screens. RelayCommand turns
 * delegates into commands, and each view model below creates its commands lazily on first read.
 * One view model deletes an SMS message and closes its dialog. Another backs a manual-activation
 * wizard page: its fields pass straight through to the activation model and are checked as
 * fixed-length digit strings. The SIM view model runs PIN enable/disable and PIN change through
 * the device controller asynchronously. It keeps an in-progress flag per operation, turns result
 * codes into error text, and re-raises property changes when the controller reports SIM lock or
 * block events.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using hp.BRANEREX.UI.Controls;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    #region Class RelayCommand

    /// <summary>
    /// Wraps an execute delegate and an optional predicate as an ICommand, so view models can
    /// expose lambdas as bindable commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {

        }

        /// <summary>
        /// Throws ArgumentNullException for a null execute delegate, so Execute can call it without
        /// a check; canExecute may be null.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; otherwise the parameter goes to the
            // predicate unchanged.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Handlers are attached to WPF's CommandManager.RequerySuggested instead of being stored
        /// here. Bound controls therefore re-query CanExecute whenever WPF suggests a requery, such
        /// as after input or a call to InvalidateRequerySuggested. The command never raises this
        /// event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
    #endregion


    #region Class DeleteSmsMessageViewModel

    /// <summary>
    /// Binds a delete action to one SMS message and the dialog window that shows it.
    /// </summary>
    public class DeleteSmsMessageViewModel : ViewModelBase
    {
        readonly SmsMessage _smsMessage;
        RelayCommand _deleteMessageCommand; 

        public DeleteSmsMessageViewModel(SmsMessage message, System.Windows.Window window)
        {
            _smsMessage = message;
            _window = window;
        }
        readonly System.Windows.Window _window;
        public System.Windows.Input.ICommand DeleteMessageCommand
        {
            get
            {
                // The command is built on first read and reused afterwards; it has no predicate,
                // so it is always enabled.
                if (_deleteMessageCommand == null)
                    _deleteMessageCommand = new RelayCommand(d =>
                        {
                            // Deletion runs before Close, so if DeleteSms throws, the window stays
                            // open.
                            SMSListManager.Instance.DeleteSms(_smsMessage);
                            _window.Close();
                        });
                return _deleteMessageCommand;
            }
        }

    }
    #endregion

    #region Class ActivateManuallyPageModel

    /// <summary>
    /// The page's text properties keep no state of their own: they read and write the activation
    /// model, so other wizard steps see the same values. IDataErrorInfo lets bound inputs show
    /// per-field errors, and Validate uses the same checks to decide whether the page can complete.
    /// </summary>
    public class ActivateManuallyPageModel : WizardPageModelBase, IDataErrorInfo
    {
        readonly IWWanActivationModel model;

        public ActivateManuallyPageModel(IWWanActivationModel model)
            : base(SR.GetString("ActivateManuallyPage_Instruction"))
        {
            this.model = model;
        }

        public override void Start()
        {
            base.Start();
            // After the base start-up, sets the wizard's next action for this page to OK.
            NextAction = NextActionType.OK;
        }

        public string ActivationCode
        {
            get { return model.ManualActivationCode; }
            set { model.ManualActivationCode = value; }
        }

        public string MobileNumber
        {
            get { return model.ManualMDN; }
            set { model.ManualMDN = value; }
        }

        public string MSID
        {
            get { return model.ManualMSID; }
            set { model.ManualMSID = value; }
        }

        /// <summary>
        /// Picks the CDMA caption resource when the model reports a CDMA device, and the general
        /// caption otherwise.
        /// </summary>
        public string ESN_MEID_Caption
        {
            get
            {
                if (model.IsCDMA) return SR.GetString("ActivateManuallyPage_MEID_Caption_CDMA");
                else return SR.GetString("ActivateManuallyPage_MEID_Caption");
            }
        }

        public string MEID
        {
            get { return model.ManualMEID; }
        }

        /// <summary>
        /// These entries must equal the bound property names, because the IDataErrorInfo indexer
        /// receives binding names and GetValidationError ignores any name not listed here.
        /// </summary>
        static readonly string[] ValidatedProperties = new string[] { "MSID", "MobileNumber", "ActivationCode" };

        /// <summary>
        /// Re-checks the current model values, not cached errors, and stops at the first failing
        /// field. For example, MSID "12345" fails the length check and ends the loop before
        /// MobileNumber is looked at.
        /// </summary>
        public override bool Validate()
        {
            bool r = true;
            foreach (string property in ValidatedProperties)
            {
                if (!string.IsNullOrEmpty(GetValidationError(property)))
                {
                    r = false;
                    break;
                }
            }
            return r;

        }

        #region Validation
        /// <summary>
        /// Null or empty gives the missing message; otherwise the value must be exactly 10
        /// characters, each a digit by Char.IsDigit. For example, "555123456a" has length 10 but
        /// fails on its last character.
        /// </summary>
        string ValidateMSID()
        {
            string missingMsg = SR_VM.GetString("MissingMSID");
            string wrongFormatMsg = SR_VM.GetString("FormatErrorInMSID");
            if (string.IsNullOrEmpty(model.ManualMSID))
            {
                return missingMsg;
            }
            if (model.ManualMSID.Length != 10)
                return wrongFormatMsg;

            foreach (char c in model.ManualMSID)
            {
                if (!Char.IsDigit(c))
                {
                    return wrongFormatMsg;
                }
            }
            return null;
        }


        /// <summary>
        /// Same rule as the MSID check: missing if null or empty, otherwise exactly 10 digit
        /// characters.
        /// </summary>
        string ValidateMDN()
        {
            string missingMsg = SR_VM.GetString("MissingMobileNumber");
            string wrongFormatMsg = SR_VM.GetString("FormatErrorInMobileNumber");
            if (string.IsNullOrEmpty(model.ManualMDN))
            {
                return missingMsg;
            }
            if (model.ManualMDN.Length != 10) 
                return wrongFormatMsg;

            foreach (char c in model.ManualMDN)
            {
                if (!Char.IsDigit(c))

                {
                    return wrongFormatMsg;
                }
            }
            return null;
        }

        /// <summary>
        /// Requires exactly six digits. "" gives the missing message, and "12345" gives the format
        /// message.
        /// </summary>
        string ValidateActivationCode()
        {
            string missingMsg = SR_VM.GetString("MissingActivationCode");
            string wrongFormatMsg = SR_VM.GetString("FormatErrorInActivationCode");
            if (string.IsNullOrEmpty(model.ManualActivationCode))
            {
                return missingMsg;
            }
            if (model.ManualActivationCode.Length != 6)
                return wrongFormatMsg;

            foreach (char c in model.ManualActivationCode)
            {
                if (!Char.IsDigit(c))
                    return wrongFormatMsg;
            }
            return null;
        }
        /// <summary>
        /// A null result means no error, both for a valid value and for a property name that is not
        /// validated.
        /// </summary>
        private string GetValidationError(string propertyName)
        {
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case "MSID":
                    error = ValidateMSID();
                    break;
                case "MobileNumber":
                    error = ValidateMDN();
                    break;
                case "ActivationCode":
                    error = ValidateActivationCode();
                    break;
            }
            return error;
        }
        #endregion Validation

        #region IDataErrorInfo Members

        /// <summary>
        /// Always null, so there is no object-level error; only the per-property indexer reports
        /// problems.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // Each time a binding asks for a field's error, every command is told to re-query
                // CanExecute, so buttons such as the wizard's next step update as the user types.
                string error = GetValidationError(propertyName);
                CommandManager.InvalidateRequerySuggested();
                return error;

            }
        }

        #endregion
    }
    #endregion Class ActivateManuallyPageModel


    #region Class SimOperationsViewModel

    /// <summary>
    /// Exposes SIM PIN enable/disable and PIN change to the view. Actions go to the device
    /// controller asynchronously, and its completion callbacks update error text, clear the input
    /// fields and reset the in-progress flags.
    /// </summary>
    public class SimOperationsViewModel : ViewModelBase, IHelpProvider
    {
        #region Private fields

        /// <summary>
        /// Source of all SIM state and PIN operations; its events are subscribed in the constructor
        /// and removed in OnDispose.
        /// </summary>
        private readonly WwanDeviceController _controller;

        private bool _isChangePinContainerVisible;

        /// <summary>
        /// True from the moment the toggle command runs until OnTogglePinDone handles the result;
        /// while set, the toggle command's predicate returns false.
        /// </summary>
        private bool _isPinToggleInProgress;

        /// <summary>
        /// Same as the toggle flag, but for the change-PIN command and OnPinChanged.
        /// </summary>
        private bool _isPinChangeInProgress;

        private string _togglePinErrorText;

        private string _changePinErrorText;

        /// <summary>
        /// PIN typed for enabling or disabling the lock; cleared after every completed toggle.
        /// </summary>
        private String _togglePin;

        private String _changePinCurrent;

        private String _changePinNew;

        private String _changePinConfirm;

        private RelayCommand _togglePinCommand;

        private RelayCommand _changePinCommand;
        #endregion
        #region c-tor
        /// <summary>
        /// One handler is attached to all four SIM lock and block events, so any transition
        /// refreshes the error texts and the dependent flags. If the SIM is already blocked, both
        /// error texts start with the blocked message instead of waiting for an event.
        /// </summary>
        public SimOperationsViewModel(WwanDeviceController controller)
        {
            _controller = controller;
            _controller.SimBlocked += Controller_SimLockedBlockedChanged;
            _controller.SimLocked += Controller_SimLockedBlockedChanged;
            _controller.SimUnlocked += Controller_SimLockedBlockedChanged;
            _controller.SimUnblocked += Controller_SimLockedBlockedChanged;
            _controller.ActiveStateCommandChanged += _controller_ActiveStateCommandChanged;

            if (_controller.IsSimBlocked) //controller had information 'sim blocked' from view modle started
                TogglePinErrorText = ChangePinErrorText = SR.GetString("SimSecurity_SIM_Blocked");
        }

        /// <summary>
        /// Detaches exactly the handlers added in the constructor, so the controller stops calling
        /// into this view model after disposal.
        /// </summary>
        protected override void OnDispose()
        {
            _controller.SimBlocked -= Controller_SimLockedBlockedChanged;
            _controller.SimLocked -= Controller_SimLockedBlockedChanged;
            _controller.SimUnlocked -= Controller_SimLockedBlockedChanged;
            _controller.SimUnblocked -= Controller_SimLockedBlockedChanged;
            _controller.ActiveStateCommandChanged -= _controller_ActiveStateCommandChanged;

            base.OnDispose();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Clears both error texts when the SIM is neither locked nor blocked and shows the blocked
        /// message when it is blocked. A SIM that is locked but not blocked keeps whatever text it
        /// already had.
        /// </summary>
        private void Controller_SimLockedBlockedChanged(object sender, EventArgs e)
        {
            if (!_controller.IsSimLocked && !_controller.IsSimBlocked)
                TogglePinErrorText = ChangePinErrorText = string.Empty;

            if (_controller.IsSimBlocked) //controller had information 'sim blocked' from view modle started
                TogglePinErrorText = ChangePinErrorText = SR.GetString("SimSecurity_SIM_Blocked");

            if (!_controller.IsSimBlocked && !_controller.IsSimLocked)
            {
                TogglePinErrorText = ChangePinErrorText = string.Empty;
            }

            TogglePinCommand.CanExecute(null);
            ChangePinCommand.CanExecute(null);

            // These properties are computed from controller state and have no setters, so raising
            // their change notifications here is the only way the view learns the new SIM state.
            OnPropertyChanged("IsPinOperationAllowed");
            OnPropertyChanged("IsSimActionCommandVisible");
            OnPropertyChanged("IsPinChangeVisible");
            OnPropertyChanged("IsTogglePinVisible");
        }
        /// <summary>
        /// A new active-state command changes the command text and the visibility properties that
        /// depend on it.
        /// </summary>
        private void _controller_ActiveStateCommandChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("ActionCommandText");
            OnPropertyChanged("IsSimActionCommandVisible");
            OnPropertyChanged("IsPinChangeVisible");
            OnPropertyChanged("IsTogglePinVisible");
        }
        #endregion

        #region Properties
        public bool IsSimLocked
        {
            get { return _controller.IsSimLocked; }
        }
        public bool IsSimBlocked
        {
            get { return _controller.IsSimBlocked; }
        }

        public bool IsTogglePinVisible
        {
            // IsSimActionCommandVisible returns false, so this always returns true.
            get { return !this.IsSimActionCommandVisible; }
        }

        /// <summary>
        /// Whether the simoperation usercontrol is expanded or not
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// A locked SIM also counts as PIN-enabled. That shows the Disable label in
        /// TogglePinEnabledButtonText and makes the toggle command ask to turn the PIN off.
        /// </summary>
        public bool IsPinEnabled
        {
            get { return _controller.SimStatus.PINEnabled || _controller.IsSimLocked; }
        }

        public bool IsPinChangeVisible
        {
            // Same condition as IsPinEnabled, and also requires the action command to be hidden.
            get { return (_controller.SimStatus.PINEnabled || _controller.IsSimLocked) && !this.IsSimActionCommandVisible; }
        }

        /// <summary>
        /// Indicates whether the wwan component would be expanded or not. It's true
        /// only if SIM is present and WWAN is enabled and no connection present.
        /// </summary>
        public bool IsWWanCanExpand
        {
            get
            {
                return _controller.IsSimPresent && _controller.Enabled &&
                    !_controller.NetworkProperties.IsConnected &&
                    !_controller.NetworkProperties.IsConnecting &&
                    !_controller.NetworkProperties.IsDisconnecting;
            }
        }

        /// <summary>
        /// Whether show the 'ActiveStateCommand' that defined in host CMAPI or not
        /// </summary>
        public bool IsSimActionCommandVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Both command predicates require this, so neither PIN command can run while the SIM is
        /// locked or blocked.
        /// </summary>
        public bool IsPinOperationAllowed
        {
            get
            {
                //If SIM is blocked, do not allow toggle PIN or change PIN.
                return !_controller.IsSimBlocked && !_controller.IsSimLocked;
            }
        }

        /// <summary>
        /// Visible when the private flag is set or the PIN is enabled. The setter raises a change
        /// only when the flag itself changes, so OnTogglePinDone raises this notification
        /// explicitly after IsPinEnabled changes.
        /// </summary>
        public bool IsChangePINContainerVisible
        {
            get
            {
                return this._isChangePinContainerVisible || this.IsPinEnabled;
            }
            private set
            {
                if (this._isChangePinContainerVisible != value)
                {
                    this._isChangePinContainerVisible = value;
                    OnPropertyChanged("IsChangePINContainerVisible");
                }
            }
        }

        public bool IsPinToggleInProgress
        {
            get { return _isPinToggleInProgress; }
            private set
            {
                if (_isPinToggleInProgress != value)
                {
                    _isPinToggleInProgress = value;
                    OnPropertyChanged("IsPinToggleInProgress");
                    TogglePinCommand.CanExecute(null);
                }
            }
        }

        public bool IsPinChangeInProgress
        {
            get { return _isPinChangeInProgress; }
            private set
            {
                if (_isPinChangeInProgress != value)
                {
                    _isPinChangeInProgress = value;
                    OnPropertyChanged("IsPinChangeInProgress");
                    ChangePinCommand.CanExecute(null);
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the text is the same.
        /// </summary>
        public string TogglePinErrorText
        {
            get { return _togglePinErrorText; }
            private set
            {
                _togglePinErrorText = value;
                OnPropertyChanged("TogglePinErrorText");
            }
        }

        public string ChangePinErrorText
        {
            get { return _changePinErrorText; }
            private set
            {
                _changePinErrorText = value;
                OnPropertyChanged("ChangePinErrorText");
            }
        }

        public String TogglePin
        {
            get { return _togglePin; }
            set
            {
                if (_togglePin != value)
                {
                    _togglePin = value;
                    OnPropertyChanged("TogglePin");
                }
            }
        }

        public String ChangePinCurrent
        {
            get { return _changePinCurrent; }
            set
            {
                if (_changePinCurrent != value)
                {
                    _changePinCurrent = value;
                    OnPropertyChanged("ChangePinCurrent");
                }
            }
        }

        public String ChangePinNew
        {
            get { return _changePinNew; }
            set
            {
                if (_changePinNew != value)
                {
                    _changePinNew = value;
                    OnPropertyChanged("ChangePinNew");
                    ChangePinCommand.CanExecute(null);
                }
            }
        }

        public String ChangePinConfirm
        {
            get { return _changePinConfirm; }
            set
            {
                if (_changePinConfirm != value)
                {
                    _changePinConfirm = value;
                    OnPropertyChanged("ChangePinConfirm");
                    ChangePinCommand.CanExecute(null);
                }
            }
        }

        /// <summary>
        /// Computed from IsPinEnabled; its change notification is raised after a toggle completes
        /// and after a SIM status refresh.
        /// </summary>
        public string TogglePinEnabledButtonText
        {
            get
            {
                return this.IsPinEnabled ? SR_VM.GetString("DisablePINLock") : SR_VM.GetString("EnablePINLock");
            }
        }
        #endregion

        #region Commands
        #region TogglePinCommand
        /// <summary>
        /// Executing marks the toggle as in progress and asks the controller to set the PIN state
        /// to the opposite of IsPinEnabled, passing the typed PIN; the result arrives in
        /// OnTogglePinDone. The command is enabled only when PIN operations are allowed, no toggle
        /// is pending and the PIN has at least 4 characters, so "123" leaves it disabled and "1234"
        /// enables it.
        /// </summary>
        public ICommand TogglePinCommand
        {
            get
            {
                if (_togglePinCommand == null)
                    _togglePinCommand = new RelayCommand(
                        (param) =>
                        {
                            this.IsPinToggleInProgress = true;
                            _controller.ToggleIsPinEnabledAsync(!this.IsPinEnabled, _togglePin, OnTogglePinDone);
                        },
                        (param) => this.IsPinOperationAllowed && !IsPinToggleInProgress && TogglePin != null && TogglePin.Length >= 4);
                return _togglePinCommand;
            }
        }
        #endregion

        #region ChangePinCommand
        /// <summary>
        /// The result of the change arrives in OnPinChanged. The command is enabled when the new
        /// PIN is non-empty, has at least 4 characters, equals the confirmation and no change is
        /// pending; the current PIN is not checked here. For example, new "1234" with confirm
        /// "1243" keeps it disabled.
        /// </summary>
        public ICommand ChangePinCommand
        {
            get
            {
                if (_changePinCommand == null)
                    _changePinCommand = new RelayCommand(
                        (param) =>
                        {
                            this.IsPinChangeInProgress = true;
                            _controller.ChangePinAsync(ChangePinCurrent, ChangePinNew, OnPinChanged, false, null);
                        },
                        (param) => this.IsPinOperationAllowed &&
                            !string.IsNullOrEmpty(ChangePinNew) &&
                            ChangePinNew == ChangePinConfirm &&
                            !IsPinChangeInProgress && ChangePinNew != null && ChangePinNew.Length >= 4);

                return _changePinCommand;
            }

        }
        #endregion
        #endregion

        #region ActionCommandText
        /// <summary>
        /// 由Host CMAPI定義, 代表出現網路營運商客製訊息的
        /// Commad(可能是Check Account, Check Balance 等)
        /// 的
        /// </summary>
        public string ActionCommandText
        {
            // Returns the controller's active-state command text and writes a trace entry when
            // that text is empty. When there is no command, it writes a trace entry and returns
            // the fixed text "ERROR NAME".
            get
            {
                if (_controller.ActiveStateCommand != null)
                {
                    if (string.IsNullOrEmpty(_controller.ActiveStateCommand.CommandText))
                        SMTraceUtility.Info(1, "ERRROR!!!: _controller.ActiveStateCommand.CommandText is null or empty. Command type is: " + _controller.ActiveStateCommand + " wwanDevice.State = " + _controller.DeviceState.State);
                    return _controller.ActiveStateCommand.CommandText;
                }
                else
                {
                    SMTraceUtility.Info(1, "ERROR!!! : " + "wwanDevice.ActiveStateComman is NULL. " + "wwanDevice.State = " + _controller.DeviceState.State);
                    return "ERROR NAME";
                }
            }
        }

        #endregion

        #region Sim operation done handlers
        private void OnPinChanged(object sender, GenericEventArgs<OperationResults> e)
        {
            // The result code comes from the sender, which must be a WWANError. Any other sender
            // is traced and the method returns early, leaving IsPinChangeInProgress unchanged.
            var errobj = sender as WWANError;
            if (errobj == null)
            {
                SMTraceUtility.Trace(0, "OnPinChanged: sender is null");
                return;
            }

            var opStatus = GetSimOperationResType(errobj.ErrorID);

            if (opStatus == SimOperationResultType.OperationSucceeded)
            {
                // On success, the SIM status is re-read; OnSimStatusChecked then re-raises the
                // PIN-dependent properties. The form collapses and both error texts are cleared.
                _controller.GetSimStatus(true, OnSimStatusChecked, false, null);

                //Show the form as non-expanded mode after finished the change PIN operation
                this.IsExpanded = false;
                OnPropertyChanged("IsExpanded");


                ChangePinErrorText = string.Empty;
                TogglePinErrorText = string.Empty;

                OnPropertyChanged("ChangePinErrorText");
            }
            else
            {
                // On failure, the error ID is turned into a resource key through Global.ToString
                // and the localized message is looked up.
                ChangePinErrorText = SR.GetString(Global.ToString(errobj.ErrorID));
                OnPropertyChanged("ChangePinErrorText");
            }

            // All three PIN fields are cleared whatever the outcome, so a retry needs fresh input.
            ChangePinNew = string.Empty;
            ChangePinCurrent = string.Empty;
            ChangePinConfirm = string.Empty;

            // Reset last, after the result is shown, so the command becomes usable again.
            IsPinChangeInProgress = false;
        }


        private void OnTogglePinDone(object sender, GenericEventArgs<OperationResults> e)
        {
            // Callbacks may arrive on a worker thread. In that case the same call is re-run
            // synchronously on the application dispatcher, because bound properties and the
            // message box have to be handled on the UI thread.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object, GenericEventArgs<OperationResults>>(OnTogglePinDone), sender, e);
                return;
            }

            var errobj = sender as WWANError;
            if (errobj == null)
            {
                SMTraceUtility.Trace(0, "OnTogglePinDone: sender is null");
                return;
            }

            // Only OperationSucceeded counts as success; every other mapped result shows the
            // localized error text.
            var opStatus = GetSimOperationResType(errobj.ErrorID);

            if (opStatus == SimOperationResultType.OperationSucceeded)
            {
                _controller.GetSimStatus(true, OnSimStatusChecked, false, null);

                this.IsExpanded = false;
                this.OnPropertyChanged("IsExpanded");
                TogglePinErrorText = string.Empty;

                this.OnPropertyChanged("IsPinEnabled");
                this.OnPropertyChanged("IsPinChangeVisible");
                this.OnPropertyChanged("IsChangePINContainerVisible");
                this.OnPropertyChanged("TogglePinEnabledButtonText");
                // After a successful toggle, an information box is shown when the PIN now reads as
                // enabled.
                if (this.IsPinEnabled)
                    MessageBoxViewModel.Show(MessageBoxTypeEnum.INFORMATION,
                        SR_VM.GetString("WWAN_PIN_Enabled_Info"), SR_VM.GetString("OBRANO_Title"),
                        System.Windows.MessageBoxButton.OK);
            }
            else
            {
                TogglePinErrorText = SR.GetString(Global.ToString(errobj.ErrorID));
                OnPropertyChanged("TogglePinErrorText");
            }
            // The typed PIN is cleared and the flag reset whatever the outcome, which re-enables
            // the toggle once a PIN is entered again.
            TogglePin = string.Empty;
            IsPinToggleInProgress = false;
        }

        /// <summary>
        /// Called when the status refresh started after a successful PIN operation completes; it
        /// re-raises the properties that depend on the new PIN state.
        /// </summary>
        void OnSimStatusChecked(object sender, GenericEventArgs<BroadbandSIMStatus> e)
        {
            this.OnPropertyChanged("TogglePinEnabledButtonText");
            this.OnPropertyChanged("IsPinEnabled");
            this.OnPropertyChanged("IsPinChangeVisible");
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Maps four controller error codes to specific results and any other code to
        /// SIMOperationError. Every branch assigns the result, so the initial value is never
        /// returned unchanged.
        /// </summary>
        SimOperationResultType GetSimOperationResType(CM_ERROR errorId)
        {
            SimOperationResultType opResult = SimOperationResultType.OperationSucceeded;
            switch (errorId)
            {
                case CM_ERROR.CM_ERROR_SUCCESS:
                    {
                        opResult = SimOperationResultType.OperationSucceeded;
                        break;
                    }
                case CM_ERROR.CM_ERROR_INCORRECT_PIN:
                    {
                        opResult = SimOperationResultType.IncorrectPIN;
                        break;
                    }
                case CM_ERROR.CM_ERROR_INCORRECT_PUK:
                    {
                        opResult = SimOperationResultType.IncorrectPUK;
                        break;
                    }
                case CM_ERROR.CM_ERROR_PUK_REQUIRED:
                    {
                        opResult = SimOperationResultType.PUKRequired;
                        break;
                    }
                default:
                    {
                        opResult = SimOperationResultType.SIMOperationError;
                        break;
                    }
            }
            return opResult;
        }
        #endregion

        #region IHelpProvider Members

        public void ShowHelp()
        {
            // Opens the application's help file at the WWAN SIM topic named in settings, with no
            // parent control.
            System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath, System.Windows.Forms.HelpNavigator.Topic, PelsaTor.UI.ViewModel.Properties.Settings.Default.Help_Settings_WWAN_Sim);
        }

        #endregion
    }

    #endregion


}
