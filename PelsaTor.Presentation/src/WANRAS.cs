/*
 * Notification carrying a WAN RAS error code and connection state as two plain ints, both of which
 * read 0 when not set.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// Event Class : WANRAS.
    /// </summary>
    [XmlRoot("wanras")]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [DebuggerStepThrough]
    [Serializable]
    public class WANRAS : SMApplicationNotification
    {
		[XmlElement("errorcode")]
		public int ErrorCode;
		[XmlElement("rasconnstate")]
		public int RasConnState;
    }
}
