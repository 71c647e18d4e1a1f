using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The numbers count up from 0 to 8, but the XML texts are powers of two. The serialized form
    /// therefore differs from a cast to int.
    /// </summary>
    [Flags]
    public enum PoundPoundDATAProtocolSubType
    {       
        [XmlEnum("0")]
        UNKNOWN = 0,                                // Unknown
        [XmlEnum("1")]
        SUBTYPE2PHYSICAL_LAYER = 1,                 // Subtype 2 physical layer 
        [XmlEnum("2")]
        ENHANCED_CCMAC = 2,                         // Enhanced CC MAC 
        [XmlEnum("4")]
        ENHANCED_ACMAC = 3,                         // Enhanced AC MAC
        [XmlEnum("8")]
        ENHANCED_FTCMC = 4,                         // Enhanced FTC MAC
        [XmlEnum("16")]
        SUBTYPE1_RTCMAC = 5,                        // Subtype 1 RTC MAC
        [XmlEnum("32")]
        SUBTYPE3_RTCMAC = 6,                        // Subtype 3 RTC MAC  
        [XmlEnum("64")]
        ENHANCED_IDLE = 7,                          // Enhanced IDLE
        [XmlEnum("128")]
        GENERIC_MULTIMODE_CAPABLE_DISC_PORT = 8 
    }
}
