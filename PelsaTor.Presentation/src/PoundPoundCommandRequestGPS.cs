/*
 * Adds no fields; it differs from PoundPoundCommandRequest only by its root element and
 * attributes.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [XmlRoot("poundpoundcommandrequestgps")]
  [SMGenerator(ClassMethods = ClassMethods.Parse|ClassMethods.Format)]
  [Cachable]
  [DebuggerStepThrough]
  public class PoundPoundCommandRequestGPS : PoundPoundCommandRequest
  {
  }
}
