/*
 * Bit flags naming wireless WAN technologies, where XmlSerializer writes a combined value as its
 * members' numbers separated by spaces, so GSM plus GPRS becomes "1 2".
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum WwanTechnologyType
    {
        [XmlEnum("0")]
        Unknown = 0,
        [XmlEnum("1")]
        GSM = 1,
        [XmlEnum("2")]
        GPRS = 2,
        [XmlEnum("4")]
        EDGE = 4,
        [XmlEnum("8")]
        CDMA = 8,
        [XmlEnum("16")]
        HSDPA = 16,
        [XmlEnum("32")]
        IXRTT = 32,
        [XmlEnum("64")]
        EVDO = 64,
        [XmlEnum("128")]
        UMTS = 128,
        /// <summary>
        /// These aliases reuse the bits above, for example Hspa equals HSDPA.
        /// </summary>
        Undefined = Unknown, Gprs = GPRS, Edge = EDGE, Cdma = CDMA, Hspa = HSDPA, Cdma1x = IXRTT, CdmaEvDo = EVDO,
        Umts = UMTS,
    }
}
