/*
 * Returns GPS command settings and status: a work mode, several list indexes, and strings for the
 * NMEA and GPS ports, session, card status, speed, direction, position, units between fixes and
 * the user PDE IP. Unlike GpsLocationFix, the position and motion values travel here as strings
 * and are not checked as numbers.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Response for : GPS related commands.
    /// </summary>
    [XmlRoot("poundpoundcommandresponsegps")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Serializable]
    [Cachable]
    public class PoundPoundCommandResponseGPS : PoundPoundCommandResponse
    {
        /// <summary>
        /// Holds the enum's zero value until it is set.
        /// </summary>
        [XmlElement("m_enumgpsworkmode")]
        public GPSWorkModeType m_enumGPSWorkMode;
        /// <summary>
        /// Has no initializer, unlike the fields next to it, but as an int it still starts at 0.
        /// </summary>
        [XmlElement("m_intindexoflistsearchfor2")]
        public int m_intIndexOfListSearchFor2;
        [XmlElement("m_intindexoflistsearchfor1")]
        public int m_intIndexOfListSearchFor1 = 0;
        [XmlElement("m_intindexoflistgpsapplications")]
        public int m_intIndexOfListGPSApplications = 0;
        [XmlElement("m_intindexoflistnmeaport")]
        public int m_intIndexOfListNMEAPort = 0;
        [XmlElement("m_strnmeaport")]
        public string m_strNMEAPort;
        /// <summary>
        /// This element name and those after it up to m_strLatitude keep mixed case. XML names are
        /// case-sensitive, so the exact spelling, such as m_strGPSSession, must match.
        /// </summary>
        [XmlElement("m_strGPSSession")]
        public string m_strGPSSession;
        [XmlElement("m_strGPSPort")]
        public string m_strGPSPort;
        [XmlElement("m_strCardStatus")]
        public string m_strCardStatus;
        [XmlElement("m_strSpeed")]
        public string m_strSpeed;
        [XmlElement("m_strDirection")]
        public string m_strDirection;
        [XmlElement("m_strAttitude")]
        public string m_strAttitude;
        [XmlElement("m_strLongtitude")]
        public string m_strLongtitude;
        [XmlElement("m_strLatitude")]
        public string m_strLatitude;
        [XmlElement("m_strnumofunitsbtwfixes")]
        public string m_strNumOfUnitsBtwFixes;
        [XmlElement("m_strportnumber")]
        public string m_strPortNumber;
        [XmlElement("m_struserpdeip")]
        public string m_strUserPDEIP;
    }
}
