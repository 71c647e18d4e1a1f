using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Enum for SMS stauts types.
    /// </summary>
    [FlagsAttribute]
    public enum SMSMessageType
    {
        /// <summary>
        /// Message is unread.
        /// </summary>
        [XmlEnum("1")]
        UnRead = 1,

        /// <summary>
        /// Message is read.
        /// </summary>
        [XmlEnum("2")]
        Read = 2,

        /// <summary>
        /// Message is sent.
        /// </summary>
        [XmlEnum("4")]
        Sent = 4,

        /// <summary>
        /// Message is in draft.
        /// </summary>
        [XmlEnum("8")]
        Draft = 8,

        /// <summary>
        /// Other mssage type.
        /// </summary>
        [XmlEnum("16")]
        Specific = 16
    }
}
