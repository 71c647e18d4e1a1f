using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.Models
{
    /// <summary>
    /// The UI's view of the WWAN device's text messages: it sorts the SmsController's messages into
    /// conversations (SmsMessageGroup), counts the unread ones, resolves recipients against the SIM
    /// phone book and counts the characters and segments of a text about to be sent.
    /// </summary>
    public class SMSListManager
    {
        /// <summary>
        /// 140 octets of user data hold 160 GSM 7-bit septets.
        /// </summary>
        private const int MaxMessageLength = 160;

        private static readonly Regex _emailRegex = new Regex(@"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$");
        /// <summary>
        /// An optional leading '+', then digits and the separators space, '-', '(', ')' and '.',
        /// with at least one digit. "(12) 3" matches; "+" alone does not.
        /// </summary>
        private static readonly Regex _phoneRegex = new Regex(@"^\+?[0-9\s\-\(\)\.]*[0-9][0-9\s\-\(\)\.]*$");

        /// <summary>
        /// The private constructor attaches nothing; the controller is attached on the first read
        /// of Sms.
        /// </summary>
        private static readonly SMSListManager _instance = new SMSListManager();

        private readonly object _locker = new object();
        /// <summary>
        /// Keys ignore case. NormalizeAddress also lowercases e-mail addresses.
        /// </summary>
        private readonly Dictionary<string, SmsMessageGroup> _groups = new Dictionary<string, SmsMessageGroup>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The list is only ever replaced whole under the lock and never changed in place. Readers
        /// take the reference under the lock and search it without holding the lock.
        /// </summary>
        private List<SIMContact> _simContacts = new List<SIMContact>();
        private WwanDeviceController _wwanController;
        private ISmsController _sms;

        public static SMSListManager Instance
        {
            get { return _instance; }
        }

        private SMSListManager()
        {
        }

        /// <summary>
        /// A manager over the given controller's messages, loaded at once.
        /// </summary>
        internal SMSListManager(ISmsController sms)
        {
            Attach(sms);
        }

        public event System.Action GroupCollectionChanged;
        public event System.Action UnreadSmsCountChanged;
        public event System.Action SimContactsListUpdated;

        #region Device

        private WwanDeviceController WwanController
        {
            get
            {
                // The controller is looked up on first use and kept; a null result is looked up
                // again on the next read.
                if (_wwanController == null)
                {
                    _wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                }
                return _wwanController;
            }
        }

        /// <summary>
        /// The SmsController, subscribed to and read into the groups on first use.
        /// </summary>
        private ISmsController Sms
        {
            get
            {
                if (_sms == null)
                {
                    Attach(WwanController.SMS);
                }
                return _sms;
            }
        }

        private void Attach(ISmsController sms)
        {
            lock (_locker)
            {
                // Only the first controller is kept. A later call returns before subscribing, so
                // handlers are never added twice.
                if (_sms != null)
                {
                    return;
                }
                _sms = sms;
            }
            sms.NewMessageReceived += Sms_NewMessageReceived;
            sms.SmsDeleted += Sms_SmsDeleted;
            sms.SmsUpdated += Sms_SmsUpdated;
            // Messages already held go through the new-message path, so the groups exist before
            // any event arrives. An empty list raises no events.
            Sms_NewMessageReceived(sms, new GenericEventArgs<List<SmsMessage>>(sms.Messages));
        }

        public int MaxMessageLengthByProvider
        {
            // The limit is always 160, whatever the provider.
            get { return MaxMessageLength; }
        }

        public bool IsProviderSupportMultiSegment
        {
            get
            {
                BroadbandProvider provider = WwanController.Provider;
                // Having no provider counts as multi-segment support.
                return provider == null || provider.SupportMultiSegment;
            }
        }

        public bool IsCanSendSms
        {
            get
            {
                WwanDeviceController wwan = WwanController;
                // Any one of the five conditions failing disables sending.
                return wwan.IsSmsSupported && wwan.IsPowerOn && wwan.IsSimPresent && !wwan.IsSimLocked && !wwan.IsSimBlocked;
            }
        }

        #endregion

        #region Conversations

        /// <summary>
        /// The conversation a message belongs to: its sender for a received message, its
        /// recipients for a sent one.
        /// </summary>
        private static string GetGroupName(SmsMessage sms)
        {
            if (sms.MessageType == SmsMessageType.Outgoing || sms.MessageStatus == SmsMessageStatus.Sent)
            {
                List<string> destinations = sms.DestinationMDNs ?? new List<string>();
                return string.Join(";", destinations.Select(NormalizeAddress).Where(one => one.Length > 0).ToArray());
            }
            // A null sender gives the group name "".
            return NormalizeAddress(sms.SourceMDN);
        }

        /// <summary>
        /// An e-mail address in lower case, a number without its separators.
        /// </summary>
        private static string NormalizeAddress(string address)
        {
            string text = (address ?? string.Empty).Trim();
            if (_emailRegex.IsMatch(text))
            {
                return text.ToLowerInvariant();
            }
            // Only space, '-', '(', ')' and '.' are removed; '+' and every other character stay,
            // so "+1 (2) 3-4" becomes "+1234".
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
            {
                if (c != ' ' && c != '-' && c != '(' && c != ')' && c != '.')
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        private SmsMessageGroup GetGroup(string groupName, bool create, out bool created)
        {
            created = false;
            SmsMessageGroup group;
            lock (_locker)
            {
                // Lookup and creation share one lock, so callers asking for the same name get the
                // same group.
                if (!_groups.TryGetValue(groupName, out group) && create)
                {
                    group = new SmsMessageGroup(groupName, _sms);
                    // The display name is resolved when the group is created; UpdateSimContacts
                    // refreshes it later.
                    group.GroupNameBySim = GetGroupNameBySim(groupName);
                    _groups.Add(groupName, group);
                    created = true;
                }
            }
            return group;
        }

        private void Sms_NewMessageReceived(object sender, GenericEventArgs<List<SmsMessage>> e)
        {
            // A null or empty batch raises no events.
            if (e.Message == null || e.Message.Count == 0)
            {
                return;
            }
            // The count is taken before the change, so the unread event fires only when the total
            // differs afterwards.
            int unread = UnreadSmsCount;
            foreach (SmsMessage sms in e.Message)
            {
                bool created;
                GetGroup(GetGroupName(sms), true, out created).Add(sms);
            }
            OnChanged(unread);
        }

        private void Sms_SmsDeleted(object sender, GenericEventArgs<List<SmsMessage>> e)
        {
            int unread = UnreadSmsCount;
            foreach (SmsMessage sms in e.Message)
            {
                bool created;
                SmsMessageGroup group = GetGroup(GetGroupName(sms), false, out created);
                if (group == null)
                {
                    continue;
                }
                group.Remove(sms);
                // An emptied group is removed so it stops appearing. The lock is taken again
                // because Remove ran outside it.
                if (group.SmsCount == 0)
                {
                    lock (_locker)
                    {
                        _groups.Remove(group.GroupName);
                    }
                }
            }
            OnChanged(unread);
        }

        private void Sms_SmsUpdated(List<SmsController.UpdateSMSWrapper> updates)
        {
            int unread = UnreadSmsCount;
            foreach (SmsController.UpdateSMSWrapper update in updates)
            {
                bool created;
                // The group is found through the old message. An update whose group is gone is
                // dropped.
                SmsMessageGroup group = GetGroup(GetGroupName(update.OldMessage), false, out created);
                if (group != null)
                {
                    group.Update(update.OldMessage, update.NewMessage);
                }
            }
            // Updates raise no GroupCollectionChanged event, only the unread-count event.
            if (unread != UnreadSmsCount && UnreadSmsCountChanged != null)
            {
                UnreadSmsCountChanged();
            }
        }

        private void OnChanged(int unreadBefore)
        {
            if (GroupCollectionChanged != null)
            {
                GroupCollectionChanged();
            }
            if (unreadBefore != UnreadSmsCount && UnreadSmsCountChanged != null)
            {
                UnreadSmsCountChanged();
            }
        }

        public int UnreadSmsCount
        {
            get
            {
                lock (_locker)
                {
                    // All group counts are summed under one lock.
                    return _groups.Values.Sum(group => group.UnreadSmsCount);
                }
            }
        }

        /// <summary>
        /// The conversations that hold messages, the one with the newest message first.
        /// </summary>
        public ObservableCollection<SmsMessageGroup> GetGroupedSentReceivedSmsMessages()
        {
            // Reading Sms attaches the controller on the first call, so the groups are loaded
            // before they are listed.
            ISmsController sms = Sms;
            List<SmsMessageGroup> groups;
            lock (_locker)
            {
                groups = _groups.Values.Where(group => group.SmsCount > 0).ToList();
            }
            return new ObservableCollection<SmsMessageGroup>(
                groups.OrderByDescending(group => group.PreviewSmsMessage.LocalTimestamp));
        }

        /// <summary>
        /// The conversation with groupName, made (empty) when there is none and create is set.
        /// </summary>
        public SmsMessageGroup GetSentReceivedSmsMessages(string groupName, bool create)
        {
            ISmsController sms = Sms;
            // Each ';'-separated part is normalized the same way GetGroupName builds its keys.
            string name = string.Join(";", groupName.Split(';').Select(NormalizeAddress).ToArray());
            bool created;
            return GetGroup(name, create, out created);
        }

        public void DeleteSms(SmsMessage sms)
        {
            Sms.DeleteSms(sms);
        }

        public void DeleteConversation(string groupName)
        {
            SmsMessageGroup group = GetSentReceivedSmsMessages(groupName, false);
            // An unknown or empty conversation does nothing.
            if (group != null && group.SmsCount > 0)
            {
                Sms.DeleteConversation(new Collection<SmsMessage>(group.Messages));
            }
        }

        #endregion

        #region Sending

        public void SendSms(List<string> phones, SMSTextInfo smsTextInfo, object owner, GenericEventHandler<BroadbandSendSMSResponse> onFinished)
        {
            int messagesCount;
            int maxMessageLength;
            int charsInMessage;
            // isEmail is false here, so no address is added to the length; only messagesCount is
            // used.
            SmsTextCounter(smsTextInfo, string.Join(";", phones.ToArray()), false, out messagesCount, out maxMessageLength, out charsInMessage);
            BroadbandProvider provider = WwanController.Provider;
            // The provider's flag picks Urgent; with no provider the message goes out Normal.
            SMSSendPriority priority = provider != null && provider.SMSHighPriority ? SMSSendPriority.Urgent : SMSSendPriority.Normal;
            SMTraceUtility.Info(3, "SMSListManager SendSms; segments=" + messagesCount);
            Sms.SendSms(phones, smsTextInfo.Text, priority, WwanController.DeviceInfo.MDN, onFinished, owner, messagesCount);
        }

        public bool IsEmail(string address)
        {
            return !string.IsNullOrEmpty(address) && _emailRegex.IsMatch(address.Trim());
        }

        /// <summary>
        /// Counts the text: returns the characters still free in the last message (negative when a
        /// provider without multi-segment messages gets more than one message's worth), and gives
        /// the number of messages, the single-message limit (0 when messages may be chained) and
        /// the free characters. An e-mail recipient's address and a space go in front of the text.
        /// </summary>
        public string SmsTextCounter(SMSTextInfo smsTextInfo, string contact, bool isEmail, out int messagesCount, out int maxMessageLength, out int charsInMessage)
        {
            int extra = isEmail && !string.IsNullOrEmpty(contact) ? contact.Trim().Length + 1 : 0;
            int length = smsTextInfo.TextLength + extra;
            bool multiSegment = IsProviderSupportMultiSegment;
            // A value of 0 means there is no single-message limit.
            maxMessageLength = multiSegment ? 0 : smsTextInfo.MaxSymbolCount - extra;

            if (length <= smsTextInfo.MaxSymbolCount)
            {
                messagesCount = 1;
                // With MaxSymbolCount 160 and a length of 150: one message, 10 characters free.
                charsInMessage = smsTextInfo.MaxSymbolCount - length;
            }
            else
            {
                int segmentLength = smsTextInfo.MaxSymbolCountForMultiSegment;
                int multiLength = (smsTextInfo.IsUnicode ? smsTextInfo.TextLength : smsTextInfo.TextLengthMultiSegment) + extra;
                // Ceiling division: a multiLength of 200 with segments of 153 gives (200 + 152) /
                // 153 = 2 messages, and 306 - 200 = 106 characters free.
                messagesCount = (multiLength + segmentLength - 1) / segmentLength;
                // Without multi-segment support this goes negative: 160 - 170 = -10.
                charsInMessage = multiSegment ? messagesCount * segmentLength - multiLength : smsTextInfo.MaxSymbolCount - length;
            }
            return charsInMessage.ToString();
        }

        /// <summary>
        /// Unicode text is refused for an e-mail recipient; a text longer than one message is
        /// refused when the provider cannot chain messages.
        /// </summary>
        public SmsListManagerErrorCode GetErrorDescriptionCode(bool isEmail, bool isMultiSegment, bool isUnicode, int textLength)
        {
            // All three conditions must hold: some text, more than one message, and a provider
            // without chaining.
            bool isTooLarge = textLength > 0 && isMultiSegment && !IsProviderSupportMultiSegment;
            SmsListManagerErrorCode code = SmsListManagerErrorCode.NoError;
            if (isTooLarge)
            {
                code |= SmsListManagerErrorCode.SmsMultiSegmentConsist;
            }
            // Both flags may be set together, since they are combined with |.
            if (isUnicode && (isEmail || isTooLarge))
            {
                code |= SmsListManagerErrorCode.SmsUnicodeConsist;
            }
            return code;
        }

        #endregion

        #region SIM contacts

        public void GetSimContacts(bool cacheEnabled, GenericEventHandler<List<SIMContact>> onFinished, bool showProgressWindow, object owner)
        {
            WwanController.GetSimContacts(cacheEnabled, (sender, e) =>
                {
                    // A null result leaves the contacts and display names unchanged; onFinished is
                    // still called.
                    if (e.Message != null)
                    {
                        UpdateSimContacts(e.Message);
                    }
                    if (onFinished != null)
                    {
                        onFinished(sender, e);
                    }
                }, showProgressWindow, owner);
        }

        private void UpdateSimContacts(List<SIMContact> contacts)
        {
            List<SmsMessageGroup> groups;
            lock (_locker)
            {
                // The contacts are copied, so later changes to the caller's list do not reach
                // here.
                _simContacts = new List<SIMContact>(contacts);
                // The groups are snapshotted under the lock, and their names are set outside it
                // because FindContactName takes the lock itself.
                groups = _groups.Values.ToList();
            }
            foreach (SmsMessageGroup group in groups)
            {
                group.GroupNameBySim = GetGroupNameBySim(group.GroupName);
            }
            if (SimContactsListUpdated != null)
            {
                SimContactsListUpdated();
            }
        }

        /// <summary>
        /// Resolves what the user typed for a recipient: a SIM contact's name gives that contact,
        /// an address gives itself (and its contact's name, if any); anything else gives an empty
        /// destination.
        /// </summary>
        public void GetNameAndDestination(string original, out string name, out string destination)
        {
            name = string.Empty;
            destination = string.Empty;
            string text = (original ?? string.Empty).Trim();
            if (text.Length == 0)
            {
                return;
            }
            List<SIMContact> contacts;
            lock (_locker)
            {
                contacts = _simContacts;
            }
            // The name is trimmed and case is ignored; the first match wins over any address
            // match.
            SIMContact contact = contacts.Find(one => one.Name != null && string.Equals(one.Name.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (contact != null)
            {
                name = contact.Name;
                // The contact's address is given as stored, not normalized.
                destination = contact.Address;
                return;
            }
            if (IsEmail(text) || _phoneRegex.IsMatch(text))
            {
                destination = NormalizeAddress(text);
                name = FindContactName(destination) ?? string.Empty;
            }
        }

        private string FindContactName(string address)
        {
            List<SIMContact> contacts;
            lock (_locker)
            {
                contacts = _simContacts;
            }
            // Each contact's address is normalized on every comparison; a null address becomes "".
            SIMContact contact = contacts.Find(one => NormalizeAddress(one.Address) == address);
            return contact == null ? null : contact.Name;
        }

        private string GetGroupNameBySim(string groupName)
        {
            return string.Join("; ", groupName.Split(';').Select(address => FindContactName(address) ?? address).ToArray());
        }

        #endregion
    }
}
