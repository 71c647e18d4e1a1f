/*
 * Connects the WWAN device controller to the tab's bindings. The constructor subscribes to four
 * controller events. Each handler raises change notifications for the properties it affects, then
 * asks WPF to re-evaluate commands, and Dispose removes the same subscriptions. The action command
 * reads the controller's active state command at click time and dispatches on its type. A connect
 * for a profile that needs authentication is held until the password prompt's OK command supplies
 * the credentials. Requery marshals to the dispatcher captured at construction, so the object has
 * to be built on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using hp.BRANEREX.UI.Controls;
using hp.BRANEREX.UI.ViewModel;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Drives the WWAN tab. Its action button runs the device's active state command (connect the
    /// selected profile, cancel, disconnect, unlock or unblock the SIM, activate, select the
    /// carrier); a profile that asks for authentication first opens the password prompt. Radio
    /// and power have their own commands; the details show the connection information (with its
    /// statistics) and the device information. Controller events arrive off the UI thread.
    /// </summary>
    public class WWanDeviceControlViewModel : DeviceControlViewModelBase
    {
        #region Data members

        private readonly Window _window;
        /// <summary>
        /// This is the dispatcher of the thread that constructs the view model. Requery uses it to
        /// reach that thread when controller events arrive on other threads.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private readonly WwanDeviceController _wwanDevice;
        private readonly ConnectionInformationPanelViewModel _connectionInformation;
        private readonly WWanDeviceInfoPanelViewModel _deviceInformation;
        private readonly RadioDeviceCommandHandler<WwanDeviceController> _radioCommandHandler;

        private RelayCommand _actionCommand;
        private RelayCommand _switchPowerCommand;
        private RelayCommand _okAuthenticationDialog;
        private RelayCommand _closeAuthenticationDialog;

        private bool _isAuthenticationDialogOpen;
        /// <summary>
        /// Holds the profile between the click that opened the password prompt and the OK command
        /// that connects it. Cancelling does not clear it; each new prompt overwrites it.
        /// </summary>
        private string _authenticationProfileID;
        private string _userPassword;
        /// <summary>
        /// Makes Dispose run its body only once, whether it is reached through the finalizer or
        /// through an explicit call.
        /// </summary>
        private bool _isDisposed;

        #endregion


        #region Construction

        public WWanDeviceControlViewModel(Window window)
        {
            _window = window;
            _dispatcher = Dispatcher.CurrentDispatcher;

            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            _connectionInformation = new ConnectionInformationPanelViewModel();
            _deviceInformation = new WWanDeviceInfoPanelViewModel();
            _radioCommandHandler = new RadioDeviceCommandHandler<WwanDeviceController>();

            // The device's commands that the UI carries out itself: cancelling a connection, and
            // selecting the carrier, which opens the activation wizard on its provider page.
            CancelConnectCommand.Command.Method = parameter => _wwanDevice.NetworkProperties.Disconnect();
            SelectCarrierCommand.Command.Method = parameter => ActivateWwanCommand.Command.Invoke(this);

            // These four subscriptions last for the life of the view model. Dispose removes
            // exactly these handlers, so a handler added here needs a matching removal there, or
            // the controller's events keep referencing this object.
            _wwanDevice.ActiveStateCommandChanged += _wwanDevice_ActiveStateCommandChanged;
            _wwanDevice.DeviceStateChanged += _wwanDevice_DeviceStateChanged;
            _wwanDevice.NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;
            _wwanDevice.PowerProperties.ActiveStateCommandChanged += PowerProperties_ActiveStateCommandChanged;
        }

        /// <summary>
        /// Reaches Dispose only when it was never called explicitly. Dispose suppresses
        /// finalization once it completes.
        /// </summary>
        ~WWanDeviceControlViewModel()
        {
            Dispose();
        }

        public override void Dispose()
        {
            // The order matters. Unsubscribing comes first so no controller event reaches a partly
            // disposed object. Next the panels and the base are disposed, and only then is the
            // flag set and the finalizer suppressed.
            if (!_isDisposed)
            {
                _wwanDevice.ActiveStateCommandChanged -= _wwanDevice_ActiveStateCommandChanged;
                _wwanDevice.DeviceStateChanged -= _wwanDevice_DeviceStateChanged;
                _wwanDevice.NetworkProperties.ConnectionStateChanged -= NetworkProperties_ConnectionStateChanged;
                _wwanDevice.PowerProperties.ActiveStateCommandChanged -= PowerProperties_ActiveStateCommandChanged;
                _connectionInformation.Dispose();
                _deviceInformation.Dispose();
                base.Dispose();
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion


        #region TechnologyType members

        public override TechnologyType TechnologyType
        {
            get { return TechnologyType.WWAN; }
        }

        public override string ShortName
        {
            get { return SR_VM.GetString("TechnologyTypeText_WWAN"); }
        }

        #endregion


        #region Panels

        public ProfileManagerViewModel ProfileManager
        {
            // Comes from the static Instance property rather than from a field of this object.
            // SelectedProfile reads its WWanActiveProfileID.
            get { return ProfileManagerViewModel.Instance; }
        }

        public ConnectionInformationPanelViewModel ConnectionInformation
        {
            get { return _connectionInformation; }
        }

        public WWanDeviceInfoPanelViewModel DeviceInformation
        {
            get { return _deviceInformation; }
        }

        public RadioDeviceCommandHandler<WwanDeviceController> RadioCommandHandler
        {
            get { return _radioCommandHandler; }
        }

        /// <summary>
        /// The profile selector, under which a balloon says when there is no profile to connect.
        /// </summary>
        public FrameworkElement ProfilesBalloonTarget { get; set; }

        public void TurnStatisticsOn()
        {
            _connectionInformation.TurnStatisticsOn();
        }

        /// <summary>
        /// Stops the session clock, when the service is no longer reachable.
        /// </summary>
        public void Stop()
        {
            _connectionInformation.Stop();
        }

        #endregion


        #region Device state

        public bool IsConnected
        {
            // Both values are read live from the controller.
            // NetworkProperties_ConnectionStateChanged raises their notifications.
            get { return _wwanDevice.NetworkProperties.IsConnected; }
        }

        public bool IsDisconnecting
        {
            get { return _wwanDevice.NetworkProperties.IsDisconnecting; }
        }

        public bool IsDisabledInBIOS
        {
            get { return _wwanDevice.IsDisabled; }
        }

        public string DisabledInBIOSWarning
        {
            get { return SR_VM.GetString("WARNING_BIOS_DISABLED_WWAN"); }
        }

        #endregion


        #region Action command

        public StateCommandType ActionCommandType
        {
            get
            {
                StateCommand command = _wwanDevice.ActiveStateCommand;
                // With no active command the type reports ConnectDefaultWwanProfile. The text is
                // then empty and CanActionCommandExecute keeps the button disabled.
                return command == null ? StateCommandType.ConnectDefaultWwanProfile : command.CommandType;
            }
        }

        public string ActionCommandText
        {
            get
            {
                StateCommand command = _wwanDevice.ActiveStateCommand;
                return command == null ? string.Empty : command.CommandText;
            }
        }

        public ICommand ActionCommand
        {
            get
            {
                if (_actionCommand == null)
                {
                    _actionCommand = new RelayCommand(ActionCommandExecute, CanActionCommandExecute);
                }
                return _actionCommand;
            }
        }

        /// <summary>
        /// All conditions must hold for the button to enable: a command exists, the device is
        /// present and not disabled in BIOS, power is on or the SIM is locked, no disconnect is
        /// running and the password prompt is closed. WPF re-evaluates this on Requery.
        /// </summary>
        private bool CanActionCommandExecute(object parameter)
        {
            // A locked SIM counts as power off (PowerProperties), and its unlock must still run.
            return _wwanDevice.ActiveStateCommand != null && _wwanDevice.Present && !IsDisabledInBIOS
                && (_wwanDevice.IsPowerOn || _wwanDevice.IsSimLocked) && !IsDisconnecting && !IsAuthenticationDialogOpen;
        }

        /// <summary>
        /// Connect takes the selected profile (the device's default one when none is selected);
        /// activation and carrier selection get this view model, which tells the wizard why it
        /// opens; the other commands take no parameter.
        /// </summary>
        private void ActionCommandExecute(object parameter)
        {
            // The command is read again at click time rather than cached. The type logged and
            // dispatched on is whatever the controller offers now.
            StateCommand command = _wwanDevice.ActiveStateCommand;
            SMTraceUtility.Info(TraceFilter.UIInfo, "WWanDeviceControlViewModel ActionCommand: " + command.CommandType);
            switch (command.CommandType)
            {
                case StateCommandType.ConnectDefaultWwanProfile:
                    WwanTechnologyProfile profile = SelectedProfile;
                    // Neither a selected profile nor a device default exists, so nothing is
                    // connected and the balloon explains why.
                    if (profile == null)
                    {
                        ShowProfilesBalloon(SR_VM.GetString("WWAN_NoProfileSelected"));
                    }
                    else if (profile.authenticationprompt)
                    {
                        // The connect is deferred: the ID is kept and the prompt opened, and
                        // OKAuthenticationDialog completes it. An open prompt disables this
                        // command.
                        _authenticationProfileID = profile.ID;
                        // Clears any password left over from an earlier prompt before the prompt
                        // shows.
                        UserPassword = string.Empty;
                        IsAuthenticationDialogOpen = true;
                    }
                    else
                    {
                        command.Invoke(profile.ID);
                    }
                    break;

                case StateCommandType.ActivateWwan:
                case StateCommandType.SelectCarrier:
                    command.Invoke(this);
                    break;

                default:
                    // Every other command type runs with a null parameter.
                    command.Invoke(null);
                    break;
            }
        }

        private WwanTechnologyProfile SelectedProfile
        {
            get
            {
                // Example: an empty WWanActiveProfileID falls back to the device's DefaultProfile.
                // An ID naming a profile that is not a WwanTechnologyProfile yields null through
                // the as-cast, which ActionCommandExecute reports with the balloon.
                string profileID = ProfileManager.WWanActiveProfileID;
                if (string.IsNullOrEmpty(profileID))
                {
                    return _wwanDevice.DefaultProfile;
                }
                return ApplicationManager.ProfileManager.GetTechnologyProfile(profileID) as WwanTechnologyProfile;
            }
        }

        private void ShowProfilesBalloon(string message)
        {
            BalloonWindow balloon = new BalloonWindow(true);
            BalloonWindowViewModelBase balloonViewModel = new BalloonWindowViewModelBase();
            balloonViewModel.MessageText = message;
            balloon.Content = balloonViewModel;
            balloon.IsCloseButtonVisible = true;
            // Without a target set by the view, the balloon points at the window.
            balloon.Target = ProfilesBalloonTarget ?? _window;
            balloon.ShowDialog();
        }

        #endregion


        #region Password prompt

        public bool IsAuthenticationDialogOpen
        {
            get { return _isAuthenticationDialogOpen; }
            // The setter is private, so only the action command and the two prompt commands open
            // or close the prompt. The notification lets the view show or hide it.
            private set
            {
                _isAuthenticationDialogOpen = value;
                OnPropertyChanged("IsAuthenticationDialogOpen");
            }
        }

        /// <summary>
        /// Set by the view from its password box (a password cannot be bound).
        /// </summary>
        public string UserPassword
        {
            get { return _userPassword; }
            // Setting it raises no notification. The view writes it and the OK command reads it.
            set { _userPassword = value; }
        }

        /// <summary>
        /// Connects the profile with the user name it holds and the password typed.
        /// </summary>
        public ICommand OKAuthenticationDialog
        {
            get
            {
                if (_okAuthenticationDialog == null)
                {
                    _okAuthenticationDialog = new RelayCommand(param =>
                        {
                            // The profile is looked up again by the held ID. If it no longer
                            // resolves, an empty user name goes to the controller with the
                            // password.
                            WwanTechnologyProfile profile = ApplicationManager.ProfileManager.GetTechnologyProfile(_authenticationProfileID) as WwanTechnologyProfile;
                            _wwanDevice.UseridforAuthentication = profile == null ? string.Empty : profile.Username;
                            _wwanDevice.UserpasswordforAuthentication = UserPassword;
                            // The password is handed to the controller first. It is then dropped
                            // from this object and the prompt closed, which turns this command's
                            // CanExecute false.
                            UserPassword = null;
                            IsAuthenticationDialogOpen = false;
                            // The state command may have changed while the prompt was open. The
                            // connect runs only if the device still offers
                            // ConnectDefaultWwanProfile; otherwise nothing is invoked.
                            StateCommand command = _wwanDevice.ActiveStateCommand;
                            if (command != null && command.CommandType == StateCommandType.ConnectDefaultWwanProfile)
                            {
                                command.Invoke(_authenticationProfileID);
                            }
                        },
                        param => IsAuthenticationDialogOpen && !string.IsNullOrEmpty(UserPassword));
                }
                return _okAuthenticationDialog;
            }
        }

        public ICommand CloseAuthenticationDialog
        {
            get
            {
                if (_closeAuthenticationDialog == null)
                {
                    _closeAuthenticationDialog = new RelayCommand(param =>
                        {
                            // Cancel clears the password and closes the prompt, which re-enables
                            // the action command on the next requery.
                            UserPassword = null;
                            IsAuthenticationDialogOpen = false;
                        });
                }
                return _closeAuthenticationDialog;
            }
        }

        #endregion


        #region Power

        public string SwitchPowerCommandText
        {
            get
            {
                PowerStateCommand command = _wwanDevice.PowerProperties.ActiveStateCommand;
                return command == null ? string.Empty : command.CommandText;
            }
        }

        public ICommand SwitchPowerCommand
        {
            get
            {
                if (_switchPowerCommand == null)
                {
                    // Enabled only while a power command exists and the controller allows
                    // switching. The command always runs with a null parameter.
                    _switchPowerCommand = new RelayCommand(
                        param => _wwanDevice.PowerProperties.ActiveStateCommand.Invoke(null),
                        param => _wwanDevice.PowerProperties.ActiveStateCommand != null && _wwanDevice.PowerProperties.CanSwitchPower);
                }
                return _switchPowerCommand;
            }
        }

        #endregion


        #region Controller event handlers

        private void _wwanDevice_ActiveStateCommandChanged(object sender, EventArgs e)
        {
            // Controller events may arrive on any thread. These handlers only raise notifications
            // and call Requery, which moves the command re-evaluation to the UI thread.
            OnPropertyChanged("ActionCommandType");
            OnPropertyChanged("ActionCommandText");
            Requery();
        }

        private void PowerProperties_ActiveStateCommandChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SwitchPowerCommandText");
            Requery();
        }

        private void _wwanDevice_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            // A change in BIOS state alters the action command's enablement, hence the requery.
            OnPropertyChanged("IsDisabledInBIOS");
            Requery();
        }

        private void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            OnPropertyChanged("IsConnected");
            // A disconnect in progress disables the action button, so both properties are
            // refreshed along with the commands.
            OnPropertyChanged("IsDisconnecting");
            Requery();
        }

        /// <summary>
        /// Command requery must run on the UI thread.
        /// </summary>
        private void Requery()
        {
            // On the UI thread the requery runs at once. Otherwise BeginInvoke queues it without
            // waiting, so the controller's thread never blocks on the UI.
            if (_dispatcher.CheckAccess())
            {
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(CommandManager.InvalidateRequerySuggested));
            }
        }

        #endregion
    }
}
