/*
 * Holds program-wide settings and state that are read from and written to XML under a "globaldata"
 * root, such as the current user session, connection timeouts and activation reminder and tracking
 * data. Clone returns a field-by-field copy, except that the copy gets its own ActivationTracking
 * list, so adding or removing entries on one instance leaves the other unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	[Serializable]
	[XmlRoot("globaldata")]
	[SMGenerator(ClassMethods=ClassMethods.Empty | ClassMethods.Cloneable)]
	public class GlobalData : ParamClass
	{
		[XmlElement("currentusersessionid")]
		public int CurrentUserSessionID;
		[XmlElement("currentuser")]
		public string CurrentUser;
		[XmlElement("disableprofilemanager")]
		public bool DisableProfileManager;
		[XmlElement("formatxml")]
		public bool FormatXML;
		[XmlElement("lastactivationremindernotification")]
		public String LastActivationReminderNotification;
		[XmlElement("activationreminderperiod")]
		public int ActivationReminderPeriod;
		[XmlElement("wlanchiptype")]
		public int WlanChipType;
		[XmlElement("wanconnecttimeout")]
		public int WanConnectTimeout;
		[XmlElement("wlanconnecttimeout")]
		public int WlanConnectTimeout;
		[XmlElement("wwanconnecttimeout")]
		public int WwanConnectTimeout;
		[XmlElement("tunnelstatus")]
		public int TunnelStatus;
		[XmlElement("lastactivationtrackingdata")]
		public String LastActivationTrackingData;
		[XmlElement("activationtracking")]
		public List<String> ActivationTracking = new List<String>();
		[XmlElement("smartcardradioswitchenabled")]
		public bool SmartcardRadioSwitchEnabled;
		/// <summary>Activation-tracking key of a record that names no carrier.</summary>
		public const string Key_TechnologyOnly = "TechnologyOnly";

		public Object Clone()
		{
			// MemberwiseClone copies every field, so the clone would share the original's
			// ActivationTracking list until it is replaced below.
			GlobalData ret = this.MemberwiseClone() as GlobalData;

			if (ret != null)
			{
				// Copies the entries into a new list. Sharing the strings themselves is harmless
				// because .NET strings are immutable.
				ret.ActivationTracking = new List<String>(this.ActivationTracking);
			}

			return ret;
		}
	}
}
