/*
 * Extends CarrierSettings with a process status, an error code and an error message, all
 * serialized under the carriersettingresponse root.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("carriersettingresponse"), DebuggerStepThrough, Cachable]
	[SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
	public class CarrierSettingResponse : CarrierSettings
    {
		[XmlElement("processstatus")]
		public int processStatus;
		[XmlElement("errorcode")]
		public int errorCode;
		[XmlElement("errormessage")]
		public string errorMessage;
    }
}
