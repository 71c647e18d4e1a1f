/*
 * Reuses ConnectionStateChanged unchanged under a wanconnectionstatechanged root, asking
 * SMGenerator only for vFormat.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("wanconnectionstatechanged")]
    [SMGenerator(ClassMethods=ClassMethods.vFormat)]
    public class WANConnectionStateChanged: ConnectionStateChanged
    {
    }
}
