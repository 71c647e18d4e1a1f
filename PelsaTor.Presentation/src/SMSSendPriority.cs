/*
 * Send priorities numbered 1 to 4; no member is 0, so default(SMSSendPriority) has no name.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum SMSSendPriority
    {
        [XmlEnum("1")]
        Normal = 1, 
        [XmlEnum("2")]
        Interactive,
        [XmlEnum("3")]
        Urgent, 
        [XmlEnum("4")]
        Emergency
    }
}
