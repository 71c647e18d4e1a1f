/*
 * Extends SMApplicationNotification with an event enum, an event string, an alias and an SSID,
 * under a wifievent root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [DebuggerStepThrough()]
    [XmlRoot("wifievent")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    public class WIFIEVENT
    : SMApplicationNotification
    {
        /// <summary>
        /// This child element has the same name as the root, so the output nests wifievent inside
        /// wifievent.
        /// </summary>
        [XmlElement("wifievent")]
        public SMWIFI_EVENTS WIFIEvent;

        [XmlElement("wifieventstr")]
        public string WIFIEventStr;

        [XmlElement("alias")]
        public string Alias;

        [XmlElement("ssid")]
        public string SSID;
    }
}
