/*
 * CState holds unsigned 64-bit byte totals in and out plus an int time. LanCState extends it with
 * a BSSID string under the root element lancstate.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
  
  [Serializable]
  public class CState: ParamClass {
    [XmlElement("bin")] public ulong BytesIn;

    [XmlElement("bout")] public ulong BytesOut;

    [XmlElement("time")] public int Time;
  }


  [Serializable]
  [XmlRoot("lancstate")]
  [DebuggerStepThrough]
  [SMGenerator(ClassMethods = ClassMethods.Format)]
  public class LanCState: CState {
    [XmlElement("bssid")] public string BSSID;
  }
}
