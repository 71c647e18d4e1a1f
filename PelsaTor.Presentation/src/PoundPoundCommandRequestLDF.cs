/*
 * Cachable request under root element poundpoundcommandrequestldf that adds the integer
 * m_intSystemIdentificationNumber and the m_strFile string to the request fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandrequestldf"), DebuggerStepThrough, Cachable]
    public class PoundPoundCommandRequestLDF : PoundPoundCommandRequest
    {
        [XmlElement("m_intsystemidentificationnumber")]
        public int m_intSystemIdentificationNumber;
        [XmlElement("m_strfile")]
        public string m_strFile;
    }
}
