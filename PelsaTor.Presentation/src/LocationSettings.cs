/*
 * Holds location settings: how settings are applied, as a ManualAuto value; switches for
 * confirmation, ordering, promotion and showing an add-to-location choice; and one boolean per
 * kind of attribute a location may enable, such as security, folder sharing, printers, GPS or VPN.
 * Each field maps to a lowercase child element of locationsettings, and XmlSerializer matches
 * elements only by these exact names.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("locationsettings"), DebuggerStepThrough]
    [SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
    public class LocationSettings : ParamClass
    {
       /// <summary>
       /// XML read or written elsewhere must use this element name exactly as spelled here, or the
       /// value will not round-trip.
       /// </summary>
       [XmlElement("applysetttings")]
       public ManualAuto ApplySettings;
       [XmlElement("confirmation")]
       public bool Confirmation;
       [XmlElement("locationorder")]
       public bool LocationOrder;
       [XmlElement("promote")]
       public bool Promote;
       [XmlElement("showaddtolocation")]
       public bool ShowAddToLocation;
       [XmlElement("enablesecurityattribute")]
       public bool EnableSecurityAttribute;
       [XmlElement("enablefoldersharingattribute")]
       public bool EnableFolderSharingAttribute;
       [XmlElement("enablemapnetworkdriveattribute")]
       public bool EnableMapNetworkDriveAttribute;
       [XmlElement("enableinternetbrowserattribute")]
       public bool EnableInternetBrowserAttribute;
       [XmlElement("enablelaunchapplicationattribute")]
       public bool EnableLaunchApplicationAttribute;
       [XmlElement("enableprintersattribute")]
       public bool EnablePrintersAttribute;
       [XmlElement("enablewpanattribute")]
       public bool EnableWPANAttribute;
       [XmlElement("enablegpsattribute")]
       public bool EnableGPSAttribute;
	   [XmlElement("enablevpnattribute")]
	   public bool EnableVPNAttribute;
    }
}
