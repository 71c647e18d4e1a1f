/*
 * Reports a failed operation as the name of the component that failed and the error text it
 * produced, both as plain strings.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRoot("failedoperation")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    [DebuggerStepThrough]
    public class FailedOperation : ParamClass
    {
        [XmlElement("componentname")] public string ComponentName;
        [XmlElement("errorstring")] public string ErrorString;
    }
}
