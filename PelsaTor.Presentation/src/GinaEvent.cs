namespace PelsaTor.Presentation
{
	using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
	/// <summary>
	/// Event Class: GinaEvent.
	/// </summary>
	[XmlRoot("eventginaroot")]
	[SMGenerator(ClassMethods = ClassMethods.vFormat)]
	[DebuggerStepThrough]
	[Serializable]
	public class GinaEvent : SMApplicationNotification
	{
		/// <summary>
		/// Security Event
		/// </summary>
		[XmlElement("ginaevent")]
		public String Event;

		/// <summary>
		/// Security Prompt Type
		/// </summary>
		[XmlElement("prompttype")]
		public String Prompttype;
	}
}
