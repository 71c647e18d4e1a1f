namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Device info under root element wandeviceinfo; its fields and equality come from DeviceInfo.
    /// </summary>
    [SMGenerator(ClassMethods = ClassMethods.Format), Serializable, XmlRoot("wandeviceinfo")]
    public class WanDeviceInfo : DeviceInfo
    {
    }
}
