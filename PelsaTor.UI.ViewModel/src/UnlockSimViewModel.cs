using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The unlock-SIM dialog: sends the PIN (CurrentPIN) to the device. Success closes the
    /// dialog; a wrong PIN shows the error; once no PIN try is left (the SIM
    /// asks for the PUK) the dialog closes with RanOutOfAuthenticationTrials set, and the caller
    /// goes on to the unblock steps.
    /// </summary>
    public class UnlockSimViewModel : SimCodeViewModelBase
    {
        private const int MinPinLength = 4;
        private const int MaxPinLength = 8;

        private RelayCommand _unlockCommand;

        public UnlockSimViewModel(WwanDeviceController controller)
            : base(controller)
        {
        }

        public bool RanOutOfAuthenticationTrials { get; private set; }

        public ICommand UnlockCommand
        {
            get
            {
                if (_unlockCommand == null)
                {
                    _unlockCommand = new RelayCommand(param =>
                            Send(onDone => _controller.UnlockSim(CurrentPIN, onDone, false, Window)),
                        param => !_isInProgress && IsValidPin(CurrentPIN));
                }
                return _unlockCommand;
            }
        }

        internal static bool IsValidPin(string pin)
        {
            return pin != null && pin.Length >= MinPinLength && pin.Length <= MaxPinLength && IsNumeric(pin) && pin.Trim() == pin;
        }

        protected override bool IsOutOfTries(SimOperationResultType result)
        {
            return result == SimOperationResultType.PUKRequired;
        }

        protected override int TriesLeft(PinPukRetries retries)
        {
            return retries.PinRetries;
        }

        protected override void SetOutOfTries()
        {
            RanOutOfAuthenticationTrials = true;
        }
    }
}
