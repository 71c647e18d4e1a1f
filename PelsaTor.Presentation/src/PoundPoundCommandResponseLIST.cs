/*
 * Response carrying the command list as one string. Its element name, listofcommands, differs from
 * the field name m_strListOfCommands.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [DebuggerStepThrough]
  [XmlRoot("poundpoundcommandresponselist")]
  [SMGenerator(ClassMethods = ClassMethods.Parse|ClassMethods.Format)]
  [Cachable]
  public class PoundPoundCommandResponseLIST : PoundPoundCommandResponse
  {
    [XmlElement("listofcommands")]
    public string m_strListOfCommands;
  }
}
