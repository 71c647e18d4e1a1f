using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// XmlEnum stores each state as its digit, so member names can change but the digits must not.
    /// NoneCheckBox is 0 and the default.
    /// </summary>
    public enum OptionalCheckState
    {
        /// <summary>
        /// No checkbox should be displayed
        /// </summary>
        [XmlEnum(Name = "0")]
        NoneCheckBox,

        /// <summary>
        /// check box is enabled and checked
        /// </summary>
        [XmlEnum(Name = "1")]
        EnabledChecked,

        /// <summary>
        /// check box is enabled and unchecked
        /// </summary>
        [XmlEnum(Name = "2")]
        EnabledUnChecked,

        /// <summary>
        /// check box is disabled and checked
        /// </summary>
        [XmlEnum(Name = "3")]
        LockedChecked,

        /// <summary>
        /// check box is disabled and unchecked
        /// </summary>
        [XmlEnum(Name = "4")]
        LockedUnChecked,
    }
}
