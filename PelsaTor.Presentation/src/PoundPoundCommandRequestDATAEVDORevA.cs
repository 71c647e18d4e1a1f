/*
 * Extends PoundPoundCommandRequestDATA with boolean protocol capability switches and one integer
 * encoded subtype, each a child element of the poundpoundcommandrequestdataevdoreva root.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("poundpoundcommandrequestdataevdoreva"), DebuggerStepThrough, Cachable]
    [SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
    public class PoundPoundCommandRequestDATAEVDORevA : PoundPoundCommandRequestDATA
	{
		[XmlElement("mbevodrevaenabled")]
		public bool mbEVODRevAEnabled;
		[XmlElement("mbcustomconfigisactive")]
		public bool mbCustomConfigIsActive;
		/// <summary>
		/// Has no XmlElement, so XmlSerializer writes it under the field's own name,
		/// mbGenericMultimodeCapableDiscPort, with capitals, unlike its lowercase neighbours.
		/// </summary>
		public bool mbGenericMultimodeCapableDiscPort;
		[XmlElement("mbgenericbroadcastenabled")]
		public bool mbGenericBroadcastEnabled;
		[XmlElement("mbsnmultiflowpacketapplication")]
		public bool mbSNMultiflowPacketApplication;
		/// <summary>
		/// The element name keeps the field's m_ prefix and underscore, unlike the other elements
		/// in this class.
		/// </summary>
		[XmlElement("m_intencodedsubtype")]
		public int m_intEncodedSubType;
		[XmlElement("mbsubtype2physicallayer")]
		public bool mbSubtype2PhysicalLayer;
		[XmlElement("mbenhancedccmac")]
		public bool mbEnhancedCCMAC;
		[XmlElement("mbenhancedacmac")]
		public bool mbEnhancedACMAC;
		[XmlElement("mbenhancedftcmc")]
		public bool mbEnhancedFTCMC;
		[XmlElement("mbsubtype1rtcmac")]
		public bool mbSubtype1RTCMAC;
		[XmlElement("mbsubtype3rtcmac")]
		public bool mbSubtype3RTCMAC;
		[XmlElement("mbenhancedidle")]
		public bool mbEnhancedIdle;
    }
}
