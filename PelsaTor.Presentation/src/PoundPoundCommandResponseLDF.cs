/*
 * Adds no fields; it is PoundPoundCommandResponse under its own root element,
 * poundpoundcommandresponseldf.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [XmlRoot("poundpoundcommandresponseldf")]
  [SMGenerator(ClassMethods = ClassMethods.Parse|ClassMethods.Format)]
  [Cachable]
  [DebuggerStepThrough]
  public class PoundPoundCommandResponseLDF : PoundPoundCommandResponse
  {
  }
}
