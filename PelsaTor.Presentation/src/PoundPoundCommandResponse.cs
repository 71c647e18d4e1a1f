/*
 * Response form of the poundpound command, which gives a CommandStatus, an integer error code and
 * an error message beside the type fields.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandresponse"), DebuggerStepThrough]
    public class PoundPoundCommandResponse : PoundPoundCommand
    {
        [XmlElement("processstatus")]
        public CommandStatus processStatus;
        [XmlElement("errorcode")]
        public int errorCode;
        [XmlElement("errormessage")]
        public string errorMessage;
    }
}
