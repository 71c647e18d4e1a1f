/*
 * XML-serializable short form of a location profile, rooted at locationtechprofile, holding its
 * ID, flags, icon and a list of strings under techprofiles.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
	[Serializable(), XmlRoot("locationtechprofile")]
	[System.Diagnostics.DebuggerStepThrough]
	[SMGenerator(ClassMethods = ClassMethods.Format)]
	
	public class LocationProfileShort : ParamClass, IProfile
	{
		private string _id;
		[XmlElement("id")]
		public string ID
		{
			get { return  _id; }
			set { _id = value; }
		}

		private bool _global;
		[XmlElement("global")]
		public bool Global
		{
			get { return  _global;  }
			set { _global = value;  }
		}

		[XmlElement("icon")]
		public string Icon;

		[XmlIgnore()]
		public bool PreConfigured
		{
			get
			{
				// The fully qualified name is needed because this class's Global property would
				// otherwise hide the Global type; the setter discards values and XmlIgnore keeps
				// the property out of the XML.
				return ID == PelsaTor.Presentation.Global.DefaultLocationProfileID;
			}
			set { }
		}
		[XmlElement("active")]
		public bool Active;

		private bool _lock;
		[XmlElement("lock")]
		public bool Lock
		{
			get { return _lock; }
			set { _lock = value; }
		}
		[XmlElement("techprofiles")]
		public List<string> TechProfiles;
	}
}
