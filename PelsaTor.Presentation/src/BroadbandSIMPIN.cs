/*
 * Payload under root element setsimpin that carries whether the SIM PIN is enabled, and the PIN
 * string.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("setsimpin"), DebuggerStepThrough]
    public class BroadbandSIMPIN : ParamClass
    {
        [XmlElement("enabled")]
        public bool Enabled;
        [XmlElement("pin")]
        public string PIN;
    }
}
