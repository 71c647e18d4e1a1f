/*
 * Base of the poundpound command request and response payloads, giving each one a message type and
 * an action type.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommand"), DebuggerStepThrough]
    public class PoundPoundCommand : ParamClass
    {
        [XmlElement("msgtype")]
        public PoundPoundCommandType msgType;
        [XmlElement("actiontype")]
        public PoundPoundCommandActionType actionType;
    }
}
