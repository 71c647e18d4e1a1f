/*
 * Bundles one PoundPoundCommandType, one GPSWorkModeType and one PoundPoundCommandActionType under
 * a poundpoundcommontypes root.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("poundpoundcommontypes"), DebuggerStepThrough, Cachable]
	[SMGenerator(ClassMethods=ClassMethods.Format)]
	public class PoundPoundCommonTypes : ParamClass
	{
		[XmlElement("mppctype")]
		public PoundPoundCommandType mPPCType;

		[XmlElement("mgwmtype")]
		public GPSWorkModeType mGWMType;

		[XmlElement("mactiontype")]
		public PoundPoundCommandActionType mActionType;
	}
}
