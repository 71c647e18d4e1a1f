/*
 * Parameter class naming one SMS to delete by its status type, its message store and an integer
 * id, each mapped to its own XML element under smsdelete.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable]
    [SMGenerator(ClassMethods = ClassMethods.Parse)]
    [DebuggerStepThrough]
    [XmlRoot("smsdelete")]
    public class BroadbandDeleteSMS : ParamClass
    {
        [XmlElement("smstype")] public SmsMessageStatus MessageStatus;
        [XmlElement("messagestore")] public string MessageStore;
        [XmlElement("messageid")] public int MessageId;
    }
}
