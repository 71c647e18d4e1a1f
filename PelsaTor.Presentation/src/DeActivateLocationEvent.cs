namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : DeActivateLocationEvent.
    /// </summary>
    [XmlRoot("deactivatelocation")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class DeActivateLocationEvent : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        ///</summary>
        [XmlElement("locationid")]
        public String LocationID;
    }
}
