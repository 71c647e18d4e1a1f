/*
 * Extends the DATA command request with Mobile IP settings: a service connect mode string,
 * behaviour, retry and reregistration values as ints, and three on/off flags. Each field maps to
 * an element named after the field in lower case, under poundpoundcommandrequestdatamobileip.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Request class for : DATA related commands.
    /// </summary>
    [XmlRoot("poundpoundcommandrequestdatamobileip")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Cachable]
    [Serializable]
    public class PoundPoundCommandRequestDATAMobileIP : PoundPoundCommandRequestDATA
    {
        #region Public Data Members
        /// <summary>
        /// Has no initializer, so it is null on a new instance, while every numeric field starts at
        /// 0 and every flag starts at false.
        /// </summary>
        [XmlElement("m_strserviceconnectmode")]
        public string m_strServiceConnectMode;
        [XmlElement("m_intmobileipbehavior")]
        public int m_intMobileIPBehavior = 0;
        [XmlElement("m_intinitialregistrationretryinterval")]
        public int m_intInitialRegistrationRetryInterval = 0;
        [XmlElement("mbrcf2002bismnhaauthenticationcalculation")]
        public bool mbRCF2002BisMNHAAuthenticationCalculation = false;
        [XmlElement("mbqcoptimizeddormanthandoff")]
        public bool mbQCOptimizedDormantHandOff = false;
        [XmlElement("mbreregisteronlyiftrafficsincelastrrq")]
        public bool mbReregisterOnlyIfTrafficSinceLastRRQ = false;
        [XmlElement("m_intregistrationretries")]
        public int m_intRegistrationRetries = 0;
        [XmlElement("m_intprelifetimeexpiryreregistration")]
        public int m_intPreLifetimeExpiryReregistration = 0;
        #endregion            
    }
}
