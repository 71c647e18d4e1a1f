/*
 * Extends the DATA command request with one profile's settings. These are its index, the
 * reverse-tunnelling, enable and make-active flags, and string values named after the user NAI,
 * the AAA and HA shared secrets, the SPIs and the home and HA addresses. Every field maps to its
 * own name in lower case as an element under poundpoundcommandrequestdataprofile.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Request class for : DATA related commands.
    /// </summary>
    
    [XmlRoot("poundpoundcommandrequestdataprofile")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Cachable]
    [Serializable]
    public class PoundPoundCommandRequestDATAProfile : PoundPoundCommandRequestDATA
    {
        #region Public Data Members
        /// <summary>
        /// A new instance points at index 0 with all flags false, and every string field stays null
        /// until it is set or parsed.
        /// </summary>
        [XmlElement("m_intprofileindex")]
        public int m_intProfileIndex = 0;
        [XmlElement("mbreversetunnelling")]
        public bool mbReverseTunnelling = false;
        [XmlElement("m_strusernai")]
        public string m_strUserNAI;
        [XmlElement("m_straaasharedsecret")]
        public string m_strAAASharedSecret;
        [XmlElement("m_straaaspi")]
        public string m_strAAASPI;
        [XmlElement("m_strhaspi")]
        public string m_strHASPI;
        [XmlElement("m_strhomeaddress")]
        public string m_strHomeAddress;
        [XmlElement("m_strprimaryhaaddress")]
        public string m_strPrimaryHAAddress;
        [XmlElement("m_strsecondaryhaaddress")]
        public string m_strSecondaryHAAddress;
        [XmlElement("m_strhasecret")]
        public string m_strHASecret;
        [XmlElement("mbtoenableprofile")]
        public bool mbToEnableProfile = false;
        [XmlElement("mbtomakeprofileactive")]
        public bool mbToMakeProfileActive = false;
        #endregion            
    }
}
