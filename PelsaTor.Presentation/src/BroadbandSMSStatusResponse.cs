/*
 * Groups a device name, message store, message id and SMS message status into one record that
 * XmlSerializer writes under an smsstatusresponse root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [XmlRoot("smsstatusresponse")]
    [DebuggerStepThrough()]
    public class BroadbandSMSStatusResponse
    : ParamClass
    {
        [XmlElement("devicename")]
        public string DeviceName;

        [XmlElement("messagestore")]
        public string MessageStore;

        [XmlElement("messageid")]
        public int MessageId;

        /// <summary>
        /// The element is named status, not messagestatus, so documents must use that name.
        /// </summary>
        [XmlElement("status")]
        public SMSMessageStatus MessageStatus;
    }
}
