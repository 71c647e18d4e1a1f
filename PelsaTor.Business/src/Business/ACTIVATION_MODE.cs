/*
 * Bit-flag options for activation. Members can be combined with bitwise OR, and the XML serializer
 * writes each member as its numeric value in text form.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Business
{
    [Flags]
    public enum ACTIVATION_MODE
    {
        /// <summary>
        /// None
        /// </summary>
        [XmlEnum("0")]
        None = 0,
        /// <summary>
        /// Auto
        /// </summary>
        [XmlEnum("1")]
        Auto = 0x0001,
        /// <summary>
        /// Manual
        /// </summary>
        [XmlEnum("2")]
        Manual = 0x0002,
        /// <summary>
        /// UpdatePRL
        /// </summary>
        [XmlEnum("4")]
        UpdatePRL = 0x0004,
        /// <summary>
        /// Bits 8 and 16 keep the power-of-two sequence, so they combine with the earlier options
        /// without overlap.
        /// </summary>
        [XmlEnum("8")]
        PreActivationConnect = 0x0008,
        [XmlEnum("16")]
        PostActivationDisconnect = 0x0010,
    }
}
