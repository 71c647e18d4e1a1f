/*
 * Cachable data response that carries a profile index, an encoded subtype and a set of boolean
 * flags, all but one of them mapped to lowercase elements.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandresponsedataevdoreva"), DebuggerStepThrough, Cachable]
    public class PoundPoundCommandResponseDATAEVDORevA : PoundPoundCommandResponseDATA
    {
        /// <summary>
        /// Every field here is an int or a bool, so the memberwise copy in ParamClass.Clone alone
        /// gives an independent copy.
        /// </summary>
        [XmlElement("m_intprofileindex")]
        public int m_intProfileIndex;
        [XmlElement("mbevodrevaenabled")]
        public bool mbEVODRevAEnabled;
        [XmlElement("mbcustomconfigisactive")]
        public bool mbCustomConfigIsActive;
        /// <summary>
        /// This field has no XmlElement attribute, so it is written under its own name,
        /// mbGenericMultimodeCapableDiscPort, with that capitalization.
        /// </summary>
        public bool mbGenericMultimodeCapableDiscPort;
        [XmlElement("mbgenericbroadcastenabled")]
        public bool mbGenericBroadcastEnabled;
        [XmlElement("mbsnmultiflowpacketapplication")]
        public bool mbSNMultiflowPacketApplication;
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
