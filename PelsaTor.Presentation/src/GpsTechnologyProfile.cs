/*
 * Describes GPS settings read from and written to XML under a "gps" root: mode, enabled and
 * autostart flags, and the assisted-GPS server address and port. Its Type always reports
 * TechnologyType.Gps.
 */
using System;
using System.Xml.Serialization;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRoot("gps"),Cachable]
    [SMGenerator(ClassMethods=ClassMethods.Empty | ClassMethods.Cloneable)]
    [System.Diagnostics.DebuggerStepThrough]
    public class GpsTechnologyProfile : TechnologyProfile
    {
        [XmlElement("mode")]
        public string Mode;
        [XmlElement("enabled")]
        public bool Enabled;
        [XmlElement("autostart")]
        public bool AutoStart;
        [XmlElement("agpsserverip")]
        public string AGPSServerIP;
        [XmlElement("agpsserverport")]
        public int AGPSServerPort;

        /// <summary>
        /// Type is computed rather than stored, so XmlIgnore keeps the serializer from writing it
        /// or expecting it in input.
        /// </summary>
        [XmlIgnore]
        public override PelsaTor.Common.TechnologyType Type
        {
            get
            {
                return PelsaTor.Common.TechnologyType.Gps;
            }
        }
    }
}
