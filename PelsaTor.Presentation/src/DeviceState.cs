/*
 * Extends BaseDeviceState with the connected profile, the addresses, a route metric and the
 * connection time; Equals checks the base fields first and then all of these.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// State of a network device: the profile it is connected with and its addresses.
    /// </summary>
    [Serializable]
    public class DeviceState : BaseDeviceState
    {
        [XmlElement("alias")]
        public string Alias;
        [XmlElement("ip")]
        public string IP;
        [XmlElement("ipv6")]
        public string IPv6;
        [XmlElement("gateway")]
        public string Gateway;
        [XmlElement("macaddress")]
        public string MACAddress;
        [XmlElement("dhcp")]
        public bool DHCP;
        [XmlElement("metric")]
        public int Metric;
        /// <summary>Time the connection has lasted, in milliseconds.</summary>
        [XmlElement("time")]
        public long Time;

        public override bool Equals(object obj)
        {
            DeviceState other = obj as DeviceState;
            // base.Equals also requires the exact same runtime type and equal State and StateDesc.
            if (ReferenceEquals(other, null) || !base.Equals(obj)) return false;
            // Time is compared too, so two states that differ only in elapsed connection time are
            // unequal.
            return Alias == other.Alias && IP == other.IP && IPv6 == other.IPv6 && Gateway == other.Gateway &&
                MACAddress == other.MACAddress && DHCP == other.DHCP && Metric == other.Metric && Time == other.Time;
        }

        /// <summary>
        /// Hash of the class name from ParamClass, which is the same for any two equal objects.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
