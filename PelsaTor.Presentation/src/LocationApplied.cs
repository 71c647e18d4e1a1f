/*
 * Holds a result string and a failedoperation string, read from a locationapplied root element.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("locationapplied")]
    [DebuggerStepThrough()]
    [SMGenerator(ClassMethods = ClassMethods.Parse)]
    public class LocationApplied
    : ParamClass
    {
        [XmlElement("result")]
        public string Result;

        /// <summary>
        /// The field name is plural, but the element name is the singular failedoperation.
        /// </summary>
        [XmlElement("failedoperation")]
        public string FailedOperations;
    }
}
