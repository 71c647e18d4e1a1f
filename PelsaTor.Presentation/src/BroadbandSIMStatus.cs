/*
 * Payload under root element wwansimstatus with a SIM status and a PIN-enabled flag.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("wwansimstatus"), DebuggerStepThrough]
    public class BroadbandSIMStatus : ParamClass
    {
        /// <summary>
        /// Written by enum member name unless WwanSimStatus gives XmlEnum values.
        /// </summary>
        [XmlElement("status")]
        public WwanSimStatus Status;
        [XmlElement("pinenabled")]
        public bool PINEnabled;
    }
}
