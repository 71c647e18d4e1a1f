/*
 * Base for dialog view models that hand back a typed result. OkCommand is created on first read
 * and calls OnDialogOK. OnDialogOK asks the subclass's GetDialogResults for the value and raises
 * DialogOK with that value wrapped in GenericEventArgs.
 */
using System;
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.UI.ViewModel.Properties;

namespace PelsaTor.UI.ViewModel
{
    public abstract class SimpleDialogViewModel<TDialogResults> : WorkspaceViewModel
    {
        #region Commands

        protected RelayCommand _okCommand;

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand((param) => this.OnDialogOK());
                }
                return _okCommand;
            }
        }

        #endregion

        #region Events

        protected EventHandler<GenericEventArgs<TDialogResults>> _dialogOK;

        public event EventHandler<GenericEventArgs<TDialogResults>> DialogOK
        {
            add
            {
                _dialogOK += value;
            }
            remove
            {
                _dialogOK -= value;
            }
        }

        protected void OnDialogOK()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke; GetDialogResults runs only when something is
            // listening.
            EventHandler<GenericEventArgs<TDialogResults>> handler = _dialogOK;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<TDialogResults>(GetDialogResults()));
            }
        }

        protected abstract TDialogResults GetDialogResults();

        #endregion
    }
}
