namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandrequestdata"), DebuggerStepThrough]
    public class PoundPoundCommandRequestDATA : PoundPoundCommandRequest
    {
        /// <summary>True unless the request is one of a batch that a later commit saves.</summary>
        [XmlElement("mbstandalonerequest")]
        public bool m_bStandaloneRequest = true;
    }
}
