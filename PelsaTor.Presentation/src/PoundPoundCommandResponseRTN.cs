/*
 * Response with twelve string fields: timers, status, hardware and mobile ids, byte counts,
 * provider, ESN, PRL and firmware versions, and an activation date. Numbers and dates stay
 * unparsed text.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
  [Serializable]
  [XmlRoot("poundpoundcommandresponsertn")]
  [DebuggerStepThrough]
  [Cachable]
  [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
  public class PoundPoundCommandResponseRTN : PoundPoundCommandResponse
  {
    [XmlElement("m_strlifetimer")] public string m_strLifeTimer;

    [XmlElement("m_strstatus")] public string m_strStatus;

    [XmlElement("m_strhardwareid")] public string m_strHardwareID;

    /// <summary>
    /// The byte counts are strings, so any arithmetic needs parsing first, and that parsing can
    /// fail on non-numeric text.
    /// </summary>
    [XmlElement("m_strreceivedbyte")] public string m_strReceivedByte;

    [XmlElement("m_strsentbyte")] public string m_strSentByte;

    [XmlElement("m_strlifetimetotalbyte")] public string m_strLifetimeTotalByte;

    [XmlElement("m_strprovider")]  public string m_strProvider;

    [XmlElement("m_stresn")] public string m_strESN;

    [XmlElement("m_strmobleid")]  public string m_strMobleID;

    [XmlElement("m_strprlversion")] public string m_strPRLVersion;

    [XmlElement("m_strfirmwareversion")] public string m_strFirmwareVersion;

    [XmlElement("m_stroriginalactivationdate")] public string m_strOriginalActivationDate;
  }
}
