/*
 * Extends PoundPoundCommandRequest with debug settings: a string of dynamic content, a checked
 * protocol group number, and seven int indexes into selection lists. Each element is named after
 * its field in lowercase.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [XmlRoot("poundpoundcommandrequestdebug")]
  [SMGenerator(ClassMethods = ClassMethods.Parse|ClassMethods.Format)]
  [Cachable]
  [DebuggerStepThrough]
  public class PoundPoundCommandRequestDEBUG : PoundPoundCommandRequest
  {
    [XmlElement("m_strlistofdynamiccontent")]
    public string m_strListOfDynamicContent;

    [XmlElement("m_intprotocolgroupchecked")]
    public int m_intProtocolGroupChecked;

   

    /// <summary>
    /// The index fields hold positions in lists not defined here, and this class checks no range on
    /// them.
    /// </summary>
    [XmlElement("m_intindexoflistaccessoverloadclass")]
    public int m_intIndexOfListAccessOverloadClass;

    [XmlElement("m_intindexoflistbandselection")]
    public int m_intIndexOfListBandSelection;

    [XmlElement("m_intindexoflistmodeiptype")]
    public int m_intIndexOfListModeIPType;

    [XmlElement("m_intindexoflistmodeselection")]
    public int m_intIndexOfListModeSelection;

    [XmlElement("m_intindexoflistsystemselection")]
    public int m_intIndexOfListSystemSelection;

    [XmlElement("m_intindexoflistprotocolrevision")]
    public int m_intIndexOfListProtocolRevision;

    [XmlElement("m_intindexoflistoption")]
    public int m_intIndexOfListOption;
  }
}
