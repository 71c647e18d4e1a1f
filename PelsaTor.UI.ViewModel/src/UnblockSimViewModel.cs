using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The unblock-SIM dialog: sends the PUK and a new PIN (CurrentPIN), each typed twice.
    /// Success closes the dialog; a wrong PUK shows the error, and once no PUK try is left the SIM
    /// is dead: the dialog closes with IsSimFried set.
    /// </summary>
    public class UnblockSimViewModel : SimCodeViewModelBase
    {
        private const int PukLength = 8;

        private RelayCommand _unblockCommand;

        public UnblockSimViewModel(WwanDeviceController controller)
            : base(controller)
        {
        }

        public bool IsSimFried { get; private set; }

        public string Puk { protected get; set; }

        public string VerifyPuk { protected get; set; }

        public string VerifyPin { protected get; set; }

        public ICommand UnblockCommand
        {
            get
            {
                if (_unblockCommand == null)
                {
                    _unblockCommand = new RelayCommand(param =>
                            Send(onDone => _controller.UnblockSim(CurrentPIN, Puk, onDone, false, Window)),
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

        protected override int TriesLeft(PinPukRetries retries)
        {
            return retries.PukRetries;
        }

        protected override void SetOutOfTries()
        {
            IsSimFried = true;
        }
    }
}
