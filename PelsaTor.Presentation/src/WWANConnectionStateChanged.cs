/*
 * Extends ConnectionStateChanged with an outside-connection string under a
 * wwanconnectionstatechanged root, asking SMGenerator only for vFormat.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("wwanconnectionstatechanged"), DebuggerStepThrough]
	[SMGenerator(ClassMethods=ClassMethods.vFormat)]
    public class WWANConnectionStateChanged : ConnectionStateChanged
    {
		[XmlElement("outsideconnection")]
		public string OutsideConnection;
	}
}
