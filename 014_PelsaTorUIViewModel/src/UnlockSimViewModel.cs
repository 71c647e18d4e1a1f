using System.Windows;
using System.Windows.Input;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The unlock-SIM dialog: sends the PIN (CurrentPIN) to the device. Success closes the
    /// dialog; a wrong PIN shows the error; once no PIN try is left (the SIM
    /// asks for the PUK) the dialog closes with RanOutOfAuthenticationTrials set, and the caller
    /// goes on to the unblock steps.
    /// </summary>
    public class UnlockSimViewModel : SIMOperationViewModelBase
    {
        private const int MinPinLength = 4;
        private const int MaxPinLength = 8;

        private readonly WwanDeviceController _controller;
        private RelayCommand _unlockCommand;
        private string _errorText = string.Empty;
        private bool _isInProgress;

        public UnlockSimViewModel(WwanDeviceController controller)
        {
            _controller = controller;
            RequestClose += (sender, e) => CloseWindow();
        }

        /// <summary>
        /// The dialog window, set by whoever shows it.
        /// </summary>
        public Window Window { get; set; }

        public bool RanOutOfAuthenticationTrials { get; private set; }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        public ICommand UnlockCommand
        {
            get
            {
                if (_unlockCommand == null)
                {
                    _unlockCommand = new RelayCommand(param =>
                        {
                            _isInProgress = true;
                            ErrorText = string.Empty;
                            _controller.UnlockSim(CurrentPIN, OnUnlockDone, false, Window);
                        },
                        param => !_isInProgress && IsValidPin(CurrentPIN));
                }
                return _unlockCommand;
            }
        }

        internal static bool IsValidPin(string pin)
        {
            return pin != null && pin.Length >= MinPinLength && pin.Length <= MaxPinLength && IsNumeric(pin) && pin.Trim() == pin;
        }

        private void OnUnlockDone(object sender, GenericEventArgs<OperationResults> e)
        {
            if (Window != null && !Window.Dispatcher.CheckAccess())
            {
                Window.Dispatcher.Invoke(new System.Action(() => OnUnlockDone(sender, e)));
                return;
            }

            _isInProgress = false;
            WWANError error = sender as WWANError;
            SimOperationResultType result = error == null ? SimOperationResultType.SIMOperationError : SimOperationResult.FromError(error.ErrorID);
            SMTraceUtility.Info(TraceFilter.UIInfo, "UnlockSimViewModel: " + result);
            if (_simOperationCompleted != null)
            {
                _simOperationCompleted(this, new GenericEventArgs<SimOperationResultType>(result));
            }

            switch (result)
            {
                case SimOperationResultType.OperationSucceeded:
                    CloseWindow();
                    break;
                case SimOperationResultType.PUKRequired:
                    RanOutOfAuthenticationTrials = true;
                    CloseWindow();
                    break;
                default:
                    ErrorText = error == null ? string.Empty : SR.GetString(Global.ToString(error.ErrorID));
                    _controller.GetPinPukRetries(true, OnRetriesRead, false, null);
                    break;
            }
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnRetriesRead(object sender, GenericEventArgs<PinPukRetries> e)
        {
            if (e.Message != null && e.Message.PinRetries == 0)
            {
                if (Window != null && !Window.Dispatcher.CheckAccess())
                {
                    Window.Dispatcher.Invoke(new System.Action(() => OnRetriesRead(sender, e)));
                    return;
                }
                RanOutOfAuthenticationTrials = true;
                CloseWindow();
            }
        }

        private void CloseWindow()
        {
            if (Window != null)
            {
                Window.Close();
            }
        }
    }
}
