/*
 * Backs a WPF dialog that shows one conversation's SMS messages as a list of sent and received
 * item view models, with a compose box and commands to send, load earlier messages and delete the
 * conversation. The constructor fills the list with the group's last 30 messages in ascending
 * order and subscribes to the group's add, delete, update and delete-all events. Each of those
 * handlers re-invokes itself on the window's dispatcher, changes the collection under _locker,
 * works out again which items show a timestamp and raises property changes. The list is capped at
 * _loadErlierCounter times LoadMessagesBy items, so loading earlier messages raises the counter
 * and rebuilds the list. When the group's message count drops to zero, the view model detaches its
 * handlers and closes its window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel;
using Action = System.Action;
using hp.BRANEREX.UI.Controls;


namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Most handlers trace exceptions and rethrow them on the dispatcher thread through
    /// TrowInMainThread; the send command only traces them and resets its busy flag.
    /// </summary>
    public class SMSConvoDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards _smsCollection; the list is changed under this lock and read under it by
        /// SMSTotalCount and CanExecuteDeleteConversationCommand.
        /// </summary>
        readonly object _locker = new object();
        private readonly ObservableCollection<ISMSMessage> _smsCollection = new ObservableCollection<ISMSMessage>();
        private readonly SMSTextInfo _smsTextInfo = new SMSTextInfo();
        private readonly string _groupName;
        /// <summary>
        /// Page size: the list holds at most _loadErlierCounter * 30 items, for example 60 after
        /// one click on Load Earlier.
        /// </summary>
        private const int LoadMessagesBy = 30;
        private readonly SmsMessageGroup _smsMessagesGroup;
        private readonly Window _window;
        private bool _isSending;
        /// <summary>
        /// Number of pages shown; set to 1 in the constructor and raised only by the load-earlier
        /// command.
        /// </summary>
        private int _loadErlierCounter;
        /// <summary>
        /// Zero when the provider supports multi-segment messages, otherwise the provider's
        /// per-message limit; the SmsTextCounter getter also overwrites it through its out
        /// argument.
        /// </summary>
        private int _maxMessageLength;
        /// <summary>
        /// Set by the SmsTextCounter getter when the counted text needs any number of messages
        /// other than one; passed to GetErrorDescriptionCode.
        /// </summary>
        private bool _isMultiSegmentSms;
        private bool _isEmail;
        /// <summary>
        /// Numeric value of the last counter string; int.TryParse leaves it at 0 when the string is
        /// not a number, and sending requires it to be above -1.
        /// </summary>
        private int _smsTextCounterSave;
        /// <summary>
        /// Last error code seen by ErrorDescription; the text and visibility are rebuilt only when
        /// the code differs from this one.
        /// </summary>
        private SmsListManagerErrorCode _smsListManagerErrorCodeLast;
        private string _errorDescription = string.Empty;
        private string _smsCounterToolTip;

        public SMSConvoDialogViewModel(Window window, string groupName)
        {
            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel constructor started");
            _loadErlierCounter = 1;
            _groupName = groupName;
            // Starts the compose text empty, so the length checks in CanExecuteSendSmsCommand and
            // ErrorDescription start from zero.
            _smsTextInfo.Update(string.Empty);
            _window = window;
            _smsMessagesGroup = SMSListManager.Instance.GetSentReceivedSmsMessages(_groupName, true);

            // All of these subscriptions are removed in OnDispose; the handlers check dispatcher
            // access first because they may be raised off the UI thread.
            _smsMessagesGroup.SmsAdded += _smsMessagesGroup_SmsAdded;
            _smsMessagesGroup.SmsDeleted += _smsMessagesGroup_SmsDeleted;
            _smsMessagesGroup.SmsUpdated += _smsMessagesGroup_SmsUpdated;
            _smsMessagesGroup.DeleteAllMessagesComplited += _smsMessagesGroup_DeleteAllMessagesComplited;
            // Starts at the default DateTime; the fistMsg flag makes the first item show its stamp
            // whatever its time.
            var lasTimeStamp = new DateTime();
            bool fistMsg = true;
            var timeDiffForTimeStamp = new TimeSpan(0, 10, 0);
            // With the counter at 1, this asks for 1 * 30 = 30 messages.
            var temp = _smsMessagesGroup.GetLastSmsMessages(SortOrder.Ascending, _loadErlierCounter * LoadMessagesBy);
            foreach (SmsMessage smsMessage in temp)
            {
                // Sent status yields a sent item; every other status, unread included, yields a
                // received item.
                var vm = smsMessage.MessageStatus == SmsMessageStatus.Sent
                             ? (ConvoContainerControlViewModelBase)new SentConvoContainerControlViewModel(smsMessage, _window)
                             : new ReceivedConvoContainerControlViewModel(smsMessage, _window);
                // A stamp is shown on the first item and on any item more than 10 minutes after
                // the one before it: messages at 9:00, 9:05 and 9:20 get stamps on 9:00 and 9:20
                // only.
                if (smsMessage.LocalTimestamp - lasTimeStamp > timeDiffForTimeStamp || fistMsg)
                {
                    vm.IsShowDateTimeStamp = true;
                    fistMsg = false;
                }
                lasTimeStamp = smsMessage.LocalTimestamp;
                _smsCollection.Add(vm);
            }

            // Marks the loaded messages read on a pool thread so the constructor does not wait; a
            // failure there is rethrown on the dispatcher.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel constructor ThreadPool start");
                    _smsMessagesGroup.SetGroupSmsMessagesReaded(temp);
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel constructor ThreadPool exit");
                }
                catch (Exception ex)
                {
                    TrowInMainThread(ex);
                }

            });
            
            // Uses the same rule as BroadbandBranding_ProviderChanged: 0 with multi-segment
            // support, otherwise the provider's maximum length.
            _maxMessageLength = SMSListManager.Instance.IsProviderSupportMultiSegment ? 0 : SMSListManager.Instance.MaxMessageLengthByProvider;
            // A static event, so it is detached in OnDispose; otherwise the static event would
            // keep this instance referenced.
            BroadbandBranding.ProviderChanged += BroadbandBranding_ProviderChanged;
            _isEmail = SMSListManager.Instance.IsEmail(_groupName);

            // Hidden until ErrorDescription sees a code other than NoError.
            ErrorDescVisibility = Visibility.Collapsed;
            _smsMessagesGroup.IsUnreadSmsExistChanged += _smsMessagesGroup_IsUnreadSmsExistChanged;
            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel constructor exit");
            // NeedScrollEnd is toggled rather than set elsewhere, so each request to scroll to the
            // end is a real value change.
            NeedScrollEnd = true;
        }

        /// <summary>
        /// Traces the exception, then throws it from a delegate run synchronously on the window's
        /// dispatcher, so it is raised on the UI thread whatever thread called this.
        /// </summary>
        private void TrowInMainThread(Exception ex)
        {
            SMTraceUtility.Trace(TraceFilter.UIInfo, ex);
            this._window.Dispatcher.Invoke(() => { throw ex; });
        }

        /// <summary>
        /// Runs after the group deletes all its messages: clears the list, then notifies with
        /// scrolling, which closes the window when the group's count is zero.
        /// </summary>
        void _smsMessagesGroup_DeleteAllMessagesComplited()
        {
            if (!_window.Dispatcher.CheckAccess())
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel _smsMessagesGroup_DeleteAllMessagesComplited invoking");
                // Re-enters this method on the UI thread and returns, so the body below runs only
                // on the dispatcher; Invoke is synchronous, so the raising thread waits for it.
                _window.Dispatcher.Invoke(new Action(_smsMessagesGroup_DeleteAllMessagesComplited));
                return;
            }
            try
            {
                lock (_locker)
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start _smsMessagesGroup_DeleteAllMessagesComplited");
                    _smsCollection.Clear();
                    _smsMessagesCol_SmsCollectionChanged();
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit _smsMessagesGroup_DeleteAllMessagesComplited");
                }
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }

        }

        void _smsMessagesGroup_SmsUpdated(SmsMessage oldMessage, SmsMessage newMessage)
        {
            if (!_window.Dispatcher.CheckAccess())
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel _smsMessagesGroup_SmsUpdated invoking");
                _window.Dispatcher.Invoke(new Action<SmsMessage, SmsMessage>(_smsMessagesGroup_SmsUpdated), oldMessage, newMessage);
                return;
            }
            lock (_locker)
            {
                // The last shown item whose Key matches the old message is replaced by a view
                // model of the new message, which is built by its status, inserted in sorted
                // order and later re-stamped.
                ConvoContainerControlViewModelBase IsSMSMessage = null;

                foreach (var message in _smsCollection)
                {
                    if (message.Key == oldMessage.Key)
                    {
                        IsSMSMessage = (ConvoContainerControlViewModelBase)message;
                    }
                }
                // When the old message is not in the list, for example because it lies outside the
                // loaded pages, the list is left as it is, but stamps and notifications still run.
                if (IsSMSMessage != null)
                {
                    _smsCollection.Remove(IsSMSMessage);
                    ConvoContainerControlViewModelBase ContainerForAdding = newMessage.MessageStatus == SmsMessageStatus.Sent
                             ? (ConvoContainerControlViewModelBase)new SentConvoContainerControlViewModel(newMessage, _window)
                             : new ReceivedConvoContainerControlViewModel(newMessage, _window);
                    _smsMessagesGroup.AddWithSort(_smsCollection, ContainerForAdding, SortOrder.Ascending);
                }
            }
            // The replacement may land at a different position, so all stamps are recomputed;
            // false means no scroll toggle.
            UpdateTimeStamp();
            OnSmsCollectionChanged(false);
        }

        void _smsMessagesGroup_SmsDeleted(SmsMessage smsMessage)
        {
            if (!_window.Dispatcher.CheckAccess())
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel _smsMessagesGroup_SmsDeleted invoking");
                _window.Dispatcher.Invoke(new Action<SmsMessage>(_smsMessagesGroup_SmsDeleted), smsMessage);
                return;
            }
            lock (_locker)
            {
                try
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start _smsMessagesGroup_SmsDeleted");
                    ConvoContainerControlViewModelBase viewModel2Remove = null;
                    foreach (var message in _smsCollection)
                    {
                        if (message.Key == smsMessage.Key)
                        {
                            viewModel2Remove = (ConvoContainerControlViewModelBase)message;
                        }
                    }

                    // Only a message that is shown causes a refill; deleting one outside the
                    // loaded pages only refreshes stamps and notifications.
                    if (viewModel2Remove != null && this._smsCollection.Contains(viewModel2Remove))
                    {
                        this._smsCollection.Remove(viewModel2Remove);

                        // Refills the page up to the limit: for example, with a limit of 30, 45 in
                        // the group and one of 30 shown deleted, the first group message whose key
                        // is not shown is added, which brings the count back to 30 and ends the
                        // pass.
                        try
                        {
                            //load cach messages
                            while ((_loadErlierCounter * LoadMessagesBy > _smsCollection.Count) &&
                             (_smsMessagesGroup.SmsCount > _smsCollection.Count))
                            {
                                // Walks the group's messages in their own enumeration order and
                                // adds any key not already shown, stopping as soon as the page
                                // limit is reached.
                                foreach (ISMSMessage smsMsg in _smsMessagesGroup)
                                {
                                    bool isExist = false;
                                    foreach (ISMSMessage msg in _smsCollection)
                                    {
                                        if (msg.Key == smsMsg.Key)
                                        {
                                            isExist = true;
                                            break;
                                        }
                                    }
                                    if (!isExist)
                                    {

                                        ISMSMessage viewModel = smsMsg.MessageStatus == SmsMessageStatus.Sent
                                                                    ? (ISMSMessage)
                                                                      new SentConvoContainerControlViewModel(
                                                                          (SmsMessage)smsMsg,
                                                                          _window)
                                                                    : new ReceivedConvoContainerControlViewModel(
                                                                          (SmsMessage)smsMsg,
                                                                          _window);
                                        _smsMessagesGroup.AddWithSort(_smsCollection, viewModel, SortOrder.Ascending);
                                    }
                                    if (_smsCollection.Count >= _loadErlierCounter * LoadMessagesBy)
                                    {
                                        break;
                                    }
                                }
                                // Trims from index 0, the oldest end of the ascending list, until
                                // the count is back within the page limit.
                                while (_loadErlierCounter * LoadMessagesBy < _smsCollection.Count)
                                {
                                    _smsCollection.RemoveAt(0);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // On any failure during the refill, the list is rebuilt from scratch
                            // by LoadEarlier for the current page count; Monitor locks are
                            // re-entrant, so its nested lock on this thread does not block.
                            SMTraceUtility.Trace(TraceFilter.UIInfo, ex);
                            LoadEarlier();
                        }
                    }
                    
                    // No scroll toggle here; if the group is now empty, OnSmsCollectionChanged
                    // disposes and closes the window.
                    UpdateTimeStamp();
                    OnSmsCollectionChanged(false);
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit  _smsMessagesGroup_SmsDeleted");
                }
                catch (Exception ex)
                {
                    TrowInMainThread(ex);
                }
            }
        }

        void _smsMessagesGroup_SmsAdded(SmsMessage smsMessage)
        {
            if (!_window.Dispatcher.CheckAccess())
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel _smsMessagesGroup_SmsAdded invoking");
                _window.Dispatcher.Invoke(new Action<SmsMessage>(this._smsMessagesGroup_SmsAdded), smsMessage);
                return;
            }
            try
            {
                lock (_locker)
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start _smsMessagesGroup_SmsAdded");
                    WaitCallback smsMessageCallback = null;
                    // A message that arrives unread is passed to SetSmsMessageReaded on a
                    // pool thread, since the open dialog shows it, so the group's own read
                    // tracking is updated without blocking the dispatcher.
                    if (smsMessage.MessageStatus == SmsMessageStatus.Unread)
                    {
                        if (smsMessageCallback == null)
                        {
                            smsMessageCallback = _ =>
                            {
                                try
                                {
                                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start _smsMessagesGroup_SmsAdded ThreadPool SetSmsMessageReaded");
                                    _smsMessagesGroup.SetSmsMessageReaded(smsMessage);
                                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit _smsMessagesGroup_SmsAdded ThreadPool SetSmsMessageReaded");
                                }
                                catch (Exception ex)
                                {
                                    TrowInMainThread(ex);
                                }

                            };
                        }
                        ThreadPool.QueueUserWorkItem(smsMessageCallback);
                    }
                    // Built by the same status rule as the constructor and added through the
                    // group's AddWithSort in ascending order.
                    ISMSMessage viewModel = smsMessage.MessageStatus == SmsMessageStatus.Sent
                                                ? (ISMSMessage)new SentConvoContainerControlViewModel(smsMessage, _window)
                                                : new ReceivedConvoContainerControlViewModel(smsMessage, _window);
                    _smsMessagesGroup.AddWithSort(_smsCollection, viewModel, SortOrder.Ascending);

                    // With 30 shown and a limit of 30, a new message makes 31 and the item at
                    // index 0, the oldest, is removed.
                    while (_loadErlierCounter * LoadMessagesBy < _smsCollection.Count)
                    {
                        _smsCollection.RemoveAt(0);
                    }
                    UpdateTimeStamp();
                    // Passes true, so a new message toggles NeedScrollEnd and the list is asked to
                    // scroll to the end.
                    _smsMessagesCol_SmsCollectionChanged();
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit _smsMessagesGroup_SmsAdded");
                }
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Forwards the group's unread flag change to bindings of IsUnreadSmsExist, which reads the
        /// group directly.
        /// </summary>
        void _smsMessagesGroup_IsUnreadSmsExistChanged()
        {
            OnPropertyChanged("IsUnreadSmsExist");
        }

        public bool IsUnreadSmsExist
        {
            get { return _smsMessagesGroup.IsUnreadSmsExist; }
        }

        /// <summary>
        /// Recomputes the length limit when the provider changes and raises MaxMessageLength; the
        /// next count of the text may overwrite it again.
        /// </summary>
        void BroadbandBranding_ProviderChanged(object sender, EventArgs e)
        {
            try
            {
                _maxMessageLength = SMSListManager.Instance.IsProviderSupportMultiSegment ? 0 : SMSListManager.Instance.MaxMessageLengthByProvider;
                OnPropertyChanged("MaxMessageLength");
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Detaches the five group event handlers and the static provider handler before the base
        /// disposal; OnSmsCollectionChanged also calls it when the group becomes empty.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                if (_smsMessagesGroup != null)
                {
                    _smsMessagesGroup.IsUnreadSmsExistChanged -= _smsMessagesGroup_IsUnreadSmsExistChanged;
                    _smsMessagesGroup.SmsAdded -= _smsMessagesGroup_SmsAdded;
                    _smsMessagesGroup.SmsDeleted -= _smsMessagesGroup_SmsDeleted;
                    _smsMessagesGroup.SmsUpdated -= _smsMessagesGroup_SmsUpdated;
                    _smsMessagesGroup.DeleteAllMessagesComplited -= _smsMessagesGroup_DeleteAllMessagesComplited;

                }
                BroadbandBranding.ProviderChanged -= BroadbandBranding_ProviderChanged;
                base.OnDispose();
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Notifies a change to the collection with scrolling; used after a new message is added
        /// and after the conversation is cleared.
        /// </summary>
        void _smsMessagesCol_SmsCollectionChanged()
        {
            try
            {
                OnSmsCollectionChanged(true);
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Raises SMSCollection and ShowLoadEarlierMessageButton, then either closes the window or,
        /// when asked, toggles NeedScrollEnd.
        /// </summary>
        void OnSmsCollectionChanged(bool withScrolling)
        {
            try
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start OnSmsCollectionChanged");
                OnPropertyChanged("SMSCollection");
                OnPropertyChanged("ShowLoadEarlierMessageButton");
                // Tests the group's count, not the list's, so an empty page of a non-empty group
                // keeps the window open.
                if (_smsMessagesGroup.SmsCount == 0)
                {
                    OnDispose();
                    // Close must run on the window's thread, so it is invoked there when called
                    // from another thread.
                    if (_window.Dispatcher.CheckAccess())
                    {
                        _window.Close();
                    }
                    else
                    {
                        _window.Dispatcher.Invoke(new MethodInvoker(_window.Close));
                    }
                }
                else if (withScrolling)
                {
                    NeedScrollEnd = !NeedScrollEnd;
                    OnPropertyChanged("NeedScrollEnd");
                }
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit OnSmsCollectionChanged");
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Only changes of this flag matter, not whether it is true or false; every set toggles it
        /// and raises a change.
        /// </summary>
        public bool NeedScrollEnd
        {
            get;
            private set;
        }

        /// <summary>
        /// A text edit starts a chain: this setter raises SmsTextCounter, and that getter counts
        /// the text again and raises ErrorDescription, SMSCounterToolTip and MaxMessageLength.
        /// </summary>
        public string SMSText
        {
            get { return _smsTextInfo.Text; }
            set
            {
                _smsTextInfo.Update(value);
                OnPropertyChanged("SmsTextCounter");
            }
        }

        public int SMSTotalCount
        {
            get
            {
                int count;
                lock (_locker)
                {
                    count = _smsCollection.Count;
                }
                return count;
            }
        }

        public int MaxMessageLength
        {
            get
            {
                return _maxMessageLength;
            }
        }

        public Visibility ErrorDescVisibility { get; private set; }

        /// <summary>
        /// Gets a code from the manager using the email flag, the multi-segment flag set by
        /// SmsTextCounter, the Unicode flag and the text length; a repeated code reuses the cached
        /// text.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                SmsListManagerErrorCode errorCode = SMSListManager.Instance.GetErrorDescriptionCode(_isEmail, _isMultiSegmentSms, _smsTextInfo.IsUnicode, _smsTextInfo.Text.Length);

                if (_smsListManagerErrorCodeLast != errorCode)
                {
                    _smsListManagerErrorCodeLast = errorCode;
                    Visibility preVisibility = ErrorDescVisibility;
                    // Any code other than NoError makes the description visible, and
                    // ErrorDescVisibility is raised only when the visibility actually flips.
                    ErrorDescVisibility = errorCode == SmsListManagerErrorCode.NoError? Visibility.Collapsed : Visibility.Visible;
                    if (ErrorDescVisibility != preVisibility)
                    {
                        OnPropertyChanged("ErrorDescVisibility");
                    }
                    _errorDescription = SmsErrorTextMapper.GetErrorTextByCode(errorCode);
                }

                return _errorDescription;
            }
        }

        /// <summary>
        /// Text built by the SmsTextCounter getter; null until that getter has run once.
        /// </summary>
        public string SMSCounterToolTip
        {
            get
            {
                return _smsCounterToolTip;
            }
        }

        public SMSTextInfo SmsTextInfo
        {
            get { return _smsTextInfo; }
        }

        /// <summary>
        /// The manager returns the counter string and, through out arguments, the message count,
        /// the length limit (written straight into _maxMessageLength) and the characters free in
        /// the last message.
        /// </summary>
        public string SmsTextCounter
        {
            get
            {
                string counterResult = string.Empty;

                try
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start SmsTextCounter");
                    int smsMessagesCount;
                    int charsFreeInLastMessage;
                    counterResult = SMSListManager.Instance.SmsTextCounter(_smsTextInfo, _groupName, _isEmail,
                                                                           out smsMessagesCount, out _maxMessageLength,
                                                                           out charsFreeInLastMessage);
                    // The tooltip has two lines, characters left and messages used, each with a
                    // singular form for exactly 1: 5 free in 2 messages gives the plural forms of
                    // both lines.
                    if (charsFreeInLastMessage == 1)
                    {
                        _smsCounterToolTip = SR_VM.GetString("SMS_CounterTooltip_1Char");
                    }
                    else
                    {
                        _smsCounterToolTip = string.Format(SR_VM.GetString("SMS_CounterTooltip_Characters", charsFreeInLastMessage));
                    }

                    if (smsMessagesCount == 1)
                    {
                        _smsCounterToolTip += "\n" + SR_VM.GetString("SMS_CounterTooltip_1Message");
                    }
                    else
                    {
                        _smsCounterToolTip += "\n" + string.Format(SR_VM.GetString("SMS_CounterTooltip_Messages", smsMessagesCount));
                    }

                    // Any count other than 1, including 0, counts as multi-segment for
                    // ErrorDescription.
                    _isMultiSegmentSms = smsMessagesCount != 1;
                    // Must run before ErrorDescription and the send check read the saved counter;
                    // a non-numeric string leaves 0 here.
                    int.TryParse(counterResult, out this._smsTextCounterSave);
                    OnPropertyChanged("ErrorDescription");
                    OnPropertyChanged("SMSCounterToolTip");
                    OnPropertyChanged("MaxMessageLength");
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit SmsTextCounter");
                }
                catch (Exception ex)
                {
                    TrowInMainThread(ex);
                }
                return counterResult;
            }
        }

        /// <summary>
        /// Reuses the load-earlier can-execute rule: with 45 in the group, a counter of 1 gives 45
        /// &gt; 30, so the button shows; after a click, 45 &gt; 60 hides it.
        /// </summary>
        public bool ShowLoadEarlierMessageButton
        {
            get { return CanExecuteLoadEarlierMessagesCommand(null); }
        }


        #region Command
        #region SmsLoadEarlierMessages Command
        private RelayCommand _loadEarlierMessagesCommand;
        public ICommand LoadEarlierMessagesCommand
        {
            get
            {
                if (_loadEarlierMessagesCommand == null)
                {
                    // Raises the page count and rebuilds the list through LoadEarlier; only
                    // SMSCollection is raised afterwards, with no scroll toggle.
                    _loadEarlierMessagesCommand = new RelayCommand(param =>
                      {
                          try
                          {
                              SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start LoadEarlierMessagesCommand");
                              _loadErlierCounter++;
                              LoadEarlier();
                              OnPropertyChanged("SMSCollection");
                              SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit LoadEarlierMessagesCommand");
                          }
                          catch (Exception ex)
                          {
                              TrowInMainThread(ex);
                          }
                      }, CanExecuteLoadEarlierMessagesCommand);

                }
                return _loadEarlierMessagesCommand;
            }
        }

        #endregion

        #region SendSms Command
        private RelayCommand _sendSmsCommand;
        public ICommand SendSmsCommand
        {
            get
            {
                if (_sendSmsCommand == null)
                {
                    // Toggles NeedScrollEnd the first time this getter builds the command, that is
                    // when a binding first reads it.
                    NeedScrollEnd = !NeedScrollEnd;
                    OnPropertyChanged("NeedScrollEnd");

                    _sendSmsCommand = new RelayCommand(param =>
                    {
                        // Disables sending through CanExecuteSendSmsCommand until SendSms_finished
                        // runs; InvalidateRequerySuggested makes WPF query the command states
                        // again.
                        _isSending = true;
                        CommandManager.InvalidateRequerySuggested();
                        try
                        {
                            SMSListManager.Instance.SendSms(_smsMessagesGroup.MobileNumber, _smsTextInfo, _window, SendSms_finished);
                        }
                        catch (Exception ex)
                        {
                            // A failure thrown straight out of SendSms is only traced; the busy
                            // flag is reset so the user can try again.
                            SMTraceUtility.Trace(SMTraceUtility.Level.ErrorLevel, ex);
                            _isSending = false;
                            CommandManager.InvalidateRequerySuggested();
                        }
                        return;
                    },
                      CanExecuteSendSmsCommand);
                }
                return this._sendSmsCommand;

            }
        }

        /// <summary>
        /// Completion callback passed to SendSms; it may run on another thread, so the requery is
        /// sent to the dispatcher with Invoke.
        /// </summary>
        void SendSms_finished(object sender, GenericEventArgs<BroadbandSendSMSResponse> e)
        {
            _isSending = false;
            _window.Dispatcher.Invoke(new MethodInvoker(CommandManager.InvalidateRequerySuggested));
            // The text is cleared only when a response message exists with network error code 0;
            // on any other result the typed text stays.
            if (e != null && e.Message != null && e.Message.NetworkErrorCode == 0)
            {
                SMSText = string.Empty;
                // The SMSText setter raises only SmsTextCounter, so SMSText itself is raised here
                // for the text box to clear.
                OnPropertyChanged("SMSText");
            }
        }
        #endregion

        #region DeleteConversation Command
        private RelayCommand _deleteConversationCommand;
        public ICommand DeleteConversationCommand
        {
            get
            {
                if (_deleteConversationCommand == null)
                {
                    NeedScrollEnd = !NeedScrollEnd;
                    OnPropertyChanged("NeedScrollEnd");

                    // Opens a modal dialog owned by this window and centred on it, holding a
                    // DeleteConversationViewModel for this group; ShowDialog blocks until that
                    // dialog closes.
                    _deleteConversationCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            var dialog = new StyleWindow();
                            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel;Creating DeleteConversationViewModel; _groupName=" + _groupName);
                            dialog.Content = new DeleteConversationViewModel(_groupName, dialog);
                            dialog.SizeToContent = SizeToContent.WidthAndHeight;
                            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            dialog.Owner = _window;
                            dialog.ResizeMode = ResizeMode.NoResize;
                            dialog.WindowHeaderHeight = 10;
                            dialog.ShowInTaskbar = false;
                            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel;ShowDialog");
                            dialog.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            TrowInMainThread(ex);
                        }

                    },
                    CanExecuteDeleteConversationCommand);
                }
                return this._deleteConversationCommand;
            }
        }

        /// <summary>
        /// Deleting is enabled only while the list holds at least one item; the count is read under
        /// the lock.
        /// </summary>
        private bool CanExecuteDeleteConversationCommand(object sender)
        {
            bool result = false;
            lock(_locker)
            {
                result = this._smsCollection.Count > 0;
            }
            return result;
            
        }

        #endregion
        #endregion

        /// <summary>
        /// Checks in order: for example, with no multi-segment support and a limit of 160, 161
        /// characters refuse at once; email with Unicode text also refuses.
        /// </summary>
        private bool CanExecuteSendSmsCommand(object sender)
        {
            if (!SMSListManager.Instance.IsProviderSupportMultiSegment && _maxMessageLength < _smsTextInfo.Text.Length)
                return false;

            if (_isEmail && _smsTextInfo.IsUnicode)
                return false;

            // Otherwise sending needs no send in progress, the manager's permission, non-empty
            // text and a saved counter above -1.
            return (!_isSending &&
                 SMSListManager.Instance.IsCanSendSms &&
                _smsTextInfo.Text.Length > 0 &&
                _smsTextCounterSave > -1);
        }

        /// <summary>
        /// True while the group holds more messages than the current page limit of
        /// _loadErlierCounter * 30.
        /// </summary>
        private bool CanExecuteLoadEarlierMessagesCommand(object sender)
        {
            return _smsMessagesGroup.SmsCount > _loadErlierCounter * LoadMessagesBy;
        }

        /// <summary>
        /// Returns the live collection; bindings see each add, remove and clear as they happen.
        /// </summary>
        public ObservableCollection<ISMSMessage> SMSCollection
        {
            get
            {
                return _smsCollection;
            }
        }

        /// <summary>
        /// Fetches the last _loadErlierCounter * 30 messages, marks them read on a pool thread,
        /// then clears and rebuilds the list with the same 10-minute stamp rule as the constructor.
        /// </summary>
        private void LoadEarlier()
        {
            try
            {
                if (_smsMessagesGroup != null)
                {
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start LoadEarlier");
                    var lasTimeStamp = new DateTime();
                    bool isFirstMessage = true;
                    var timeDiffForTimeStamp = new TimeSpan(0, 10, 0);
                    var temp = _smsMessagesGroup.GetLastSmsMessages(SortOrder.Ascending,
                                                                    _loadErlierCounter * LoadMessagesBy);
                    // Queued before the rebuild, so marking the messages read can run while the
                    // list is being filled.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start LoadEarlier ThreadPool");
                            _smsMessagesGroup.SetGroupSmsMessagesReaded(temp);
                            SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit LoadEarlier ThreadPool");
                        }
                        catch (Exception ex)
                        {
                            TrowInMainThread(ex);
                        }

                    });
                    lock (_locker)
                    {
                        _smsCollection.Clear();
                        foreach (SmsMessage smsMessage in temp)
                        {
                            var vm = smsMessage.MessageStatus == SmsMessageStatus.Sent
                                         ? (ConvoContainerControlViewModelBase)new SentConvoContainerControlViewModel(smsMessage, _window)
                                         : new ReceivedConvoContainerControlViewModel(smsMessage, _window);
                            if (smsMessage.LocalTimestamp - lasTimeStamp > timeDiffForTimeStamp || isFirstMessage)
                            {
                                vm.IsShowDateTimeStamp = true;
                                isFirstMessage = false;
                            }
                            lasTimeStamp = smsMessage.LocalTimestamp;
                            _smsCollection.Add(vm);
                        }
                    }
                    SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit LoadEarlier");
                }
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }

        /// <summary>
        /// Recomputes stamps over the whole list in its current order, and unlike the loaders it
        /// also clears stamps that no longer apply.
        /// </summary>
        private void UpdateTimeStamp()
        {
            try
            {
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel start UpdateTimeStamp");
                var lasTimeStamp = new DateTime();
                bool fistMsg = true;
                var timeDiffForTimeStamp = new TimeSpan(0, 10, 0);
                foreach (ConvoContainerControlViewModelBase convoContainerControlViewModelBase in _smsCollection)
                {
                    // The gap must be more than 10 minutes: items at 10:00, 10:04 and 10:16 give
                    // shown, hidden, shown (12 minutes after 10:04), and a gap of exactly 10
                    // minutes stays hidden.
                    if (convoContainerControlViewModelBase.SMSTimestamp - lasTimeStamp > timeDiffForTimeStamp ||
                        fistMsg)
                    {
                        convoContainerControlViewModelBase.IsShowDateTimeStamp = true;
                        fistMsg = false;
                    }
                    else
                    {
                        convoContainerControlViewModelBase.IsShowDateTimeStamp = false;
                    }
                    lasTimeStamp = convoContainerControlViewModelBase.SMSTimestamp;
                }
                SMTraceUtility.Info(TraceFilter.UIInfo, "SMSConvoDialogViewModel exit UpdateTimeStamp");
            }
            catch (Exception ex)
            {
                TrowInMainThread(ex);
            }
        }
    }
}
