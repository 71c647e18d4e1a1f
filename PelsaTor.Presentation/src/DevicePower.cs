namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    using PelsaTor.Common;

    [Serializable, XmlRoot("devicepower")]
	[SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
	public class DevicePower : ParamClass
	{
		[XmlElement("enable")]
		public bool Enable;
		/// <summary>
		/// TechnologyType comes from PelsaTor.Common, hence that using directive.
		/// </summary>
		[XmlElement("technologytype")]
		public TechnologyType TechnologyType;
    }
}
