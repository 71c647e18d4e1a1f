/*
 * Exposes one SMS group as bindable properties that read from the group's preview message, and
 * opens a single conversation window per group on demand. The group raises change events that this
 * view model turns into property notifications. The open window is kept in the group's
 * GroupWindowCache, so a later view command (including one from another view model over the same
 * group) refocuses it instead of creating a second one. When that window closes, the cache is
 * cleared, its bindings are torn down and its dialog view model is disposed.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Presentation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using hp.BRANEREX.UI.Controls;
using System.Windows.Media;
using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    public class SMSViewModel : ViewModelBase, IHelpProvider
    {
        private readonly SmsMessageGroup _smsMessage;
        private RelayCommand _viewCommand;

        /// <summary>
        /// If the group already has a cached window, hooking its Closed event here lets this
        /// instance run the teardown even when the window was opened elsewhere.
        /// </summary>
        public SMSViewModel(SmsMessageGroup smsMessage)
        {
            _smsMessage = smsMessage;
            _smsMessage.SmsCollectionChanged += _smsMessage_SmsCollectionChanged;
            _smsMessage.IsUnreadSmsExistChanged += _smsMessage_IsUnreadSmsExistChanged;
            StyleWindow window = _smsMessage.GroupWindowCache as StyleWindow;
            if (window != null)
            {
                window.Closed += _showMoreSms_Closed;
            }
        }

        void _smsMessage_IsUnreadSmsExistChanged()
        {
            OnPropertyChanged("IsUnreadSmsExist");
        }

        /// <summary>
        /// Detaches every handler the constructor attached so the group and its window stop calling
        /// into this instance after disposal.
        /// </summary>
        protected override void OnDispose()
        {
            if (_smsMessage != null)
            {
                _smsMessage.SmsCollectionChanged -= _smsMessage_SmsCollectionChanged;
                _smsMessage.IsUnreadSmsExistChanged -= _smsMessage_IsUnreadSmsExistChanged;
                System.Windows.Window window = _smsMessage.GroupWindowCache;
                if (window != null)
                {
                    window.Closed -= _showMoreSms_Closed;
                }
            }

            base.OnDispose();
        }

        public void ShowHelp()
        {
            System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath, System.Windows.Forms.HelpNavigator.Topic, PelsaTor.UI.ViewModel.Properties.Settings.Default.Help_Message_New);
        }

        /// <summary>
        /// Only the three values that change with new messages are re-notified, and only while a
        /// preview message exists, because the getters dereference it.
        /// </summary>
        void _smsMessage_SmsCollectionChanged()
        {
            if (_smsMessage != null && _smsMessage.PreviewSmsMessage!=null)
            {
                OnPropertyChanged("MessageText");
                OnPropertyChanged("Timestamp");
                OnPropertyChanged("SmsTotalCount");
            }
        }

        #region properties

        /// <summary>
        /// All preview-based getters assume PreviewSmsMessage is non-null; reading one while it is
        /// null throws a NullReferenceException.
        /// </summary>
        public string MessageKey
        {
            get { return _smsMessage.PreviewSmsMessage.Key; }
        }

        public int MessageID
        {
            get { return _smsMessage.PreviewSmsMessage.MessageId; }
        }

        public Presentation.SmsMessageStatus MessageStatus
        {
            get { return _smsMessage.PreviewSmsMessage.MessageStatus; }
        }

        public Presentation.SMSSendPriority Proirity
        {
            get { return _smsMessage.PreviewSmsMessage.Priority; }
        }

        public string GroupName
        {
            get { return _smsMessage.GroupNameBySim; }
        }

        public string SourceMDN
        {
            get { return _smsMessage.PreviewSmsMessage.SourceMDN; }
        }

        /// <summary>
        /// Flattens line breaks for a one-line preview, for example "Hi\nthere" becomes "Hi there";
        /// a "\r" before each "\n" is left in place.
        /// </summary>
        public string MessageText
        {
            get { return _smsMessage.PreviewSmsMessage.Text.Replace("\n", " "); }
        }

        public DateTime Timestamp
        {
            get { return _smsMessage.PreviewSmsMessage.LocalTimestamp; }
        }

        public Presentation.ValidityPeriod ValidityPeriod
        {
            get { return _smsMessage.PreviewSmsMessage.ValidityPeriod; }
        }

        public List<string> DestinationMDNs
        {
            get { return _smsMessage.PreviewSmsMessage.DestinationMDNs; }
        }

        /// <summary>
        /// Returned as text rather than a number, e.g. a count of 3 yields "3".
        /// </summary>
        public string SmsTotalCount
        {
            get 
            {
                return _smsMessage.SmsCount.ToString();
            }
        }

        #endregion


        public bool IsUnreadSmsExist
        {
            get { return _smsMessage.IsUnreadSmsExist; }
        }

        /// <summary>
        /// Created on first access and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                if (_viewCommand == null)
                    _viewCommand = new RelayCommand(param => ViewCommandImpl());
                return _viewCommand;
            }
        }

        /// <summary>
        /// Reuses the cached window when one exists: a minimized window is restored to Normal and
        /// then focused; otherwise a new window is built, given a dialog view model for this group
        /// and shown.
        /// </summary>
        void ViewCommandImpl()
        {
            StyleWindow window =_smsMessage.GroupWindowCache as StyleWindow;
            if (window == null)
            {
                window = new StyleWindow();
                window.IsAutoSetMaxHeight = true;
                window.AboutButtonVisibility = Visibility.Collapsed;
                window.Title = _smsMessage.GroupNameBySim;
                window.FontSize = 18;
                window.TittleTextHorizontalAlignment = System.Windows.Media.AlignmentX.Left;
                window.WindowHeaderHeight = 40;
                window.TittleTextMargin = new Thickness(10, 8, 0, 0);
                window.FontFamily = new FontFamily("LuzSans");
                window.WindowStyle = System.Windows.WindowStyle.None;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                window.ResizeMode = System.Windows.ResizeMode.CanResize;
                // The dialog view model serves as both DataContext and Content, so the window's
                // template presents it directly.
                SMSConvoDialogViewModel vm = new SMSConvoDialogViewModel(window, _smsMessage.GroupName);
                window.DataContext = vm;
                window.Content = vm;
                window.Closed += new EventHandler(_showMoreSms_Closed);
                window.IsHeightResizeOnly = true;
                window.Show();
            }
            else
            {
                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }
                window.Focus();
            }
            // Stored in both branches so the cache always points at the window that is open now.
            _smsMessage.GroupWindowCache = window;
        }

        /// <summary>
        /// Walks the visual tree depth first, clearing every binding on each element and child,
        /// visiting the children from last index to first.
        /// </summary>
        void Clear(DependencyObject temp)
        {
            if (temp != null)
            {
                BindingOperations.ClearAllBindings(temp);

                for (int i = VisualTreeHelper.GetChildrenCount(temp); i > 0; i--)
                {
                    Clear(VisualTreeHelper.GetChild(temp, i - 1));
                }
            }
        }

        /// <summary>
        /// Clears the cache first, so the next view command builds a fresh window.
        /// </summary>
        void _showMoreSms_Closed(object sender, EventArgs e)
        {
            StyleWindow window = (StyleWindow)sender;
            _smsMessage.GroupWindowCache = null;
            window.Closed -= _showMoreSms_Closed;
            // The view model is captured before DataContext is nulled, because afterwards it can
            // no longer be reached through the window.
            SMSConvoDialogViewModel vm = window.DataContext as SMSConvoDialogViewModel;
            window.DataContext = null;
            Clear(window);
            // Disposed only after the bindings are cleared, so no live binding still reads from
            // it.
            if (vm != null)
            {
                vm.Dispose();
            }
        }
    }
}
