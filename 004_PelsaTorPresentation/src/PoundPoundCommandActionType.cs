using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// QUERY and WRITE_BACK are separate bits, so both can be set in one value, giving 3.
    /// </summary>
    [Flags]
    public enum PoundPoundCommandActionType
    {
        [XmlEnum("0")]
        UNKNOWN = 0x0000,
        [XmlEnum("1")]
        QUERY = 0x0001,
        [XmlEnum("2")]
        WRITE_BACK = 0x0002
    }
}
