/*
 * Read-only view of an SMS message: its identity, direction, status, folder, content, sender and
 * recipient numbers, and both local and network timestamps. ISmsController's read and status
 * setters take this interface rather than the concrete message.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public interface ISMSMessage
    {
        int MessageId { get; }
        SmsMessageType MessageType { get; }
        SmsMessageStatus MessageStatus { get; }
        SMSSendPriority Priority { get; }
        SmsMessageFolder MessageFolder { get; }
        string Text { get; }
        string Key { get; }
        List<string> DestinationMDNs { get; }
        string SourceMDN { get; }
        ValidityPeriod ValidityPeriod { get; }
        DateTime LocalTimestamp { get; }
        DateTime NetworkTimestamp { get; }
    }
}
