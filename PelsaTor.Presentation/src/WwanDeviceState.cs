/*
 * Adds mobile-broadband details to the network device state: carrier, roaming, protocol,
 * technology, signal, speed, provider and flags; Equals compares all of them after the base
 * fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("wwandevicestate")]
    public class WwanDeviceState : DeviceState
    {
        [XmlElement("carrier")]
        public string Carrier;
        [XmlElement("roaming")]
        public bool Roaming;
        [XmlElement("protocol")]
        public string Protocol;
        [XmlElement("wwantechnologytype")]
        public WwanTechnologyType WwanTechnologyType;
        [XmlElement("signallevel")]
        public int SignalLevel;
        [XmlElement("signalrssi")]
        public int SignalRSSI;
        /// <summary>
        /// A decimal, so equality ignores trailing zeros and 7.20 equals 7.2.
        /// </summary>
        [XmlElement("mbps")]
        public decimal Mbps;
        [XmlElement("activated")]
        public bool Activated;
        [XmlElement("ens")]
        public bool ENS;
        [XmlElement("doze")]
        public bool Doze;
        [XmlElement("serviceprovider")]
        public string ServiceProvider;
        /// <summary>
        /// Provider XML held as a string, so it is escaped as text inside providerxml.
        /// </summary>
        [XmlElement("providerxml")]
        public string ProviderXML;
        [XmlElement("newtextsms")]
        public bool NewTextSms;

        public override bool Equals(object obj)
        {
            WwanDeviceState other = obj as WwanDeviceState;
            // base.Equals covers the exact type check and every DeviceState and BaseDeviceState
            // field.
            if (ReferenceEquals(other, null) || !base.Equals(obj)) return false;
            // SignalLevel and SignalRSSI are compared exactly, so any change in signal makes two
            // states unequal.
            return Carrier == other.Carrier && Roaming == other.Roaming && Protocol == other.Protocol &&
                WwanTechnologyType == other.WwanTechnologyType && SignalLevel == other.SignalLevel &&
                SignalRSSI == other.SignalRSSI && Mbps == other.Mbps && Activated == other.Activated &&
                ENS == other.ENS && Doze == other.Doze && ServiceProvider == other.ServiceProvider &&
                ProviderXML == other.ProviderXML && NewTextSms == other.NewTextSms;
        }

        /// <summary>
        /// ParamClass hash of the class name; every WwanDeviceState shares one hash, which stays
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
