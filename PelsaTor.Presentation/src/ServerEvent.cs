/*
 * Notification carrying a string type id and a key, serialized under the serverevent root element.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
    [Serializable]
    [DebuggerStepThrough]
    [XmlRoot("serverevent")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class ServerEvent: SMApplicationNotification {
        [XmlElement("typeid")] public string TypeId;

        [XmlElement("key")] public string Key;

    }}
