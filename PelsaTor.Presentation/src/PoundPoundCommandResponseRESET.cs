/*
 * Adds no fields to PoundPoundCommandResponse; it gives the inherited content its own type and a
 * poundpoundcommandresponsereset root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("poundpoundcommandresponsereset")]
    [DebuggerStepThrough()]
    [Cachable()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    public class PoundPoundCommandResponseRESET
    : PoundPoundCommandResponse
    {
    }
}
