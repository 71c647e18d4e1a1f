/*
 * Adds a GPS fix, a satellite count, a COM port and a supported assistance type to the network
 * device state; Equals extends the base comparison with all of them.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("gpsdevicestate")]
    public class GpsDeviceState : DeviceState
    {
        /// <summary>
        /// Kind of assistance data the GPS device supports.
        /// </summary>
        public enum GpsTechnologyType
        {
            /// <summary>
            /// The values are written as the digits 0, 1 and 2 rather than as member names.
            /// </summary>
            [XmlEnum("0")]
            None = 0,
            [XmlEnum("1")]
            XTRA = 1,
            [XmlEnum("2")]
            LTO = 2
        }

        [XmlElement("latitude")]
        public decimal Latitude;
        /// <summary>
        /// The element is named longtitude, and changing the string changes which element is read
        /// and written.
        /// </summary>
        [XmlElement("longtitude")]
        public decimal Longtitude;
        [XmlElement("altitude")]
        public decimal Altitude;
        [XmlElement("lastfixtime")]
        public decimal LastFixTime;
        [XmlElement("satellites")]
        public int Satellites;
        [XmlElement("comport")]
        public string ComPort;
        /// <summary>
        /// Must hold one of the three members; a value without an XmlEnum name cannot be
        /// serialized.
        /// </summary>
        [XmlElement("gpssupportedtypes")]
        public GpsTechnologyType GpsSupportedTypes;

        public override bool Equals(object obj)
        {
            GpsDeviceState other = obj as GpsDeviceState;
            if (ReferenceEquals(other, null) || !base.Equals(obj)) return false;
            // Decimal comparison ignores scale, so a latitude of 1.50 equals one of 1.5.
            return Latitude == other.Latitude && Longtitude == other.Longtitude && Altitude == other.Altitude &&
                LastFixTime == other.LastFixTime && Satellites == other.Satellites && ComPort == other.ComPort &&
                GpsSupportedTypes == other.GpsSupportedTypes;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
