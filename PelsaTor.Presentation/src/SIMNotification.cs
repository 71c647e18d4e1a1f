/*
 * Notification carrying PIN and PUK strings, serialized under the simnotification root element.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation {
  [Serializable]
  [XmlRoot("simnotification")]
  [SMGenerator(ClassMethods = ClassMethods.vFormat)]
  [DebuggerStepThrough]
  public class SIMNotification: SMApplicationNotification {
    [XmlElement("pin")] public string PIN;
    [XmlElement("puk")] public string PUK;
  }
}
