/*
 * One connection-log record: the technology type used, the connect time, an IP string, and
 * unsigned 64-bit duration, bytes-in and bytes-out counts, serialized under connectionlogentry.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation {

  [Serializable]
  [XmlRootAttribute("connectionlogentry")]
  [SMGenerator(ClassMethods = ClassMethods.Format)]
  public class ConnectionLogEntry: ParamClass {
    [XmlElement("ctype")] public TechnologyType ConnecctionType;

    [XmlElement("connecttime")] public DateTime ConnectTime;

    [XmlElement("ip")] public string IP;

    [XmlElement("duration")] public ulong Duration;

    [XmlElement("bytesin")] public ulong BytesIn;

    [XmlElement("bytesout")] public ulong BytesOut;
  }
}
