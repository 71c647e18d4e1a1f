/*
 * Pairs a numeric code with a text value: code is written as an XML attribute and value as the
 * element's own text, not as child elements.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using PelsaTor.Common;

    /// <summary>
    /// Response class for Message Object WWANGetResult.
    /// </summary>
    [Serializable]
    [SMGenerator(ClassMethods = ClassMethods.Serialize | 
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    public class ResponseResult
    {
        [XmlAttribute]
        public Int32 code;
        [XmlText]
        public String value;
    }
}
