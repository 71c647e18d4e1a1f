/*
 * Payload under root element vpnprofilesettings that holds a VPN profile's server, domain, user
 * and group credentials, and two integer fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("vpnprofilesettings"), DebuggerStepThrough]
    public class VpnProfileSettings : ParamClass
    {
        [XmlElement("profilename")]
        public string ProfileName;
        [XmlElement("serverip")]
        public string ServerIP;
        [XmlElement("domain")]
        public string Domain;
        [XmlElement("username")]
        public string Username;
        [XmlElement("password")]
        public string Password;
        [XmlElement("groupid")]
        public string GroupID;
        [XmlElement("grouppassword")]
        public string GroupPassword;
        /// <summary>
        /// DeviceType and Flags are plain ints, and this class defines no meaning for their values.
        /// </summary>
        [XmlElement("devicetype")]
        public int DeviceType;
        [XmlElement("flags")]
        public int Flags;
    }
}
