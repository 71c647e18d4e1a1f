/*
 * Adds one carriersettingtype string to CarrierSettings; the inherited fields are written first,
 * then this one, under a carriersettingrequest root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("carriersettingrequest")]
    [DebuggerStepThrough()]
    [Cachable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    public class CarrierSettingRequest
    : CarrierSettings
    {
        [XmlElement("carriersettingtype")]
        public string carrierSettingType;
    }
}
