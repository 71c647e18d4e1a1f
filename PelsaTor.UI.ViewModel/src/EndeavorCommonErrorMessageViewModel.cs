/*
 * Backs a modal error box that holds a title, a body and a Close command running the supplied
 * close action. ShowErrorMessageDialog builds a borderless, non-resizable StyleWindow sized to its
 * content and centred on screen. It sets a new instance of this class as the window's content,
 * with the window's own Close as the action, and blocks until the window closes.
 */
using System;
using System.Windows.Input;
using System.Windows;
using hp.BRANEREX.UI.Controls;

namespace PelsaTor.UI.ViewModel
{
    public class EndeavorCommonErrorMessageViewModel : ViewModelBase
    {
        #region Fields
        private RelayCommand _closeCommand;
        private Action _closeAction;

        private string _messageBodyText;
        private string _messageTitleText;
        #endregion

        #region Constructor
        /// <summary>
        /// The text is assigned through the setters, so change notifications are raised even before
        /// any view is bound.
        /// </summary>
        public EndeavorCommonErrorMessageViewModel(Action closeAction, string body, string title)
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
                    _closeCommand = new RelayCommand(param => this._closeAction.Invoke(),
                        param => true);
                }
                return _closeCommand;
            }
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

        #region Utilities

        public static Window ParentWindow { get; set; }

        static public void ShowErrorMessageDialog(string body, string title)
        {
            StyleWindow dialog = new StyleWindow()
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // The window is created first so its Close method can serve as the close action;
            // executing Close in the content then closes this very dialog.
            dialog.Content = new EndeavorCommonErrorMessageViewModel(
                new Action(dialog.Close),
                body, title);
            // ShowDialog blocks the caller until the dialog is closed, and this method returns no
            // result.
            dialog.ShowDialog();
        }

        #endregion
        #endregion
    }
}
