/*
 * Connection notification under root element gpsconnectionstatechanged; it adds no fields to
 * Connected and Alias.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("gpsconnectionstatechanged")]
    [SMGenerator(ClassMethods=ClassMethods.vFormat)]
    public class GpsConnectionStateChanged : ConnectionStateChanged
    {
    }
}
