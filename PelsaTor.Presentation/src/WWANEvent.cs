/*
 * Extends SMApplicationNotification with an event id string, a ConnectionManagerEvent value, and a
 * number and a string parameter, under a wwanevent root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("wwanevent")]
    [DebuggerStepThrough()]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class WWANEvent
    : SMApplicationNotification
    {
        [XmlElement("eventidstr")]
        public string EventIDStr;

        /// <summary>
        /// Written as the enum member name; an unknown name makes deserialization throw.
        /// </summary>
        [XmlElement("eventid")]
        public ConnectionManagerEvent EventID;

        [XmlElement("numberparam")]
        public int NumberParam;

        [XmlElement("stringparam")]
        public string StringParam;
    }
}
