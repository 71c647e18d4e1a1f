/*
 * Device info under root element gpsdeviceinfo; its fields and equality come from DeviceInfo.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [SMGenerator(ClassMethods = ClassMethods.Format), Serializable, XmlRoot("gpsdeviceinfo")]
    public class GpsDeviceInfo : DeviceInfo
    {
    }
}
