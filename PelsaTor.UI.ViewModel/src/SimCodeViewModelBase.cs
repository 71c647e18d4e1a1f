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
    /// A SIM dialog that sends a code to the device (unlock with PIN, unblock with PUK). Success
    /// closes the dialog; a wrong code shows the error and reads the tries left; once none is left
    /// the dialog is marked out of tries and closes.
    /// </summary>
    public abstract class SimCodeViewModelBase : SIMOperationViewModelBase
    {
        protected readonly WwanDeviceController _controller;
        protected bool _isInProgress;
        private string _errorText = string.Empty;

        protected SimCodeViewModelBase(WwanDeviceController controller)
        {
            _controller = controller;
            RequestClose += (sender, e) => CloseWindow();
        }

        /// <summary>
        /// The dialog window, set by whoever shows it.
        /// </summary>
        public Window Window { get; set; }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        /// <summary>The tries left for the code this dialog sends.</summary>
        protected abstract int TriesLeft(PinPukRetries retries);

        /// <summary>Marks the dialog as closed because no try is left.</summary>
        protected abstract void SetOutOfTries();

        /// <summary>Whether the device's answer itself says that no try is left.</summary>
        protected virtual bool IsOutOfTries(SimOperationResultType result)
        {
            return false;
        }

        protected void Send(System.Action<GenericEventHandler<OperationResults>> operation)
        {
            _isInProgress = true;
            ErrorText = string.Empty;
            operation(OnDone);
        }

        // False when the call was passed on to the window's thread.
        private bool OnWindowThread(System.Action call)
        {
            if (Window != null && !Window.Dispatcher.CheckAccess())
            {
                Window.Dispatcher.Invoke(call);
                return false;
            }
            return true;
        }

        private void OnDone(object sender, GenericEventArgs<OperationResults> e)
        {
            if (!OnWindowThread(() => OnDone(sender, e)))
                return;

            _isInProgress = false;
            WWANError error = sender as WWANError;
            SimOperationResultType result = error == null ? SimOperationResultType.SIMOperationError : SimOperationResult.FromError(error.ErrorID);
            SMTraceUtility.Info(TraceFilter.UIInfo, GetType().Name + ": " + result);
            if (_simOperationCompleted != null)
            {
                _simOperationCompleted(this, new GenericEventArgs<SimOperationResultType>(result));
            }

            if (result == SimOperationResultType.OperationSucceeded)
            {
                CloseWindow();
            }
            else if (IsOutOfTries(result))
            {
                SetOutOfTries();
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
            if (e.Message != null && TriesLeft(e.Message) == 0)
            {
                if (!OnWindowThread(() => OnRetriesRead(sender, e)))
                    return;
                SetOutOfTries();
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
