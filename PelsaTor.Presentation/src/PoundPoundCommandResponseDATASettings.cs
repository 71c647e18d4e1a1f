/*
 * Extends PoundPoundCommandResponseDATA with eighteen string fields, each written as a child
 * element after the inherited ones under a poundpoundcommandresponsedatasettings root. Every value
 * is kept as text, so numbers are carried as written, with no parsing or range check here.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    [DebuggerStepThrough()]
    [XmlRoot("poundpoundcommandresponsedatasettings")]
    [Cachable()]
    public class PoundPoundCommandResponseDATASettings
        : PoundPoundCommandResponseDATA
    {
        [XmlElement("m_strnam")]
        public string m_strNam;

        [XmlElement("m_straccessoverloadclass")]
        public string m_strAccessOverloadClass;

        [XmlElement("m_strslotcycleindex")]
        public string m_strSlotCycleIndex;

        [XmlElement("m_strstationclassmark")]
        public string m_strStationClassMark;

        /// <summary>
        /// A null string is left out of the serialized XML, and on reading, a missing element
        /// leaves the field null.
        /// </summary>
        [XmlElement("m_strlockcode")]
        public string m_strLockCode;

        [XmlElement("m_strids")]
        public string m_strIDs;

        [XmlElement("m_strreghomesid")]
        public string m_strRegHomeSID;

        /// <summary>
        /// Unlike the other element names in this class, this one keeps capitals. XML names match
        /// case-sensitively, so a document must spell it exactly m_strRegForeignSID to fill the
        /// field.
        /// </summary>
        [XmlElement("m_strRegForeignSID")]
        public string m_strRegForeignSID;

        [XmlElement("m_strregforeignnid")]
        public string m_strRegForeignNID;

        [XmlElement("m_strmobilecountrycode")]
        public string m_strMobileCountryCode;

        [XmlElement("m_strimsi_5")]
        public string m_strIMSI_5;

        [XmlElement("m_strimsi_11_12")]
        public string m_strIMSI_11_12;

        [XmlElement("m_strrtn")]
        public string m_strRTN;

        [XmlElement("m_strhardwareid")]
        public string m_strHardwareID;

        [XmlElement("m_strfirmwareversion")]
        public string m_strFirmwareVersion;

        [XmlElement("m_stresnashexvalue")]
        public string m_strESNAsHexValue;

        [XmlElement("m_strprlversion")]
        public string m_strPRLVersion;

        [XmlElement("m_strmobileid")]
        public string m_strMobileID;
    }
}
