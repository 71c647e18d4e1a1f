/*
 * Records a WWAN device's feature support as twenty-four bool flags, each written as a true or
 * false child element under a WWANDeviceCapabilities root. The flags are independent fields:
 * nothing here ties the SIM contact read, add, edit and delete flags to
 * SIMContactManagementSupport, or links the authentication flags to each other.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("WWANDeviceCapabilities")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    public class WWANDeviceCapabilities
    : ParamClass
    {
        /// <summary>
        /// A flag whose element is missing from incoming XML reads as false, the bool default, so
        /// absence and lack of support look the same.
        /// </summary>
        [XmlElement("RadioControlSupport")]
        public bool RadioControlSupport;

        [XmlElement("PowerControlSupport")]
        public bool PowerControlSupport;

        [XmlElement("FirmwareSwitchingSupport")]
        public bool FirmwareSwitchingSupport;

        [XmlElement("SIMContactManagementSupport")]
        public bool SIMContactManagementSupport;

        [XmlElement("GPSSupport")]
        public bool GPSSupport;

        [XmlElement("DeviceActivationSupport")]
        public bool DeviceActivationSupport;

        /// <summary>
        /// The element name must match incoming XML exactly, so changing this spelling would stop
        /// existing documents from filling the field.
        /// </summary>
        [XmlElement("HardwareRemovabilitiySupport")]
        public bool HardwareRemovabilitiySupport;

        [XmlElement("SIMContactEditSupport")]
        public bool SIMContactEditSupport;

        [XmlElement("SIMContactAddSupport")]
        public bool SIMContactAddSupport;

        [XmlElement("SIMContactDeleteSupport")]
        public bool SIMContactDeleteSupport;

        [XmlElement("SIMContactReadSupport")]
        public bool SIMContactReadSupport;

        [XmlElement("SIMSecuritySupport")]
        public bool SIMSecuritySupport;

        [XmlElement("SIMMultiSubscriptionSupport")]
        public bool SIMMultiSubscriptionSupport;

        [XmlElement("SMSSupport")]
        public bool SMSSupport;

        [XmlElement("SMSNLESupport")]
        public bool SMSNLESupport;

        [XmlElement("SMSUnicodeSupport")]
        public bool SMSUnicodeSupport;

        [XmlElement("GSMSupport")]
        public bool GSMSupport;

        [XmlElement("CDMASupport")]
        public bool CDMASupport;

        [XmlElement("SMSMultipartSupport")]
        public bool SMSMultipartSupport;

        /// <summary>
        /// MSCHAP and MSCHAPv2 are separate flags and elements, and setting one leaves the other
        /// unchanged.
        /// </summary>
        [XmlElement("MSCHAPSupport")]
        public bool MSCHAPSupport;

        [XmlElement("PAPSupport")]
        public bool PAPSupport;

        [XmlElement("MSCHAPv2Support")]
        public bool MSCHAPv2Support;

        [XmlElement("CHAPSupport")]
        public bool CHAPSupport;

        [XmlElement("AuthNoneSupport")]
        public bool AuthNoneSupport;
    }
}
