/*
 * Business object for one stored SMS message plus the enums for its type, status, folder, priority
 * and validity period; SmsMessageFactory fills it from database rows, whose integer columns map
 * onto these enum values.
 */
using System;
using System.Collections.Generic;

namespace PelsaTor.BusinessObjects
{
    public enum SmsMessageType
    {
        Incoming = 1,
        Outgoing
    }

    public enum SmsMessageStatus
    {
        Unread = 1,
        Read,
        Sent,
        Pending,
        /// <summary>
        /// Alias with the same value as Read, which is 2.
        /// </summary>
        RECEIVED_READ = Read
    }

    public enum ValidityPeriod
    {
        VP_1HOUR = 0,
        VP_6HOURS,
        VP_24HOURS,
        VP_72HOURS,
        VP_1WEEK,
    };

    public enum SmsMessageFolder
    {
        Inbox = 1,
        Outbox,
        Sent,
        Draft,
    }

    public enum SMSSendPriority
    {
        Normal = 0,
        Urgent,
    }
    
    public class SmsDbMessage
    {
        public SmsMessageType MessageType;
        public SmsMessageStatus MessageStatus;
        public SmsMessageFolder Folder;
        public SMSSendPriority Priority;

        private string _key;

        /// <summary>
        /// Built on first read from the folder name and the id, for example Inbox and 42 give
        /// "Inbox_42", then cached, so later changes to Folder or MessageId do not change it. The
        /// second check under the per-instance lock keeps two threads from both building it.
        /// </summary>
        public string Key
        {
            get
            {
                if (string.IsNullOrEmpty(_key))
                { 
                    lock (_lockObject)
                    {
                        if (string.IsNullOrEmpty(_key))
                        {
                            _key = string.Format("{0}_{1}", Folder, MessageId);
                        }
                    }
                }

                return _key;
            }
        }

        public int MessageId;
        public List<string> DestinationMDNs;
        public string SourceMDN;
        public DateTime LocalTimestamp;
        public DateTime NetworkTimestamp;
        public string MessageStore;

        public string Text;
        public ValidityPeriod ValidityPeriod;
        private readonly object _lockObject = new object();
    }
}
