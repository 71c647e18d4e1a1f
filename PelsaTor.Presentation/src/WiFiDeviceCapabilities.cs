/*
 * Describes a Wi-Fi device's capabilities as ten bool flags plus a list of authentication modes,
 * all under a WiFiDeviceCapabilities root, with element names matched case-sensitively as given.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [XmlRoot("WiFiDeviceCapabilities")]
    public class WiFiDeviceCapabilities
    : ParamClass
    {
        [XmlElement("RadioControlSupport")]
        public bool RadioControlSupport;

        [XmlElement("PowerControlSupport")]
        public bool PowerControlSupport;

        /// <summary>
        /// The three Ext flags below are separate fields, and nothing here clears them when
        /// ExtendedCapabilities is false.
        /// </summary>
        [XmlElement("ExtendedCapabilities")]
        public bool ExtendedCapabilities;

        [XmlElement("ExtMandatoryBSSIDSupport")]
        public bool ExtMandatoryBSSIDSupport;

        [XmlElement("ExtBandSelectionSupport")]
        public bool ExtBandSelectionSupport;

        [XmlElement("ExtRadioMeasurementSupport")]
        public bool ExtRadioMeasurementSupport;

        [XmlElement("Technology80211aSupport")]
        public bool Technology80211aSupport;

        [XmlElement("Technology80211bSupport")]
        public bool Technology80211bSupport;

        [XmlElement("Technology80211gSupport")]
        public bool Technology80211gSupport;

        [XmlElement("Technology80211nSupport")]
        public bool Technology80211nSupport;

        /// <summary>
        /// XmlArray wraps the list in an AuthenticationModes element. With no XmlArrayItem name
        /// given, each item is written as an element named after the WiFiAuthenticationMode type.
        /// </summary>
        [XmlArray("AuthenticationModes")]
        public List<WiFiAuthenticationMode> AuthenticationModes;
    }
}
