/*
 * Wraps a single profile id string in a currentactivelocationprofile XML document; a null id is
 * left out of the output.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable()]
    [XmlRoot("currentactivelocationprofile")]
    [SMGenerator(ClassMethods = ClassMethods.Format)]
    public class CurrentActiveLocationProfile
    : ParamClass
    {
        [XmlElement("currentactivelocationprofileid")]
        public string CurrentActiveLocationProfileID;
    }
}
