/*
 * Shows grouped sent and received SMS conversations five per page, plays a notification sound when
 * the groups change, and tracks the unread count. The constructor takes the group list and
 * subscribes to SMSListManager events. The group-change handler reloads the list and raises
 * notifications. Each read of GroupedSmsMessagesByPages rebuilds the visible page. That read
 * disposes the previous SMSViewModel items and lowers the current page when it points past the
 * data.
 */
using PelsaTor.UI.Models;
using PelsaTor.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Media;
using System;
using System.Windows.Input;
using hp.BRANEREX.UI.Controls;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    public class SMSPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of conversation groups shown on one page.
        /// </summary>
        private const int _smsGroupPerPageCount = 5;
        private const int _minPageIndex = 1;
        private const int _showArrowsFromPageCount = 5;

        private int _curSmsPage;
        private ObservableCollection<SmsMessageGroup> _groupedSmsList;
        private readonly ObservableCollection<object> _groupedSmsMessagesByPages = new ObservableCollection<object>();
        /// <summary>
        /// Null when the sound resource is missing or loading it throws. Callers check for null
        /// before playing.
        /// </summary>
        private readonly SoundPlayer _player;

        private int _unreadSmsCount;

        private RelayCommand _newMessageCommand;


        public SMSPanelViewModel()
        {
            Uri uri = new Uri("pack://application:,,,/PelsaTor.Resources.WPF;Component/Resources/Media/notify.wav");
            try
            {
                var streamInfo = System.Windows.Application.GetResourceStream(uri);
                if (streamInfo != null)
                {
                    _player = new SoundPlayer(System.Windows.Application.GetResourceStream(uri).Stream);
                }
                else
                {
                    _player = null;
                }
            }
            catch (Exception) { _player = null; }

            _curSmsPage = 1;
            
            // Must be set before CheckAndSetBtnVisibility, which reads its count.
            _groupedSmsList = SMSListManager.Instance.GetGroupedSentReceivedSmsMessages();
            CheckAndSetBtnVisibility();

            SMSListManager.Instance.GroupCollectionChanged += Instance_GroupCollectionChanged;
            SMSListManager.Instance.UnreadSmsCountChanged += SmsWrapperUnreadSmsCountChanged;
            
            // Read after subscribing, so a change between the subscription and this read is still
            // reported later.
            _unreadSmsCount = SMSListManager.Instance.UnreadSmsCount;
        }

        void SmsWrapperUnreadSmsCountChanged()
        {
            _unreadSmsCount = SMSListManager.Instance.UnreadSmsCount;
            OnPropertyChanged("UnreadSmsCount");
            OnPropertyChanged("UnreadSmsCounterVisibility");
        }

        /// <summary>
        /// Reloads the groups and plays the sound. The notifications make bindings read
        /// MaxPageIndex and the page getter again, which rebuilds the page. Exceptions are traced
        /// and swallowed.
        /// </summary>
        void Instance_GroupCollectionChanged()
        {
            try
            {
                _groupedSmsList = SMSListManager.Instance.GetGroupedSentReceivedSmsMessages();
                if (_player != null)
                {
                    _player.Play();
                }


                OnPropertyChanged("MaxPageIndex");
                OnPropertyChanged("GroupedSmsMessagesByPages");
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(3, ex);
            }
        }

        public int UnreadSmsCount {get {return _unreadSmsCount;}}

        public Visibility UnreadSmsCounterVisibility 
        {
            get
            {
                return _unreadSmsCount == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public ICommand NewMessageCommand
        {
            get 
            {
                if (_newMessageCommand == null)
                {
                    _newMessageCommand = new RelayCommand(param => NewMessageCommandImpl(), CanExecuteNewMessageCommand);
                }
                return _newMessageCommand;            
            }
        }

        /// <summary>
        /// The New message command is enabled only while SMSListManager reports that sending is
        /// possible.
        /// </summary>
        private bool CanExecuteNewMessageCommand(object sender)
        {
            return SMSListManager.Instance.IsCanSendSms;
        }

        /// <summary>
        /// Opens a modal conversation dialog owned by the main window. ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        private void NewMessageCommandImpl()
        {
            var newContactDialog = new StyleWindow();
            var newContactViewModel = new NewConversationDialogViewModel(newContactDialog);
            newContactDialog.AboutButtonVisibility = System.Windows.Visibility.Collapsed;
            newContactDialog.DataContext = newContactViewModel;
            newContactDialog.Content = newContactViewModel;

            newContactDialog.TittleTextHorizontalAlignment = System.Windows.Media.AlignmentX.Left;
            newContactDialog.TittleTextMargin = new Thickness(10, 2, 0, 0);
            newContactDialog.WindowHeaderHeight = 20;
            newContactDialog.WindowStyle = System.Windows.WindowStyle.None;
            newContactDialog.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            newContactDialog.ResizeMode = System.Windows.ResizeMode.NoResize;
            newContactDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            newContactDialog.Owner = System.Windows.Application.Current.MainWindow ;
            newContactDialog.ShowDialog();
        }



        public ObservableCollection<object> GroupedSmsMessagesByPages
        {
            get
            {
                // The collection holds either SMSViewModel items or one TextBlock placeholder, so
                // the first item's type decides whether to dispose.
                if (_groupedSmsMessagesByPages.Count > 0 && _groupedSmsMessagesByPages[0] is SMSViewModel)
                {
                    foreach (SMSViewModel smsItem in _groupedSmsMessagesByPages)
                        smsItem.Dispose();
                }

                _groupedSmsMessagesByPages.Clear();

                if (_curSmsPage > 1)
                {
                    // Steps back while the current page would start past the data. For example,
                    // with 7 groups on page 3: 3*5-7=8 is at least 5, so it moves to page 2; there
                    // 10-7=3, so it stops.
                    while (_curSmsPage > _minPageIndex && _curSmsPage * _smsGroupPerPageCount - _groupedSmsList.Count >= _smsGroupPerPageCount)
                    {
                        _curSmsPage--;
                        OnPropertyChanged("CurrentPageIndex"); 
                        OnPropertyChanged("MaxPageIndex");
                    }
                }

                if (_groupedSmsList.Count > 0)
                {
                    // The page starts at index (page-1)*5 and takes up to five groups, stopping at
                    // the end of the list.
                    for (int groupNodeIndex = (_curSmsPage - 1) * _smsGroupPerPageCount
                        , userInnerNodeIndex = 0
                        ; userInnerNodeIndex < _smsGroupPerPageCount && userInnerNodeIndex + groupNodeIndex < _groupedSmsList.Count
                        ; userInnerNodeIndex++
                        )
                    {
                        var smsMessageGroup = _groupedSmsList[userInnerNodeIndex + groupNodeIndex];

                        var sms = new SMSViewModel(smsMessageGroup);

                        _groupedSmsMessagesByPages.Add(sms);
                    }
                }
                else
                {
                    // Shown instead of conversations when there are no groups.
                    var text = new TextBlock();
                    text.Text = SR.GetString("SMS_NoMessages");
                    text.Foreground = Brushes.White;
                    text.HorizontalAlignment = HorizontalAlignment.Center;
                    text.FontSize = 12;
                    text.Margin = new Thickness(10, 5, 0, 0);
                    _groupedSmsMessagesByPages.Add(text);
                }

                CheckAndSetBtnVisibility(); 
                return _groupedSmsMessagesByPages;
            }
        }

        private void CheckAndSetBtnVisibility()
        {
            // Paging buttons appear only when there are more than five groups, which is more than
            // one page.
            NextPreviousBtnVisibility = _groupedSmsList.Count > _smsGroupPerPageCount ? Visibility.Visible : Visibility.Collapsed;
        }
        private Visibility _nextPreviousBtnVisibility ;
        public Visibility NextPreviousBtnVisibility 
        {
            get
            {
                return _nextPreviousBtnVisibility;
            }
            private set
            {
                _nextPreviousBtnVisibility = value;
                OnPropertyChanged("NextPreviousBtnVisibility");
            }
        }

        public int MaxPageIndex
        {
            get
            {
                // The division is integer division, and the loop then rounds up. For example, 11
                // groups gives 2, then 3, because 10 < 11. With zero groups the result is at least
                // 1.
                var maxPage = (int)Math.Floor((double)(_groupedSmsList.Count / _smsGroupPerPageCount));

                while (maxPage * _smsGroupPerPageCount < _groupedSmsList.Count)
                    maxPage++;

                if (maxPage >= _minPageIndex)
                    return maxPage;
                else
                    return _minPageIndex;
            }
        }

        public int MinPageIndex { get { return _minPageIndex; } }
        public int ShowArrowsFromPageCount { get { return _showArrowsFromPageCount; } }

        public int CurrentPageIndex
        {
            get
            {
                return _curSmsPage;
            }
            // The value is stored as given. The page getter later lowers it only if it points past
            // the last page.
            set
            {
                _curSmsPage = value;
                OnPropertyChanged("GroupedSmsMessagesByPages");
            }
        }
    }
}
