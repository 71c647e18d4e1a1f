/*
 * Bit flags for how activation runs. XmlSerializer writes each flag as the decimal string of its
 * value, so Auto | UpdatePRL is 5 and serializes as "1 4".
 */
using System;
using PelsaTor.Data;
using System.Xml.Serialization;
using PelsaTor;

namespace PelsaTor.Presentation
{
    [Flags]
    public enum ACTIVATION_MODE
    {
        [XmlEnum("0")] None                     =0,
        [XmlEnum("1")] Auto                     =0x01,
        [XmlEnum("2")] Manual                   =0x02,
        [XmlEnum("4")] UpdatePRL                =0x04,
        [XmlEnum("8")] PreActivationConnect     =0x08,
        [XmlEnum("16")] PostActivationDisconnect =0x10
    }
}
