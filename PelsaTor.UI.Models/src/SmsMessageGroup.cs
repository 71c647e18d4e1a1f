using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.UI.Models
{
    /// <summary>
    /// One conversation: the sent and received messages exchanged with one address (or, for a
    /// message sent to several recipients, with that list of addresses), kept in ascending order of
    /// their local time. SMSListManager fills it from the SmsController's events; the events below
    /// may be raised on any thread.
    /// </summary>
    public class SmsMessageGroup : IEnumerable<ISMSMessage>
    {
        private readonly object _locker = new object();
        private readonly List<SmsMessage> _messages = new List<SmsMessage>();
        private readonly ISmsController _sms;
        private readonly string _groupName;
        private string _groupNameBySim;
        // Held as object so the group loads where WPF is absent; only the property is a Window.
        private object _groupWindowCache;

        internal SmsMessageGroup(string groupName, ISmsController sms)
        {
            _groupName = groupName;
            _groupNameBySim = groupName;
            _sms = sms;
        }

        public event System.Action<SmsMessage> SmsAdded;
        public event System.Action<SmsMessage> SmsDeleted;
        public event System.Action<SmsMessage, SmsMessage> SmsUpdated;
        public event System.Action DeleteAllMessagesComplited;
        public event System.Action SmsCollectionChanged;
        public event System.Action IsUnreadSmsExistChanged;

        /// <summary>
        /// The normalized address, or the addresses joined by ';'.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
        }

        /// <summary>
        /// The group's addresses with each one replaced by its SIM contact name where it has one.
        /// </summary>
        public string GroupNameBySim
        {
            get { return _groupNameBySim; }
            internal set { _groupNameBySim = value; }
        }

        public List<string> MobileNumber
        {
            get { return new List<string>(_groupName.Split(';')); }
        }

        public int SmsCount
        {
            get { lock (_locker) { return _messages.Count; } }
        }

        /// <summary>
        /// The newest message, or null while the group is empty.
        /// </summary>
        public ISMSMessage PreviewSmsMessage
        {
            get { lock (_locker) { return _messages.Count == 0 ? null : _messages[_messages.Count - 1]; } }
        }

        public bool IsUnreadSmsExist
        {
            get { return UnreadSmsCount > 0; }
        }

        internal int UnreadSmsCount
        {
            get { lock (_locker) { return _messages.FindAll(IsUnread).Count; } }
        }

        public System.Windows.Window GroupWindowCache
        {
            get { return _groupWindowCache as System.Windows.Window; }
            set { _groupWindowCache = value; }
        }

        /// <summary>
        /// The newest count messages, in the given order.
        /// </summary>
        public List<SmsMessage> GetLastSmsMessages(SortOrder order, int count)
        {
            List<SmsMessage> result;
            lock (_locker)
            {
                int start = System.Math.Max(0, _messages.Count - count);
                result = _messages.GetRange(start, _messages.Count - start);
            }
            if (order == SortOrder.Descending)
            {
                result.Reverse();
            }
            return result;
        }

        public void SetGroupSmsMessagesReaded(IEnumerable<SmsMessage> messages)
        {
            Collection<ISMSMessage> unread = new Collection<ISMSMessage>();
            foreach (SmsMessage sms in messages)
            {
                if (IsUnread(sms))
                {
                    unread.Add(sms);
                }
            }
            if (unread.Count > 0)
            {
                _sms.SetSmsListAsRead(unread);
            }
        }

        public void SetSmsMessageReaded(ISMSMessage sms)
        {
            _sms.SetSmsAsRead(sms);
        }

        /// <summary>
        /// Inserts item into collection before the first element that follows it in the given
        /// order of local time, so equal times keep their arrival order.
        /// </summary>
        public void AddWithSort(ObservableCollection<ISMSMessage> collection, ISMSMessage item, SortOrder order)
        {
            int index = 0;
            while (index < collection.Count)
            {
                int compare = collection[index].LocalTimestamp.CompareTo(item.LocalTimestamp);
                if (order == SortOrder.Descending ? compare < 0 : compare > 0)
                {
                    break;
                }
                index++;
            }
            collection.Insert(index, item);
        }

        public IEnumerator<ISMSMessage> GetEnumerator()
        {
            List<ISMSMessage> copy;
            lock (_locker)
            {
                copy = _messages.ConvertAll(sms => (ISMSMessage)sms);
            }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(SmsMessage sms)
        {
            bool hadUnread = IsUnreadSmsExist;
            lock (_locker)
            {
                int index = _messages.FindLastIndex(one => one.LocalTimestamp <= sms.LocalTimestamp);
                _messages.Insert(index + 1, sms);
            }
            Raise(SmsAdded, sms);
            RaiseChanged(hadUnread);
        }

        internal void Remove(SmsMessage sms)
        {
            bool hadUnread = IsUnreadSmsExist;
            bool isEmpty;
            lock (_locker)
            {
                if (_messages.RemoveAll(one => one.Key == sms.Key) == 0)
                {
                    return;
                }
                isEmpty = _messages.Count == 0;
            }
            Raise(SmsDeleted, sms);
            RaiseChanged(hadUnread);
            if (isEmpty && DeleteAllMessagesComplited != null)
            {
                DeleteAllMessagesComplited();
            }
        }

        internal void Update(SmsMessage oldMessage, SmsMessage newMessage)
        {
            bool hadUnread = IsUnreadSmsExist;
            lock (_locker)
            {
                int index = _messages.FindIndex(one => one.Key == oldMessage.Key);
                if (index < 0)
                {
                    return;
                }
                _messages[index] = newMessage;
            }
            if (SmsUpdated != null)
            {
                SmsUpdated(oldMessage, newMessage);
            }
            RaiseChanged(hadUnread);
        }

        internal List<SmsMessage> Messages
        {
            get { lock (_locker) { return new List<SmsMessage>(_messages); } }
        }

        private static bool IsUnread(ISMSMessage sms)
        {
            return sms.MessageStatus == SmsMessageStatus.Unread;
        }

        private static void Raise(System.Action<SmsMessage> handler, SmsMessage sms)
        {
            if (handler != null)
            {
                handler(sms);
            }
        }

        private void RaiseChanged(bool hadUnread)
        {
            if (SmsCollectionChanged != null)
            {
                SmsCollectionChanged();
            }
            if (hadUnread != IsUnreadSmsExist && IsUnreadSmsExistChanged != null)
            {
                IsUnreadSmsExistChanged();
            }
        }
    }
}
