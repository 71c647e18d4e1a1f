/*
 * Connection notification under root element lanconnectionstatechanged that adds the IP address,
 * gateway and DHCP state to Connected and Alias.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("lanconnectionstatechanged")]
    [SMGenerator(ClassMethods=ClassMethods.vFormat)]
    public class LanConnectionStateChanged : ConnectionStateChanged
    {
        [XmlElement("ipaddress")]
        public string IPAddress;
        [XmlElement("gateway")]
        public string Gateway;
        [XmlElement("dhcpenabled")]
        public bool DHCPEnabled;
    }
}
