/*
 * Holds SMS message counts for one named device, one count per folder, serialized as an XML
 * "smscount" element with a child element for each field.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    [Serializable]
    [XmlRoot("smscount")]
    [System.Diagnostics.DebuggerStepThrough()]
    public class BroadbandSMSCount : ParamClass
    {
        [XmlElement("devicename")]
        public string  DeviceName;
        [XmlElement("unread")]
        public int UnRead;
        [XmlElement("read")]
        public int Read;
        [XmlElement("sent")]
        public int Sent;
        [XmlElement("draft")]
        public int Draft;
        [XmlElement("all")]
        public int All;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when reading
        /// XML, so this must stay.
        /// </summary>
        public BroadbandSMSCount() { }
    }
} 
