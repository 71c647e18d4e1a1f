/*
 * Payload under root element activeprofilelist that holds a list of profile names.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("activeprofilelist"), DebuggerStepThrough]
    public class ActiveProfileList : ParamClass
    {
        /// <summary>
        /// Written as repeated profilename elements; Clone gives a fresh list that shares the
        /// strings.
        /// </summary>
        [XmlElement("profilename")]
        public List<string> ProfileNames = new List<string>();
    }
}
