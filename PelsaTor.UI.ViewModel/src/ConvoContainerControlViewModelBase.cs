/*
 * Wraps one SmsMessage as a bindable conversation entry. It exposes the message text and local
 * timestamp under the names the view binds to, offers forward and delete commands, and meets
 * ISMSMessage by passing every member straight through to the wrapped message. The window given at
 * construction serves only as owner of the delete dialog. Forwarding opens a separate, non-modal
 * new-conversation window seeded with this message's text, while deleting opens a modal dialog
 * that blocks until it is closed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using hp.BRANEREX.UI.Controls;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public abstract class ConvoContainerControlViewModelBase : ViewModelBase, ISMSMessage
    {
        #region Private Fields

        private readonly SmsMessage _smsMessage;
        private readonly Window _window;
        private bool _isShowDateTimeStamp;

        /// <summary>
        /// Protected so a derived class can assign its own command; the ForwardSmsMessageCommand
        /// getter builds the default one only while this is still null.
        /// </summary>
        protected RelayCommand _forwardSmsMessageCommand;
        private RelayCommand _deleteSmsMessageCommand;

        #endregion Private Fields

        #region Constructors

        protected ConvoContainerControlViewModelBase(SmsMessage smsMessage, Window window)
        {
            this._smsMessage = smsMessage;
            this._window = window;
        }

        #endregion Constructors

        #region Public Properties

        public string SMSText
        {
            get { return this._smsMessage.Text; }
        }

        public DateTime SMSTimestamp
        {
            get { return this._smsMessage.LocalTimestamp; }
        }

        public bool IsShowDateTimeStamp
        {
            get { return this._isShowDateTimeStamp; }
            // Raises a change notification on every assignment, even when the new value equals the
            // old one.
            set
            {
                this._isShowDateTimeStamp = value;
                this.OnPropertyChanged("IsShowDateTimeStamp");
            }
        }

        public ICommand ForwardSmsMessageCommand
        {
            get
            {
                if (null == this._forwardSmsMessageCommand)
                {
                    this._forwardSmsMessageCommand = new RelayCommand(x =>
                    {
                        this.CreateNewConversationDialog();
                    });
                }

                return this._forwardSmsMessageCommand;
            }
        }

        /// <summary>
        /// Builds a borderless, non-resizable window sized to its content, with the dialog view
        /// model as both data context and content. It shows the window without an owner, so it is
        /// centred on screen and the user can keep working in the main window.
        /// </summary>
        private void CreateNewConversationDialog()
        {
            StyleWindow window = new StyleWindow();
            NewConversationDialogViewModel dialogViewModel = new NewConversationDialogViewModel(window, this.SMSText);
            window.AboutButtonVisibility = System.Windows.Visibility.Collapsed;
            window.DataContext = dialogViewModel;
            window.Content = dialogViewModel;
            window.TittleTextHorizontalAlignment = System.Windows.Media.AlignmentX.Left;
            window.TittleTextMargin = new System.Windows.Thickness(10, 2, 0, 0);
            window.WindowHeaderHeight = 20;
            window.WindowStyle = System.Windows.WindowStyle.None;
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Show();
        }

        public ICommand DeleteSmsMessageCommand
        {
            get
            {
                if (null == this._deleteSmsMessageCommand)
                {
                    this._deleteSmsMessageCommand = new RelayCommand(x =>
                    {
                        // The dialog is owned by the constructor's window, so CenterOwner has a
                        // reference point and the dialog stays above that window; ShowDialog
                        // blocks this command until the dialog closes.
                        StyleWindow window = new StyleWindow();
                        window.Content = new DeleteSmsMessageViewModel(this._smsMessage, window);
                        window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        window.Owner = this._window;
                        window.ResizeMode = ResizeMode.NoResize;
                        window.WindowHeaderHeight = 10;
                        window.ShowInTaskbar = false;
                        window.ShowDialog();
                    });
                }

                return this._deleteSmsMessageCommand;
            }
        }

        #endregion Public Properties

        #region ISMSMessage Members

        /// <summary>
        /// Implemented explicitly because SMSTimestamp and SMSText already expose the same values
        /// publicly under the names the view binds to.
        /// </summary>
        DateTime ISMSMessage.LocalTimestamp
        {
            get { return this._smsMessage.LocalTimestamp; }
        }

        public DateTime NetworkTimestamp
        {
            get { return this._smsMessage.NetworkTimestamp; }
        }

        public SmsMessageFolder MessageFolder
        {
            get { return this._smsMessage.Folder; }
        }

        string ISMSMessage.Text
        {
            get { return this._smsMessage.Text; }
        }

        string ISMSMessage.Key
        {
            get { return this._smsMessage.Key; }
        }

        SmsMessageType ISMSMessage.MessageType
        {
            get { return this._smsMessage.MessageType; }
        }

        SmsMessageStatus ISMSMessage.MessageStatus
        {
            get { return this._smsMessage.MessageStatus; }
        }

        SMSSendPriority ISMSMessage.Priority
        {
            get { return this._smsMessage.Priority; }
        }

        int ISMSMessage.MessageId
        {
            get { return this._smsMessage.MessageID; }
        }

        System.Collections.Generic.List<string> ISMSMessage.DestinationMDNs
        {
            get { return this._smsMessage.DestinationMDNs; }
        }

        string ISMSMessage.SourceMDN
        {
            get { return this._smsMessage.SourceMDN; }
        }

        ValidityPeriod ISMSMessage.ValidityPeriod
        {
            get { return this._smsMessage.ValidityPeriod; }
        }

        #endregion ISMSMessage Members
    }
}
