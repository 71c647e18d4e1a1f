/*
 * Reports airplane mode plus one on/off flag per radio, each a boolean element under the
 * airplanemode root.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("airplanemode")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    public class AirplaneModeResponse : ParamClass
    {
		/// <summary>
		/// Shares its element name with the root, so in the XML it nests inside an element of the
		/// same name.
		/// </summary>
		[XmlElement("airplanemode")]
		public bool AirplaneMode;
		[XmlElement("wlan")]
		public bool WLan;
		[XmlElement("wwan")]
		public bool WWan;
		[XmlElement("bluetooth")]
		public bool Bluetooth;
		[XmlElement("uwb")]
		public bool UWB;
		[XmlElement("gps")]
		public bool GPS;
		[XmlElement("smartcard")]
		public bool SmartCard;
    }
}
