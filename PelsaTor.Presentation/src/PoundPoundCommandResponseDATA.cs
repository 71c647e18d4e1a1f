/*
 * Data response under its own root element that adds no fields; the EVDORevA and Proper responses
 * derive from it.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandresponsedata"), DebuggerStepThrough]
    public class PoundPoundCommandResponseDATA : PoundPoundCommandResponse
    {
    }
}
