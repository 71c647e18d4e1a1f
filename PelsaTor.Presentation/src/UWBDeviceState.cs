namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    /// <summary>
    /// UWBDeviceState
    /// </summary>
    [XmlRoot("uwbdevicestate")]
    [Serializable]
    public class UWBDeviceState : BaseDeviceState
    {

    }
}
