namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    /// <summary>
    /// BluetoothDeviceState
    /// </summary>
    [XmlRoot("bluetoothdevicestate")]
    [Serializable]
    public class BluetoothDeviceState : BaseDeviceState
    {

    }
}
