/*
 * Numbers the PoundPound command kinds, which run from 0 to 24 in declaration order. Although the
 * enum is marked Flags, the values are sequential, so POUND_POUND_ID | POUND_POUND_AKEY (2 | 3)
 * gives 3, which is POUND_POUND_AKEY itself.
 */
using System;
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    [Flags]
    public enum PoundPoundCommandType
    {
        [XmlEnum("0")]
        UNKNOWN = 0,
        [XmlEnum("1")]
        POUND_POUND_LIST = 1,
        [XmlEnum("2")]
        POUND_POUND_ID = 2,
        [XmlEnum("3")]
        POUND_POUND_AKEY = 3,
        [XmlEnum("4")]
        POUND_POUND_IP = 4,
        [XmlEnum("5")]
        POUND_POUND_RTN = 5,
        [XmlEnum("6")]
        POUND_POUND_RESET = 6,
        [XmlEnum("7")]
        POUND_POUND_GPS = 7,
        [XmlEnum("8")]
        POUND_POUND_ATV = 8,
        [XmlEnum("9")]
        POUND_POUND_DEBUG = 9,
        [XmlEnum("10")]
        POUND_POUND_PRI = 10,
        [XmlEnum("11")]
        POUND_POUND_PRL = 11,
        [XmlEnum("12")]
        POUND_POUND_ERI = 12,
        [XmlEnum("13")]
        POUND_POUND_RPR = 13,
        [XmlEnum("14")]
        POUND_POUND_WEB = 14,
        [XmlEnum("15")]
        POUND_POUND_OTKSL = 15,
        [XmlEnum("16")]
        POUND_POUND_MSL = 16,
        /// <summary>
        /// From here on, the wire text runs three above the value. POUND_POUND_DAT_PROPER is 17 but
        /// is written as "20", so casting the integer 20 yields POUND_POUND_DAT_SETTINGS, whose
        /// text is "23".
        /// </summary>
        [XmlEnum("20")]
        POUND_POUND_DAT_PROPER = 17,
        [XmlEnum("21")]
        POUND_POUND_DAT_PROFILE = 18,
        [XmlEnum("22")]
        POUND_POUND_DAT_MOBILEIP = 19,
        [XmlEnum("23")]
        POUND_POUND_DAT_SETTINGS = 20,
        [XmlEnum("24")]
        POUND_POUND_DAT_EVDOREVA = 21,
        [XmlEnum("25")]
        POUND_POUND_DATA = 22,
        // Names the callers use; the two new commands go on with the wire texts after "25".
        List = POUND_POUND_LIST, PPC_RESET = POUND_POUND_RESET, PP_RESET = POUND_POUND_RESET,
        /// <summary>
        /// Each alias takes the value of the member it names; for example, PPC_MSL is 16 and
        /// DATAEVDORevA is 21.
        /// </summary>
        POUNDPOUNDCOMMAND_TYPE_DEBUG = POUND_POUND_DEBUG, ENUM_PRL = POUND_POUND_PRL, ENUM_ERI = POUND_POUND_ERI,
        PPC_MSL = POUND_POUND_MSL, DATA_PROPER = POUND_POUND_DAT_PROPER, PN_InteractDATAProf = POUND_POUND_DAT_PROFILE,
        PN_InteractDATASettings = POUND_POUND_DAT_SETTINGS, DATAEVDORevA = POUND_POUND_DAT_EVDOREVA,
        /// <summary>
        /// PPC_LDF and PP_COMMANDTYPE_SW_COMMIT continue the value sequence at 23 and 24, while
        /// their texts keep the offset of three; PP_LDF is an alias equal to 23.
        /// </summary>
        [XmlEnum("26")]
        PPC_LDF = 23, PP_LDF = PPC_LDF,
        [XmlEnum("27")]
        PP_COMMANDTYPE_SW_COMMIT = 24

    }
}
