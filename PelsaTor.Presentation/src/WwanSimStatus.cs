/*
 * Lists the SIM card states of a wireless WAN device, and XmlSerializer writes and reads each one
 * as its decimal number text instead of its member name.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum WwanSimStatus
    {
        /// <summary>
        /// Each XML text equals the member's numeric value, running from 0 through 14.
        /// </summary>
        [XmlEnum("0")]
        SIM_STATUS_OK = 0,
        [XmlEnum("1")]
        SIM_STATUS_DEVICE_LOCKED = 1,
        [XmlEnum("2")]
        SIM_STATUS_NOT_INSERTED = 2,
        [XmlEnum("3")]
        SIM_STATUS_REMOVED = 3,
        [XmlEnum("4")]
        SIM_STATUS_INITIALIZE_FAILURE = 4,
        [XmlEnum("5")]
        SIM_STATUS_GENERAL_FAILURE = 5,
        [XmlEnum("6")]
        SIM_STATUS_LOCKED = 6,
        [XmlEnum("7")]
        SIM_STATUS_PIN1_BLOCKED = 7,
        [XmlEnum("8")]
        SIM_STATUS_PIN2_BLOCKED = 8,
        [XmlEnum("9")]
        SIM_STATUS_PIN1_REJECTED = 9,
        [XmlEnum("10")]
        SIM_STATUS_PIN2_REJECTED = 10,
        [XmlEnum("11")]
        SIM_STATUS_MEP_LOCKED = 11,
        [XmlEnum("12")]
        SIM_STATUS_NETWORK_REJECT = 12,
        [XmlEnum("13")]
        SIM_STATUS_INCOMPATIBLE = 13,
        [XmlEnum("14")]
        SIM_STATUS_UNKNOWN = 14,
        /// <summary>
        /// Alias sharing value 0 with SIM_STATUS_OK, so a status compares equal under either name.
        /// </summary>
        AtLeastOneSimCardFound = SIM_STATUS_OK,
    }
}
