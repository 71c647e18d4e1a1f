/*
 * Parameter class pairing a release flag with the TechnologyType it applies to, serialized under
 * the devicerelease root element.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation {
  [Serializable]
  [XmlRoot("devicerelease")]
  [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
  public class DeviceRelease: ParamClass {
    [XmlElement("release")] public bool Release;
    [XmlElement("technologytype")] public TechnologyType TechnologyType;
  }
}
