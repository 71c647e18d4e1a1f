/*
 * Notification reporting a Wi-Fi connection's current signal level, link speed, bytes sent and
 * received, and session time.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using PelsaTor.Common;

    /// <summary>
    /// Wi-Fi connection state change notification.
    /// </summary>
    [XmlRoot("wificonnectionstatechanged")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class WifiConnectionStateChanged : SMApplicationNotification
    {
        [XmlElement("signallevel")]
        public Int32 SignalLevel;
        [XmlElement("linkspeed")]
        public Int32 LinkSpeed;
        /// <summary>
        /// The byte counters are unsigned 64-bit values, so they cannot go negative and can hold
        /// totals far beyond the Int32 range used by the other fields.
        /// </summary>
        [XmlElement("bytessent")]
        public UInt64 BytesSent;
        [XmlElement("bytesreceived")]
        public UInt64 BytesReceived;
        [XmlElement("sessiontime")]
        public Int32 SessionTime;
    }
}
