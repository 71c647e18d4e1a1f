/*
 * Cachable data request under its own root element that adds m_strAccessOverloadClass to the
 * inherited fields, whose m_bStandaloneRequest flag starts as true.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandrequestdatasettings"), DebuggerStepThrough, Cachable]
    public class PoundPoundCommandRequestDATASettings : PoundPoundCommandRequestDATA
    {
        [XmlElement("m_straccessoverloadclass")]
        public string m_strAccessOverloadClass;
    }
}
