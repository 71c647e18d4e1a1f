namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : LocationPromptSwitchTo.
    /// </summary>
    [XmlRoot("locationpromptswitchto")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class LocationPromptSwitchTo : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("locationid")]
        public String LocationidID;

    }
}
