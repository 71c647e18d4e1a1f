/*
 * Notification reporting one error both as a string id and as a CM_ERROR value.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
[Serializable]
[XmlRoot("wwanerror")]
    [DebuggerStepThrough]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class WWANError: SMApplicationNotification {
        [XmlElement("erroridstr")] public string ErrorIDStr;
        [XmlElement("errorid")] public CM_ERROR ErrorID;
    }
}
