/*
 * Notification that the active location changed, carrying the new location ID and the ID it
 * replaced as the locationid and previouslocationid elements.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : LocationChangedEvent.
    /// </summary>
    [XmlRoot("locationchanged")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class LocationChangedEvent : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("locationid")]
        public String LocationID;
        /// <summary>
        /// Stays null when no previouslocationid element is present.
        /// </summary>
        [XmlElement("previouslocationid")]
        public String PreviousLocationID;
    }
}
