/*
 * Extends PoundPoundCommandResponseDATA with mobile IP settings: a service connect mode string,
 * int values for behavior, retry interval, retry count and pre-expiry reregistration, and three
 * bool option flags. Each element is named after its field in lowercase.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [XmlRoot("poundpoundcommandresponsedatamobileip")]
  [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
  [Cachable]
  [DebuggerStepThrough]
  public class PoundPoundCommandResponseDATAMobileIP : PoundPoundCommandResponseDATA
  {
    [XmlElement("m_strserviceconnectmode")]
    public string m_strServiceConnectMode;

    /// <summary>
    /// Behavior, retry interval, retry count and pre-expiry values are plain ints; this class
    /// enforces no units or ranges on them.
    /// </summary>
    [XmlElement("m_intmobileipbehavior")]
    public int m_intMobileIPBehavior;


    [XmlElement("m_intinitialregistrationretryinterval")]
    public int m_intInitialRegistrationRetryInterval;

    // ReSharper disable InconsistentNaming
    [XmlElement("mbrcf2002bismnhaauthenticationcalculation")]
    public bool mbRCF2002BisMNHAAuthenticationCalculation;

    [XmlElement("mbqcoptimizeddormanthandoff")]
    public bool mbQCOptimizedDormantHandOff;

    [XmlElement("mbreregisteronlyiftrafficsincelastrrq")]
    public bool mbReregisterOnlyIfTrafficSinceLastRRQ;
    [XmlElement("m_intregistrationretries")]
    public int m_intRegistrationRetries;

    [XmlElement("m_intprelifetimeexpiryreregistration")]
    public int m_intPreLifetimeExpiryReregistration;
  }
}
