/*
 * Wraps a single CarrierEnum value in a carriersettingtypes document; XmlSerializer writes it as
 * the member's XmlEnum digit text.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("carriersettingtypes"), DebuggerStepThrough, Cachable]
	[SMGenerator(ClassMethods=ClassMethods.Format)]
	public class CarrierSettingTypes : ParamClass
    {
		[XmlElement("mcarriers")]
		public CarrierEnum mCarriers;
    }
}
