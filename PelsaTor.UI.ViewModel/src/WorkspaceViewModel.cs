/*
 * Adds a close request to ViewModelBase. CloseCommand, created on first read and then reused,
 * calls OnRequestClose, which raises RequestClose with empty args for whatever listens. Handlers
 * live in a protected field, so derived classes can also reach them directly.
 */
using System;
using System.Windows.Input;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Base of the main user interface view model types; provides a close command and a close request event.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        protected RelayCommand _closeCommand;
        protected EventHandler _requestClose;

        protected WorkspaceViewModel()
        {
        }

        
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param => this.OnRequestClose());
                }
                return _closeCommand;
            }
        }

        public event EventHandler RequestClose
        {
            add
            {
                _requestClose += value;
            }
            remove
            {
                _requestClose -= value;
            }
        }


        protected void OnRequestClose()
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // handler is removed in between.
            EventHandler handler = _requestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
