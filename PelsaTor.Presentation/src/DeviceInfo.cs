/*
 * Equals requires the exact same runtime type, so a GpsDeviceInfo never equals a WanDeviceInfo
 * that holds the same values.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Hardware details of a device, answered to GetDeviceInfo.
    /// </summary>
    [Serializable]
    public class DeviceInfo : ParamClass
    {
        [XmlElement("devicename")]
        public string DeviceName;
        [XmlElement("manufacturer")]
        public string Manufacturer;
        [XmlElement("model")]
        public string Model;
        [XmlElement("firmware")]
        public string Firmware;
        [XmlElement("devicetype")]
        public string DeviceType;
        [XmlElement("driver")]
        public string Driver;
        [XmlElement("chipset")]
        public string Chipset;

        public override bool Equals(object obj)
        {
            DeviceInfo other = obj as DeviceInfo;
            if (ReferenceEquals(other, null) || other.GetType() != GetType()) return false;
            // DeviceType, Driver and Chipset are left out, so two infos that differ only in those
            // fields count as equal.
            return DeviceName == other.DeviceName && Manufacturer == other.Manufacturer && Model == other.Model &&
                Firmware == other.Firmware;
        }

        /// <summary>
        /// Uses ParamClass's hash of the class name, so equal objects, which always share a type,
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
