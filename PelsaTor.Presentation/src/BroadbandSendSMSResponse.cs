/*
 * Notification reporting the outcome of sending an SMS: the device name, a message id kept as a
 * string, and a numeric network error code with its description text.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;


namespace PelsaTor.Presentation
{
    [Serializable]
    [DebuggerStepThrough]
    [XmlRoot("smssendresponse")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class BroadbandSendSMSResponse:SMApplicationNotification
    {
        [XmlElement("devicename")] public string DeviceName;

        [XmlElement("messageid")] public string MessageId;
        [XmlElement("networkerrorcode")] public int NetworkErrorCode;
        [XmlElement("networkerrordesc")] public string NetworkErrorDesc;
    }
}
