/*
 * Holds a flat set of radio and packet-session status values: a few text values such as the
 * service, call control state and IP address, and integers for signal, roaming, channel, network
 * identifiers, packet zone and an error code. Each is written as a lowercase child element of
 * poundpounddebugcommon.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("poundpounddebugcommon")]
    [SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
    public class PoundPoundDebugCommon : ParamClass
    {
        [XmlElement("service")]
        public string Service;
        [XmlElement("signalstrength")]
        public int SignalStrength;
        [XmlElement("roamindicator")]
        public int RoamIndicator;
        [XmlElement("channel")]
        public int Channel;
        [XmlElement("rssi")]
        public int RSSI;
        [XmlElement("sid")]
        public int SID;
        [XmlElement("nid")]
        public int NID;
        [XmlElement("packetzoneid")]
        public int PacketZoneId;
        [XmlElement("packetcallctlstate")]
        public string PacketCallCtlState;
        [XmlElement("miperrorcode")]
        public int MIPErrorCode;
        /// <summary>
        /// The address is kept as text and is not parsed or checked here.
        /// </summary>
        [XmlElement("ipaddress")]
        public string IPAddress;
    }
}
