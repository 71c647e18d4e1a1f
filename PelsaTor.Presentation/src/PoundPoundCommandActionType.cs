/*
 * Says whether a PoundPound command reads a setting (QUERY, 1) or writes it back (WRITE_BACK, 2).
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum PoundPoundCommandActionType
    {
        [XmlEnum("0")]
        UNKNOWN = 0x0000,
        [XmlEnum("1")]
        QUERY = 0x0001,
        [XmlEnum("2")]
        WRITE_BACK = 0x0002,
        /// <summary>
        /// Every alias below equals QUERY or WRITE_BACK, so GET, SET or Save add no new value, and
        /// QUERY | WRITE_BACK (3) has no name.
        /// </summary>
        GET = QUERY, POUNDPOUNDCOMMAND_ACTION_TYPE_GET_DEBUG_INFO = QUERY,
        SET = WRITE_BACK, Action_Set = WRITE_BACK, ENUM_SET = WRITE_BACK, PP_ACTIONTYPE_SET = WRITE_BACK,
        Save = WRITE_BACK, POUNDPOUNDCOMMAND_ACTION_TYPE_PUSH_BACK_TO_SERVER = WRITE_BACK
    }
}
