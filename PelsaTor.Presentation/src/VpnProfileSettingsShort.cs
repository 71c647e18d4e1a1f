/*
 * Carries only a VPN profile name string, serialized under the vpnprofilesettingsshort root
 * element.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
    [Serializable]
    [XmlRoot("vpnprofilesettingsshort")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    [DebuggerStepThrough]
    public class VpnProfileSettingsShort: ParamClass {
        [XmlElement("profilename")] public string ProfileName;
    }
}
