/*
 * Backs a two-button warning box and records which button was used. Close sets DialogResults to
 * true and Cancel sets it to false, and each then runs the supplied close action. The caller reads
 * DialogResults after the dialog has ended. If the window is dismissed without either command, the
 * field keeps its default of false, the same as Cancel.
 */
using System;
using System.Windows.Input;

namespace PelsaTor.UI.ViewModel
{
    public class EndeavorCommonWarningMessageViewModel : ViewModelBase
    {
        #region Fields
        private RelayCommand _closeCommand;
        private RelayCommand _cacnelCommand;
        private Action _closeAction;

        private bool _dialogResults;
        private string _messageBodyText;
        private string _messageTitleText;
        #endregion

        #region Constructor
        public EndeavorCommonWarningMessageViewModel(Action closeAction, string body, string title)
        {
            _closeAction = closeAction;
            this.MessageBodyText = body;
            this.MessageTitleText = title;
        }
        #endregion

        #region Commands
        public ICommand Close
        {
            get
            {
                if (_closeCommand == null)
                {
                    // The can-execute predicate always returns true, so both buttons stay enabled.
                    _closeCommand = new RelayCommand(param => this.OnClose(), param => true);
                }
                return _closeCommand;
            }
        }

        public ICommand Cancel
        {
            get
            {
                if (_cacnelCommand == null)
                {
                    _cacnelCommand = new RelayCommand(param => this.OnCancel(), param => true);
                }
                return _cacnelCommand;
            }
        }

        private void OnCancel()
        {
            // The result is stored before the close action runs, so it is already set when control
            // returns to the code that showed the dialog.
            _dialogResults = false;
            this._closeAction.Invoke();
        }

        private void OnClose()
        {
            // The same order as OnCancel: the result is recorded first, then the window is closed.
            _dialogResults = true;
            this._closeAction.Invoke();
        }

        #endregion

        #region Properties

        public string MessageBodyText
        {
            get
            {
                return _messageBodyText;
            }
            set
            {
                _messageBodyText = value;
                OnPropertyChanged("MessageBodyText");
            }
        }
        
        public string MessageTitleText
        {
            get
            {
                return _messageTitleText;
            }
            set
            {
                _messageTitleText = value;
                OnPropertyChanged("MessageTitleText");
            }
        }

        /// <summary>
        /// Read-only and never announced through change notification; it is meant to be read once
        /// after the dialog closes.
        /// </summary>
        public bool DialogResults
        {
            get
            {
                return _dialogResults;
            }
        }

        #endregion
    }
}
