/*
 * Read (0) or unread (1) state of a message, in this enum's own numbering.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum SMSMessageStatus
    {
        [XmlEnum("0")]
        Read,
        [XmlEnum("1")]
        Unread
    }
}
