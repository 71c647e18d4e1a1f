/*
 * Request form of the poundpound command, which adds an unlock code, a check code and a validated
 * flag to the type fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandrequest"), DebuggerStepThrough]
    public class PoundPoundCommandRequest : PoundPoundCommand
    {
        [XmlElement("unlockcode")]
        public string unlockCode;
        [XmlElement("checkcode")]
        public string checkCode;
        [XmlElement("bcodevalidated")]
        public bool bcodeValidated;
    }
}
