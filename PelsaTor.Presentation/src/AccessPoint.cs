/*
 * Holds one wireless access point's attributes as public fields, which XmlSerializer writes as
 * child elements of an accesspoint root in declaration order, after any fields inherited from
 * ParamClass.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [XmlRoot("accesspoint")]
    public class AccessPoint
    : ParamClass
    {
        [XmlElement("ssid")]
        public string SSID;

        [XmlElement("bssid")]
        public string BSSID;

        /// <summary>
        /// Enum fields such as this one, Authentication and Encryption are written as member names,
        /// and an unrecognised name makes deserialization throw.
        /// </summary>
        [XmlElement("networktype")]
        public NetworkType NetworkType;

        /// <summary>
        /// Numeric fields missing from incoming XML keep the default 0, so a 0 here looks the same
        /// as an absent value.
        /// </summary>
        [XmlElement("rssi")]
        public int RSSI;

        [XmlElement("channel")]
        public int Channel;

        [XmlElement("frequency")]
        public int Frequency;

        [XmlElement("typelist80211")]
        public string TypeList80211;

        [XmlElement("connected")]
        public bool Connected;

        [XmlElement("authentication")]
        public AuthenticationMode Authentication;

        [XmlElement("encryption")]
        public EncryptionMethod Encryption;

        [XmlElement("shared")]
        public bool Shared;

        [XmlElement("rate")]
        public int Rate;
    }
}
