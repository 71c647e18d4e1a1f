namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : LocationPromptAddNew.
    /// </summary>
    [XmlRoot("locationpromptaddnew")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class LocationPromptAddNew : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("technologyid")]
        public String TechnologyID;
    }
}
