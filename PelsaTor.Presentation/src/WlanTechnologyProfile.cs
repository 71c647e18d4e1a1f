/*
 * WLAN connection profile under root element wlan, which adds infrastructure mode, authentication,
 * encryption and a pre-logon flag to the profile fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("wlan"), DebuggerStepThrough, Cachable]
    public class WlanTechnologyProfile : TechnologyProfile
    {
        [XmlElement("infrastructure")]
        public bool Infrastructure;
        [XmlElement("authenticationmode")]
        public string AuthenticationMode;
        [XmlElement("encryptionmethod")]
        public string EncryptionMethod;
        [XmlElement("prelogon")]
        public bool PreLogon;

        /// <summary>
        /// Fixed to Wlan and ignored by the serializer, so the technology comes from the class, not
        /// from the XML.
        /// </summary>
        [XmlIgnore]
        public override TechnologyType Type
        {
            get { return TechnologyType.Wlan; }
        }
    }
}
