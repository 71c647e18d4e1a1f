/*
 * Extends PoundPoundCommandResponse with debug data: three strings holding lists and a
 * classification, a checked protocol group number, and seven integers named as indexes into option
 * lists. Element names are the field names lowercased, with their m_ prefixes kept.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("poundpoundcommandresponsedebug"), DebuggerStepThrough, Cachable]
    [SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
    public class PoundPoundCommandResponseDEBUG : PoundPoundCommandResponse
    {
        /// <summary>
        /// XmlSerializer leaves a null string field out of the XML instead of writing an empty
        /// element.
        /// </summary>
        [XmlElement("m_strlistofservicepilots")]
        public string m_strListOfServicePilots;
        [XmlElement("m_strpilotclassification")]
        public string m_strPilotClassification;
        [XmlElement("m_strlistofdynamiccontent")]
        public string m_strListOfDynamicContent;
        /// <summary>
        /// Integers are value types, so they are always written; an unset one appears as 0.
        /// </summary>
        [XmlElement("m_intprotocolgroupchecked")]
        public int m_intProtocolGroupChecked;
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
