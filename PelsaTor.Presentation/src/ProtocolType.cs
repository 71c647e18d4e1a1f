/*
 * WLAN protocol kinds numbered implicitly 0 to 3, with unknown last; so default(ProtocolType) is
 * p80211bg, not unknown.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum ProtocolType
    {
        [XmlEnum("0")]
        p80211bg,
        [XmlEnum("1")]
        p80211a,
        [XmlEnum("2")]
        p80211abg,
        [XmlEnum("3")]
        unknown
    }
}
