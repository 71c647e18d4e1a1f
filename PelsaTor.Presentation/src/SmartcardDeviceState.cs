/*
 * Adds nothing to BaseDeviceState except a smartcarddevicestate XML root name.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("smartcarddevicestate")]
    public class SmartcardDeviceState
        : BaseDeviceState
    {
    }
}
