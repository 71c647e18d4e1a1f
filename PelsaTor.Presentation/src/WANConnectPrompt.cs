namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : WANConnectPrompt.
    /// </summary>
    [XmlRoot("wanconnectprompt")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class WANConnectPrompt : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("technologyid")]
        public String TechnologyID;
    }
}
