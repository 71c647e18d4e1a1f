/*
 * Adds no fields to PoundPoundCommandRequest; it gives the same content its own type and a
 * poundpoundcommandrequestrtn root.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("poundpoundcommandrequestrtn")]
    [Cachable()]
    [DebuggerStepThrough()]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    public class PoundPoundCommandRequestRTN
        : PoundPoundCommandRequest
    {
    }
}
