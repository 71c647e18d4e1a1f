/*
 * Records five capability flags for a GPS device, each written as a true or false element under a
 * GPSDeviceCapabilities root.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [XmlRoot("GPSDeviceCapabilities")]
    public class GPSDeviceCapabilities
    : ParamClass
    {
        /// <summary>
        /// Element names here keep their capitals, and XML matching is case-sensitive.
        /// </summary>
        [XmlElement("XTRASupport")]
        public bool XTRASupport;

        [XmlElement("LTOSupport")]
        public bool LTOSupport;

        [XmlElement("AGPSSupport")]
        public bool AGPSSupport;

        [XmlElement("RadioControlSupport")]
        public bool RadioControlSupport;

        [XmlElement("PowerControlSupport")]
        public bool PowerControlSupport;
    }
}
