/*
 * Keeps an in-memory cache of SMS messages for one WWAN device in step with an SMS data store, and
 * raises events when messages appear, change status or disappear. Start wires the device events
 * and asks for the store path. The callback opens the store, loads every message and raises
 * Initialized once. Sends, deletes, read-marking, device new-SMS notices and radio power-on all
 * end by rereading the full list from the store. That list goes through UpdateMessageList, which
 * diffs it against the cache. New-SMS reloads are throttled to one per five seconds and can be
 * suppressed by a static flag while a local change is under way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PelsaTor.Business;
using PelsaTor.Common;
using PelsaTor.DataAccessLayer;
using PelsaTor.Presentation;
using System.Threading;
using PelsaTor.BusinessObjects;
using SMSSendPriority = PelsaTor.Presentation.SMSSendPriority;
using SmsMessageStatus = PelsaTor.Presentation.SmsMessageStatus;
using ValidityPeriod = PelsaTor.Presentation.ValidityPeriod;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// All cache reads and writes go through _locker. The store controller stays null until the
    /// first path callback, so methods that call it directly need initialization to have finished;
    /// only GetMessageList catches the resulting exception.
    /// </summary>
    public class SmsController : ISmsController
    {
        private const int SMS_TRACE_LEVEL = 3;

        /// <summary>
        /// Only keeps the device and creates the empty cache; no events are wired and no store is
        /// opened until Start.
        /// </summary>
        internal SmsController(WwanDeviceController controller)
        {
            _wwanDevice = controller;
            _messages = new Dictionary<string, SmsMessage>();
        }

        #region Fields

        private readonly WwanDeviceController _wwanDevice;
        /// <summary>
        /// Null until onInitSmsList builds it from the path the device reports, and rebuilt on each
        /// later path callback.
        /// </summary>
        private SMSDataStoreController _smsDataStoreController;
        /// <summary>
        /// Set only by onInitSmsList after its first run; it turns Start into a no-op afterwards
        /// and keeps Initialized from firing twice.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Cache keyed by SmsMessage.Key and changed only under _locker; UpdateMessageList compares
        /// each store snapshot against its contents.
        /// </summary>
        private readonly Dictionary<string, SmsMessage> _messages;
        private readonly object _locker = new object();

        #endregion

        #region Events declaration

        /// <summary>
        /// Each event below wraps a private delegate field, so the class can test for subscribers
        /// and invoke the field directly.
        /// </summary>
        private GenericEventHandler<List<SmsMessage>> _smsDeleted;

        public event GenericEventHandler<List<SmsMessage>> SmsDeleted
        {
            add { _smsDeleted += value; }
            remove { _smsDeleted -= value; }
        }

        private Action<List<UpdateSMSWrapper>> _smsUpdated;

        public event Action<List<UpdateSMSWrapper>> SmsUpdated
        {
            add { _smsUpdated += value; }
            remove { _smsUpdated -= value; }
        }

        private GenericEventHandler<BroadbandSendSMSResponse> _smsSent;

        public event GenericEventHandler<BroadbandSendSMSResponse> SmsSent
        {
            add { _smsSent += value; }
            remove { _smsSent -= value; }
        }

        private GenericEventHandler<List<SmsMessage>> _newMessageReceived;

        public event GenericEventHandler<List<SmsMessage>> NewMessageReceived
        {
            add { _newMessageReceived += value; }
            remove { _newMessageReceived -= value; }
        }

        private EventHandler _haveUnreadMessages;

        public event EventHandler HaveUnreadMessages
        {
            add { _haveUnreadMessages += value; }
            remove { _haveUnreadMessages -= value; }
        }

        private EventHandler _initialized;

        public event EventHandler Initialized
        {
            add { _initialized += value; }
            remove { _initialized -= value; }
        }

        #endregion

        #region Properties

        public List<SmsMessage> Messages
        {
            // Returns a new list copied under the lock, so callers can enumerate it while the
            // cache keeps changing.
            get { lock (_locker) { return _messages.Values.ToList(); } }
        }

        public bool IsSmsWorking
        {
            // True once a store path has been received; it says nothing about whether the last
            // read succeeded.
            get { return !ReferenceEquals(_smsDataStoreController, null); }
        }

        #endregion

        #region Public API

        /// <summary>
        /// Events are wired before the list request, so device notices raised while the request is
        /// pending are already handled; the request reports back through onInitSmsList.
        /// </summary>
        internal void Start()
        {
            if (_isInitialized)
                return;
            SubscribeToEvents();
            SMTraceUtility.Info(SMS_TRACE_LEVEL, "!!!SMS!!! StartInvoke");
            GetSmsListOperation.Invoke(_wwanDevice, onInitSmsList, false);
            SMTraceUtility.Info(SMS_TRACE_LEVEL, "!!!SMS!!! ENDInvoke");
        }

        /// <summary>
        /// Only detaches the device handlers; the cache, the store controller and the initialized
        /// flag are kept.
        /// </summary>
        internal void Stop()
        {
            UnsubscribeFromEvents();
        }

        public void SendSms(List<string> recipiants, string text, SMSSendPriority priority, string source,
                            GenericEventHandler<BroadbandSendSMSResponse> onFinished, object owner, int multiSegmentCount)
        {
            // Each recipient is followed by ';', so ["a","b"] becomes "a;b;"; the string is used
            // only in trace lines.
            StringBuilder recipiantsString = new StringBuilder();
            foreach (string recipiant in recipiants)
            {
                recipiantsString.Append(recipiant);
                recipiantsString.Append(';');
            }
            SMTraceUtility.Info(SMS_TRACE_LEVEL,
                                "SMSController SendSms SendSmsOperation.INVOKE;recipiants={" + recipiantsString +
                                "};text=" + text);

            // The completion callback rereads the store only on a zero network error code; a null
            // response or a non-zero code is only traced. onFinished is invoked in every case with
            // the original sender and arguments.
            SendSmsOperation.Invoke(_wwanDevice, recipiants, text, priority, source,
                                    (sender, e) =>
                                        {
                                            StringBuilder recipiantsStringIn = new StringBuilder();
                                            foreach (string recipiant in recipiants)
                                            {
                                                recipiantsStringIn.Append(recipiant);
                                                recipiantsStringIn.Append(';');
                                            }
                                            SMTraceUtility.Info(SMS_TRACE_LEVEL,
                                                                string.Format(
                                                                    "SMSController SendSms delegate SendSmsOperation.INVOKE;recipiants={0};text={1}",
                                                                    recipiantsStringIn, text));

                                            if (e.Message == null)
                                                SMTraceUtility.Info(SMS_TRACE_LEVEL,
                                                                    string.Format(
                                                                        "SMSController SendSms delegate SendSmsOperation.INVOKE;recipiants={0};text={1} FAILED.",
                                                                        recipiantsStringIn, text));
                                            else if (e.Message.NetworkErrorCode == 0)
                                            {
                                                // After a zero error code the whole list is reread
                                                // and merged directly, bypassing both the NewSms
                                                // throttle and the suppression flag.
                                                SmsMessageList list = GetMessageList();
                                                onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(list));
                                            }
                                            else
                                                SMTraceUtility.Info(SMS_TRACE_LEVEL,
                                                                    string.Format(
                                                                        "SMSController SendSms delegate SendSmsOperation.INVOKE;recipiants={0};text={1};e.Message.NetworkErrorCode={2}",
                                                                        recipiantsStringIn, text,
                                                                        e.Message.NetworkErrorCode));
                                            if (onFinished != null)
                                                onFinished(sender, e);
                                        }, true, owner, multiSegmentCount);
            SMTraceUtility.Info(SMS_TRACE_LEVEL,
                                "SMSController SendSms END SendSmsOperation.INVOKE;recipiants=recipiants={" +
                                recipiantsString + "};text=" + text);
        }

        /// <summary>
        /// Deletes by MessageID in the store, then rereads and merges, so SmsDeleted fires for the
        /// removed key; returns true whenever these calls complete.
        /// </summary>
        public bool DeleteSms(SmsMessage sms)
        {
            _smsDataStoreController.DeleteSmsMessage(sms.MessageID);
            SmsMessageList list = GetMessageList();
            onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(list));
            SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController DeleteSms;Finished True; sms.MessageId=" + sms.MessageID);
            return true;
        }

        public void DeleteConversation(Collection<SmsMessage> list)
        {
            // Suppresses device-triggered reloads from here until the reread is done; a NewSms
            // notice arriving in this window is traced as ignored and not replayed. The flag is
            // static, so this affects every SmsController instance.
            _isCanUpdateMessageList = false;
            List<int> intList = new List<int>();
            foreach (SmsMessage sms in list)
            {
                intList.Add(sms.MessageID);
            }
            // One store call covers all ids; a conversation with ids 4, 7 and 9 is deleted as [4,
            // 7, 9], and a single reload then reports all three through SmsDeleted.
            _smsDataStoreController.DeleteSmsMessages(intList);
            SmsMessageList listAfter = GetMessageList();
            onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(listAfter));
            _isCanUpdateMessageList = true;
        }

        /// <summary>
        /// Writes the read status to the store only when both the caller's copy and the cached copy
        /// are RECEIVED_UNREAD. The cache is not edited here: it changes when a later reload sees
        /// the new status and raises SmsUpdated. Returns whether a store write happened.
        /// </summary>
        private bool SetSmsReaded(ISMSMessage sms, bool updateSMSListAfter)
        {
            int count = 0;
            bool isStatusChanged = false;
            lock (_locker)
            {
                if (_messages.ContainsKey(sms.Key))
                {
                    // The cache is looked up by Key, but the store is addressed by MessageId. The
                    // status written is the BusinessObjects enum, not the Presentation one used in
                    // this comparison.
                    if ((sms.MessageStatus == SmsMessageStatus.RECEIVED_UNREAD) && (_messages[sms.Key].MessageStatus == SmsMessageStatus.RECEIVED_UNREAD))
                    {
                        isStatusChanged = true;
                        // Reloads stay suppressed from this write on. When updateSMSListAfter is
                        // false, the caller must set the flag back after its own reload.
                        _isCanUpdateMessageList = false;
                        _smsDataStoreController.SetSmsMessageStatus(new List<int>() { sms.MessageId }, BusinessObjects.SmsMessageStatus.RECEIVED_READ);
                        count++;
                    }
                }
            }
            // With updateSMSListAfter true, the reload runs even when nothing was written, and the
            // flag ends up true either way.
            if (updateSMSListAfter)
            {
                SmsMessageList listAfter = GetMessageList();
                onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(listAfter));
                _isCanUpdateMessageList = true;
            }
            Console.WriteLine("!!!!!!!!!!   " + count);
            return isStatusChanged;
        }

        public bool SetSmsAsRead(ISMSMessage sms)
        {
            return SetSmsReaded(sms, true);
        }

        /// <summary>
        /// Issues one store write per still-unread message but only one reload at the end.
        /// SetSmsReaded takes the same lock again, which a C# lock allows on the thread that
        /// already holds it.
        /// </summary>
        public void SetSmsListAsRead(Collection<ISMSMessage> smsList)
        {
            bool isEventFired = false;
            lock (_locker)
            {
                foreach (var sms in smsList)
                {
                    if (SetSmsReaded(sms, false))
                    {
                        isEventFired = true;
                    }
                }
            }
            // If no message changed, the suppression flag was never set to false here, so no
            // reload or reset is needed.
            if (isEventFired)
            {
                //send new event. list was changed
                SmsMessageList listAfter = GetMessageList();
                onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(listAfter));
                _isCanUpdateMessageList = true;
            }
        }

        /// <summary>
        /// Sends the status change straight to the device as a command. It returns true only when
        /// the command status is Successful and the result code equals SoapResult.Success. Neither
        /// the store nor the cache is touched, so listeners learn of the change only on a later
        /// reload.
        /// </summary>
        public bool SetSmsStatus(ISMSMessage sms, SMSMessageStatus status)
        {
            SMApplicationMessage messageToUX = new SMApplicationMessage();
            messageToUX.TypeId = ProfileAction.SMSStatus.ToString();
            messageToUX.Param = new BroadbandSMSStatus()
            {
                MessageId = sms.MessageId,
                MessageStatus =
                    status
            };
            if (_wwanDevice.SubmitCommand(ref messageToUX) == CommandStatus.Successful)
            {
                if (messageToUX.Result.code == (int)SoapResult.Success)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Event handlers

        private void _wwanDevice_SendSmsResponse(object sender, GenericEventArgs<BroadbandSendSMSResponse> e)
        {
            // Relays the device's send response to SmsSent subscribers, separately from the
            // per-call onFinished callback in SendSms.
            if (_smsSent != null)
                _smsSent(sender, e);
        }

        private void _wwanDevice_NewSms(object sender, EventArgs e)
        {
            TryToUpdateMessageList();
        }

        /// <summary>
        /// Static, so it is shared by all instances; it is false while a local delete or
        /// read-marking sits between its store write and its own reload.
        /// </summary>
        private static volatile bool _isCanUpdateMessageList = true;
        
        /// <summary>
        /// The flag is checked once; a request dropped here is not retried later.
        /// </summary>
        private void TryToUpdateMessageList()
        {
            if (_isCanUpdateMessageList)
            {
                OnNewSms();
            }

            else
            {
                SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController _wwanDevice_NewSms; NEW SMS IGNORED");
            }
        }

        private Object _timeSynchronizator = new Object();

        /// <summary>
        /// Starts at DateTime.MinValue, so the first call to OnNewSms always reloads at once.
        /// </summary>
        private DateTime _lastGetNewSms;
        /// <summary>
        /// Holds the single pending deferred reload; null means none is scheduled.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Limits reloads to one per 5000 ms. If the last reload is older it reloads now; otherwise
        /// it schedules one one-shot timer, and further calls while that timer exists are only
        /// traced. Example: a reload at t=0 s; a notice at t=2 s starts a timer firing at t=7 s; a
        /// notice at t=3 s adds nothing; at t=7 s the delta is 7 s, so the reload runs.
        /// </summary>
        private void OnNewSms()
        {
            lock (_timeSynchronizator)
            {
                const int minimumDelay = 5 * 1000;
                var delta = DateTime.Now - _lastGetNewSms;
                if (delta.TotalMilliseconds > minimumDelay)
                {
                    SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController GET LIST");
                    // The reload runs inside _timeSynchronizator, so a timer callback arriving
                    // meanwhile waits and then sees the fresh timestamp.
                    var list = GetMessageList();
                    onGetSmsListDone(null, new GenericEventArgs<SmsMessageList>(list));
                    _lastGetNewSms = DateTime.Now;
                    // Dropping the reference lets the next burst of notices schedule a new timer.
                    _timer = null;
                }
                else
                {
                    if (_timer == null)
                    {
                        SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController Timer null");
                        _timer = new Timer((e =>
                        {
                            OnNewSms();
                        }));
                        // A period of 0 makes the timer fire only once. Its callback re-enters
                        // OnNewSms, which by then normally finds more than 5000 ms elapsed.
                        _timer.Change(minimumDelay, 0);
                    }
                    else
                    {
                        SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController Timer not null");
                    }
                }
            }
        }

        /// <summary>
        /// Runs after Start and after each radio power-on. It opens the store at the reported path,
        /// loads and merges all messages with events enabled, and raises Initialized only the first
        /// time. On the first run the cache is empty, so every stored message is reported through
        /// NewMessageReceived.
        /// </summary>
        private void onInitSmsList(object sender, GenericEventArgs<string> path)
        {
            _smsDataStoreController = DataStoreController.SmsDataStoreController(path.Message);
            SmsMessageList list = GetMessageList();

            SMTraceUtility.Info(SMS_TRACE_LEVEL, "!!!SMS!!! Invoke FINISHED");

            if (list != null)
            {
                SMTraceUtility.Info(SMS_TRACE_LEVEL, "SmsController onInitSmsList; e.Message.count=" + list.Messages.Count);
                UpdateMessageList(list, true);
            }
            if (!_isInitialized)
            {
                _isInitialized = true;
                if (_initialized != null)
                    _initialized(this, EventArgs.Empty);
            }
        }

        private void onGetSmsListDone(object sender, GenericEventArgs<SmsMessageList> e)
        {
            UpdateMessageList(e.Message, true);
        }

        /// <summary>
        /// Merges a full store snapshot into the cache in three passes under the lock: add unseen
        /// keys, replace entries whose status differs, then drop cached keys missing from the
        /// snapshot. Each non-empty group raises its event. Example: cache A(unread), B and
        /// snapshot A(read), C(unread) give added [C], updated [(new A, old A)] and deleted [B],
        /// plus HaveUnreadMessages because C is unread.
        /// </summary>
        private void UpdateMessageList(SmsMessageList messages, bool fireEvent)
        {
            if (messages != null)
            {
                if (messages.OperationResult == OperationResults.Success)
                {
                    _isLastTryGetSMSListFailure = false;
                    bool hasUnreadMessage = false;
                    lock (_locker)
                    {
                        List<SmsMessage> addedMessages = new List<SmsMessage>();
                        foreach (var message in messages.Messages)
                        {
                            if (!_messages.ContainsKey(message.Key))
                            {
                                _messages.Add(message.Key, message);
                                if (message.MessageStatus == SmsMessageStatus.RECEIVED_UNREAD)
                                    hasUnreadMessage = true;
                                // Added messages are collected only when fireEvent is set and
                                // someone listens; otherwise they still enter the cache, silently.
                                if (fireEvent && _newMessageReceived != null)
                                {
                                    addedMessages.Add(message);
                                }
                            }
                        }
                        if (addedMessages.Count > 0 && _newMessageReceived != null)
                        {
                            var list = new GenericEventArgs<List<SmsMessage>>(addedMessages);
                            _newMessageReceived(_wwanDevice, list);
                        }

                        // Keys to delete and entries to replace are collected first and applied
                        // after the enumeration of _messages ends, because changing a Dictionary
                        // while enumerating it throws.
                        List<string> delitedMessages = new List<string>();
                        Dictionary<string, SmsMessage> updatedMessages = new Dictionary<string, SmsMessage>();
                        foreach (var message in _messages)
                        {
                            // Messages added just above are the same objects found in the
                            // snapshot, so they are never reported as updated or deleted.
                            var message1 = message;
                            bool foundInTheSmsList = false;
                            foreach (var message2 in messages.Messages)
                            {
                                if (message1.Key == message2.Key)
                                {
                                    foundInTheSmsList = true;
                                    if (message1.Value.MessageStatus != message2.MessageStatus)
                                    {
                                        // Each cache key is visited once, so this Add cannot meet
                                        // a duplicate key; the snapshot's message is kept so it
                                        // can replace the cached one.
                                        updatedMessages.Add(message1.Key, message2);
                                    }
                                    break;
                                }
                            }
                            if (!foundInTheSmsList)
                            {
                                delitedMessages.Add(message1.Key);
                            }
                        }

                        List<UpdateSMSWrapper> updatedMessagesList = new List<UpdateSMSWrapper>();
                        foreach (var message2 in updatedMessages)
                        {
                            var message = message2;
                            if (_messages.ContainsKey(message.Key))
                            {
                                updatedMessagesList.Add(new UpdateSMSWrapper(message.Value, _messages[message.Key]));
                                // Remove followed by Add swaps in the snapshot object, while the
                                // wrapper keeps the old one so listeners can compare the two
                                // statuses.
                                _messages.Remove(message.Key);
                                _messages.Add(message.Key, message.Value);
                            }
                        }
                        if (updatedMessagesList.Count > 0 && _smsUpdated != null)
                        {
                            _smsUpdated(updatedMessagesList);
                        }

                        List<SmsMessage> deletedMessagesList = new List<SmsMessage>(delitedMessages.Count);
                        foreach (var key in delitedMessages)
                        {
                            if (_messages.ContainsKey(key))
                            {
                                var value = _messages[key];
                                _messages.Remove(key);
                                deletedMessagesList.Add(value);
                            }
                        }
                        if (deletedMessagesList.Count > 0 && _smsDeleted != null)
                        {
                            var list = new GenericEventArgs<List<SmsMessage>>(deletedMessagesList);
                            _smsDeleted(_wwanDevice, list);
                        }
                    }
                    // Raised outside the lock and only when a newly added message is unread; a
                    // message that was already cached as unread does not trigger it again.
                    if (fireEvent && hasUnreadMessage && _haveUnreadMessages != null)
                        _haveUnreadMessages(this, EventArgs.Empty);
                }
                else
                {
                    // On a failed read, one retry goes through the throttled new-SMS path. The
                    // static flag then blocks further retries until a later successful read clears
                    // it. If reloads are suppressed at that moment, the retry is dropped.
                    if (!_isLastTryGetSMSListFailure)
                    {
                        _isLastTryGetSMSListFailure = true;
                        TryToUpdateMessageList();
                    }
                }
            }
        }

        /// <summary>
        /// Static, so one failure flag is shared by all instances.
        /// </summary>
        private static volatile bool _isLastTryGetSMSListFailure = false;

        /// <summary>
        /// Pairs the snapshot message now in the cache with the one it replaced, for SmsUpdated.
        /// </summary>
        public class UpdateSMSWrapper
        {
            public UpdateSMSWrapper(SmsMessage newMessage, SmsMessage oldMessage)
            {
                NewMessage = newMessage;
                OldMessage = oldMessage;
            }

            public SmsMessage NewMessage { get; private set;}
            public SmsMessage OldMessage { get; private set; }
        }

        #endregion

        #region Internal

        private void UnsubscribeFromEvents()
        {
            _wwanDevice.NewSms -= _wwanDevice_NewSms;
            _wwanDevice.SendSmsResponse -= _wwanDevice_SendSmsResponse;
            _wwanDevice.RadioProperties.RadioStateChanged -= RadioProperties_RadioStateChanged;
        }

        private void SubscribeToEvents()
        {
            _wwanDevice.NewSms += _wwanDevice_NewSms;
            _wwanDevice.SendSmsResponse += _wwanDevice_SendSmsResponse;
            _wwanDevice.RadioProperties.RadioStateChanged += RadioProperties_RadioStateChanged;
        }

        /// <summary>
        /// Each switch to On reopens the store through a fresh path callback and merges the list;
        /// Initialized is not raised again.
        /// </summary>
        void RadioProperties_RadioStateChanged(object sender, RadioStateChangedEventArgs e)
        {
            if (e.RadioState == RadioState.On)
            {
                GetSmsListOperation.Invoke(_wwanDevice, onInitSmsList, false);
            }
        }

        /// <summary>
        /// Builds a snapshot from every stored row. A null read, a store controller that is still
        /// null (the call then throws NullReferenceException) or any conversion error each give an
        /// empty list marked Failure instead of an exception.
        /// </summary>
        private SmsMessageList GetMessageList()
        {
            try
            {
                List<SmsDbMessage> list = _smsDataStoreController.ReadAllSmsMessages();
                if (list == null)
                {
                    SmsMessageList result = new SmsMessageList
                                            {
                                                Messages = new List<SmsMessage>(),
                                                OperationResult = OperationResults.Failure
                                            };
                    return result;
                }

                var smsList = (from smsDbMessage in list select smsDbMessage.ToSmsMessage()).ToList();
                list = null;
                SmsMessageList resultList = new SmsMessageList()
                {
                    Messages = smsList,
                    OperationResult = OperationResults.Success
                };
                return resultList;
            }
            catch (Exception)
            {
                SmsMessageList result = new SmsMessageList
                {
                    Messages = new List<SmsMessage>(),
                    OperationResult = OperationResults.Failure
                };
                return result;
            }
        }

        #endregion
    }

    public static class Extensions
    {
        /// <summary>
        /// Copies each field. The five enum fields go through ByName, so a name that does not exist
        /// in the target enum throws ArgumentException, and GetMessageList turns that into a failed
        /// read.
        /// </summary>
        public static SmsMessage ToSmsMessage(this SmsDbMessage smsDbMessage)
        {
            SmsMessage result = new SmsMessage()
            {
                MessageID = smsDbMessage.MessageId,
                MessageType = ByName<SmsMessageType>(smsDbMessage.MessageType),
                MessageStatus = ByName<SmsMessageStatus>(smsDbMessage.MessageStatus),
                Priority = ByName<SMSSendPriority>(smsDbMessage.Priority),
                Folder = ByName<SmsMessageFolder>(smsDbMessage.Folder),
                Text = smsDbMessage.Text,
                DestinationMDNs = smsDbMessage.DestinationMDNs,
                SourceMDN = smsDbMessage.SourceMDN,
                ValidityPeriod = ByName<ValidityPeriod>(smsDbMessage.ValidityPeriod),
                LocalTimestamp = smsDbMessage.LocalTimestamp,
                NetworkTimestamp = smsDbMessage.NetworkTimestamp,
            };
            return result;
        }

        // The store (BusinessObjects) and the message contract number these enums differently: convert by name.
        private static T ByName<T>(Enum value)
        {
            // ignoreCase is true, so names that differ only in letter case still match.
            return (T)Enum.Parse(typeof(T), value.ToString(), true);
        }
    }
}
