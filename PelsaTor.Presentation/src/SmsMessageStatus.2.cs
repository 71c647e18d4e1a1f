/*
 * Message status flags numbered from 1. Pending is 3, equal to Unread | Read. Read here is 2,
 * while SMSMessageStatus.Read is 0, so casting between the two enums changes the meaning.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum SmsMessageStatus
    {
        [XmlEnum("1")]
        Unread = 0x001,
        [XmlEnum("2")]
        Read = 0x002,
        [XmlEnum("3")]
        Pending = 0x003,
        [XmlEnum("4")]
        Sent = 0x004,
        RECEIVED_UNREAD = Unread, RECEIVED_READ = Read
    }    
}
