/*
 * Describes what a device supports (flags, model, and whether Wi-Fi catcher and hardware switch
 * are supported) as an XML "systemconfiguration" element. The bool constructor can preset flags
 * and model; otherwise every field keeps its type default.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [Serializable]
    [XmlRoot("systemconfiguration")]
    public class SystemConfiguration : ParamClass
    {
        [XmlElement("deviceflags")]
        public DeviceFlags DeviceFlags;

        [XmlElement("model")]
        public DeviceModel Model;

        [XmlElement("wificatcher")]
        public bool WifiCatcherSupport;

        [XmlElement("hardwareswitch")]
        public bool HardwareSwitchSupport;

        /// <summary>
        /// Used by XmlSerializer; it leaves DeviceFlags at its zero value and both support booleans
        /// false.
        /// </summary>
        public SystemConfiguration() { }
        public SystemConfiguration(bool setDefaultValue)
        {
            // When false, the object ends up the same as one built with the parameterless
            // constructor.
            if (setDefaultValue)
            {
                // The four flags are joined with a bitwise OR, so all four are set in the one
                // value.
                DeviceFlags = DeviceFlags.Gps | DeviceFlags.Wwan | DeviceFlags.Btuetooth | DeviceFlags.Wlan;
                Model = DeviceModel.Unknown;
            }
        }
    }
}
