/*
 * Notification holding one GPS position fix, sent as a gpseventfix element. Position, velocities,
 * heading and fix time are decimal fields, while satellite count and uncertainty are whole
 * numbers. None of the fields has an initializer, so any value that is not set reads as zero.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using PelsaTor.Common;
    /// <summary>
    /// Response: GpsLocationFix.
    /// </summary>
    [XmlRoot("gpseventfix")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class GpsLocationFix : SMApplicationNotification
    {
        #region Public Data Members
        /// <summary>
        /// The element name is spelled lattitude, and senders and readers must use exactly that
        /// spelling to match.
        /// </summary>
        [XmlElement("lattitude")]
        public decimal Lattitude;
        [XmlElement("longitude")]
        public decimal Longitude;
        [XmlElement("altitude")]
        public decimal Altitude;
        [XmlElement("horzvelocity")]
        public decimal HorzVelocity;
        [XmlElement("vertvelocity")]
        public decimal VertVelocity;
        [XmlElement("heading")]
        public decimal Heading;
        [XmlElement("lastfixtime")]
        public decimal LastFixTime;
        [XmlElement("numsatellites")]
        public int NumSatellites;
        [XmlElement("uncertainty")]
        public int Uncertainty;
        #endregion
    }
}
