/*
 * Reuses CState without new fields, giving it a wwancstate root element.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("wwancstate")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]    
    public class WwanCState: CState
    {
    }
}
