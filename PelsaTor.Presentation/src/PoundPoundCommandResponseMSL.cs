/*
 * Answers an MSL command with one flag, mbValidated, written as the mbvalidated element; a new
 * instance reports false until the flag is set or parsed.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Response for : MSL related commands.
    /// </summary>
    [XmlRoot("poundpoundcommandresponsemsl")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Serializable]
    [Cachable]
    public class PoundPoundCommandResponseMSL : PoundPoundCommandResponse
    {
        [XmlElement("mbvalidated")]
        public bool mbValidated;
    }
}
