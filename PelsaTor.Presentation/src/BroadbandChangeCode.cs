/*
 * Carries a request to change a code on a named device, written under the wwanchangecode root with
 * the device name, old code and new code as child elements.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [XmlRoot("wwanchangecode")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | 
        ClassMethods.Serialize)]
    [DebuggerStepThrough]
    [Serializable]
    public class BroadbandChangeCode : ParamClass
    {
        [XmlElement("devicename")]
        public String DeviceName;
        [XmlElement("oldcode")]
        public String OldCode;
        [XmlElement("newcode")]
        public String NewCode;
    }
}
