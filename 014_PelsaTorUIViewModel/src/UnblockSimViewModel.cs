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
    /// The unblock-SIM dialog: sends the PUK and a new PIN (CurrentPIN), each typed twice.
    /// Success closes the dialog; a wrong PUK shows the error, and once no PUK try is left the SIM
    /// is dead: the dialog closes with IsSimFried set.
    /// </summary>
    public class UnblockSimViewModel : SIMOperationViewModelBase
    {
        private const int PukLength = 8;

        private readonly WwanDeviceController _controller;
        private RelayCommand _unblockCommand;
        private string _errorText = string.Empty;
        private bool _isInProgress;

        public UnblockSimViewModel(WwanDeviceController controller)
        {
            _controller = controller;
            RequestClose += (sender, e) => CloseWindow();
        }

        /// <summary>
        /// The dialog window, set by whoever shows it.
        /// </summary>
        public Window Window { get; set; }

        public bool IsSimFried { get; private set; }

        public string Puk { protected get; set; }

        public string VerifyPuk { protected get; set; }

        public string VerifyPin { protected get; set; }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        public ICommand UnblockCommand
        {
            get
            {
                if (_unblockCommand == null)
                {
                    _unblockCommand = new RelayCommand(param =>
                        {
                            _isInProgress = true;
                            ErrorText = string.Empty;
                            _controller.UnblockSim(CurrentPIN, Puk, OnUnblockDone, false, Window);
                        },
                        param => !_isInProgress && IsValidInput(Puk, VerifyPuk, CurrentPIN, VerifyPin));
                }
                return _unblockCommand;
            }
        }

        /// <summary>
        /// The PUK has 8 digits and the new PIN 4 to 8; each must match its second entry.
        /// </summary>
        internal static bool IsValidInput(string puk, string verifyPuk, string pin, string verifyPin)
        {
            return puk != null && puk.Length == PukLength && IsNumeric(puk) && puk.Trim() == puk && puk == verifyPuk
                && UnlockSimViewModel.IsValidPin(pin) && pin == verifyPin;
        }

        private void OnUnblockDone(object sender, GenericEventArgs<OperationResults> e)
        {
            if (Window != null && !Window.Dispatcher.CheckAccess())
            {
                Window.Dispatcher.Invoke(new System.Action(() => OnUnblockDone(sender, e)));
                return;
            }

            _isInProgress = false;
            WWANError error = sender as WWANError;
            SimOperationResultType result = error == null ? SimOperationResultType.SIMOperationError : SimOperationResult.FromError(error.ErrorID);
            SMTraceUtility.Info(TraceFilter.UIInfo, "UnblockSimViewModel: " + result);
            if (_simOperationCompleted != null)
            {
                _simOperationCompleted(this, new GenericEventArgs<SimOperationResultType>(result));
            }

            if (result == SimOperationResultType.OperationSucceeded)
            {
                CloseWindow();
            }
            else
            {
                ErrorText = error == null ? string.Empty : SR.GetString(Global.ToString(error.ErrorID));
                _controller.GetPinPukRetries(true, OnRetriesRead, false, null);
            }
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnRetriesRead(object sender, GenericEventArgs<PinPukRetries> e)
        {
            if (e.Message != null && e.Message.PukRetries == 0)
            {
                if (Window != null && !Window.Dispatcher.CheckAccess())
                {
                    Window.Dispatcher.Invoke(new System.Action(() => OnRetriesRead(sender, e)));
                    return;
                }
                IsSimFried = true;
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
