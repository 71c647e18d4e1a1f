namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A null FileName writes no filename element.
    /// </summary>
    [Serializable, XmlRoot("connectionlogresponse")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    public class ConnectionLogResponse : ParamClass
    {
	/// <summary>
	/// file name to save to
	/// </summary>
	[XmlElement("filename")]
        public string FileName;
    }
}
