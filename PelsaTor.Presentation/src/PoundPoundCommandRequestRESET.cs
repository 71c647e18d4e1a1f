namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;


    /// <summary>
    /// Message object: ## RESET
    /// </summary>
    [XmlRoot("poundpoundcommandrequestreset")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Cachable]
    [Serializable]
    public class PoundPoundCommandRequestRESET : PoundPoundCommandRequest
    {
    }
}
