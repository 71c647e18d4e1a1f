/*
 * Reuses CState's counters with no extra fields, under the root element wancstate.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
  [Serializable]
  [XmlRoot("wancstate")]
  [SMGenerator(ClassMethods = ClassMethods.Format)]
  [DebuggerStepThrough]
  public class WanCState: CState {
   }
}
