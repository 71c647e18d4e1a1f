/*
 * Extends CState with the access point's BSSID, written as a bssid element under a wlancstate
 * root.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("wlancstate")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    public class WlanCState: CState
    {
        [XmlElement("bssid")]
        public string BSSID;
    }
}
