/*
 * Maps one SMS record to and from XML through public fields named by XmlElement attributes, and
 * exposes it read-only through ISMSMessage with explicit interface members. Those members read the
 * same fields and turn null strings into empty ones. Key is derived from Folder and MessageID and
 * is kept out of the XML.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Presentation;
using System.Collections.Generic;

namespace PelsaTor.Business.Controllers
{
    public class SmsMessage : ISMSMessage
    {
        /// <summary>
        /// Guards only the one-time creation of _key.
        /// </summary>
        readonly Object _lockObject = new Object();

        [XmlElement("messageType")]
        public SmsMessageType MessageType;

        [XmlElement("messageStatus")]
        public SmsMessageStatus MessageStatus;

        [XmlElement("folder")]
        public SmsMessageFolder Folder;

        [XmlElement("priority")]
        public SMSSendPriority Priority;

        [XmlElement("messageId")]
        public int MessageID;

        /// <summary>
        /// Because XmlElement is applied to a list, each entry is written as its own destinationMDN
        /// element with no wrapping element.
        /// </summary>
        [XmlElement("destinationMDN")]
        public List<string> DestinationMDNs;

        [XmlElement("sourceMDN")]
        public string SourceMDN;

        [XmlElement("LocalTimestamp")]
        public DateTime LocalTimestamp;

        [XmlElement("NetworkTimestamp")]
        public DateTime NetworkTimestamp;

        [XmlElement("messageStore")]
        public string MessageStore;

        [XmlElement("text")]
        public string Text;

        [XmlElement("validityperiod")]
        public ValidityPeriod ValidityPeriod;

        /// <summary>
        /// Cached key. Once it is set it is never recomputed, so changing Folder or MessageID
        /// afterwards leaves Key at its old value.
        /// </summary>
        string _key;
        [XmlIgnore]
        public string Key
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the key exists, and
                // the inner test stops two threads from both building it. The folder is formatted
                // by its enum name, so MessageID 7 gives that name followed by "_7".
                if (string.IsNullOrEmpty(_key))
                {
                    lock (_lockObject)
                    {
                        if (string.IsNullOrEmpty(_key))
                            _key = String.Format("{0}_{1}", Folder, MessageID);
                    }
                }
                return _key;
            }
        }

        [XmlIgnore]
        DateTime ISMSMessage.LocalTimestamp
        {
            get { return LocalTimestamp; }
        }

        [XmlIgnore]
        DateTime ISMSMessage.NetworkTimestamp
        {
            get { return NetworkTimestamp; }
        }

        [XmlIgnore]
        SmsMessageFolder ISMSMessage.MessageFolder
        {
            get { return Folder; }
        }

        [XmlIgnore]
        string ISMSMessage.Text
        {
            // A null Text is reported as an empty string, as are Key and SourceMDN below, so
            // callers need no null check for these three.
            get { return Text ?? string.Empty; }
        }

        [XmlIgnore]
        string ISMSMessage.Key
        {
            get { return Key ?? string.Empty; }
        }

        [XmlIgnore]
        SmsMessageType ISMSMessage.MessageType
        {
            get { return MessageType; }
        }      

        [XmlIgnore]
        SmsMessageStatus ISMSMessage.MessageStatus
        {
            get { return MessageStatus; }
        }

        [XmlIgnore]
        SMSSendPriority ISMSMessage.Priority
        {
            get { return Priority; }
        }

        [XmlIgnore]
        int ISMSMessage.MessageId
        {
            get { return MessageID; }
        }

        [XmlIgnore]
        List<string> ISMSMessage.DestinationMDNs
        {
            // Returns the field's own list, which may be null; a caller that modifies it modifies
            // this message.
            get { return DestinationMDNs; }
        }

        [XmlIgnore]
        string ISMSMessage.SourceMDN
        {
            get { return SourceMDN ?? string.Empty; }
        }

        [XmlIgnore]
        ValidityPeriod ISMSMessage.ValidityPeriod
        {
            get { return ValidityPeriod; }
        }
    }
}
