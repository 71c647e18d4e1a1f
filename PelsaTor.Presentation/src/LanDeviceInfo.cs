/*
 * Device info under root element landeviceinfo; its fields and equality come from DeviceInfo.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [SMGenerator(ClassMethods = ClassMethods.Format), Serializable, XmlRoot("landeviceinfo")]
    public class LanDeviceInfo : DeviceInfo
    {
    }
}
