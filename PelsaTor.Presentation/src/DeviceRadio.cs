/*
 * Carries a request to switch a radio on or off: Enable holds the wanted state and TechnologyType
 * selects which technology it applies to, both as child elements of deviceradio.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Set Device radio status.
    /// </summary>
    [XmlRoot("deviceradio")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [Serializable]
    public class DeviceRadio : ParamClass
    {
        [XmlElement("enable")]
        public Boolean Enable;

        [XmlElement("technologytype")]
        public PelsaTor.Common.TechnologyType TechnologyType;
    }
}
