/*
 * XML record rooted at wwanlock that carries a device name, a locked flag and a lock code, each
 * mapped to its own element.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable(),
     System.Diagnostics.DebuggerStepThrough,
     SMGenerator(ClassMethods = ClassMethods.Format), XmlRoot("wwanlock")]
	public class BroadbandLockStatus : ParamClass
	{
		[XmlElement("devicename")]
		public string DeviceName;
		[XmlElement("locked")]
		public bool Locked;
		[XmlElement("lockcode")]
		public string LockCode;
	}
}
