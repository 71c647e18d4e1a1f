// Stand-in for the connection-manager service: the "##" engineering commands (see ServiceHost.cs).
// It keeps the modem's "##" state in memory (PoundPoundModem: master lock code, debug values, Mobile IP
// profiles and settings, the PRL/ERI files it is sent, the command list) and answers each "##" request
// from it; the reset puts back the initial state. Requests that change the modem need the master lock code.
using System;
using System.Collections.Generic;
using System.Text;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>The "##" state; the reset replaces it with a new initial one.</summary>
        public PoundPoundModem PoundPound = new PoundPoundModem();

        private int ProcessPoundPound(SMApplicationMessage request, string key, List<ParamClass> reply, ref List<SMApplicationMessage> notifications)
        {
            PoundPoundCommandRequest ppc = request.Param as PoundPoundCommandRequest;
            if (ppc == null)
                return Ok;
            PoundPoundCommandType type = ppc.msgType != PoundPoundCommandType.UNKNOWN ? ppc.msgType :
                ppc is PoundPoundCommandRequestRESET ? PoundPoundCommandType.PPC_RESET :
                ppc is PoundPoundCommandRequestLDF ? PoundPoundCommandType.PPC_LDF : PoundPoundCommandType.UNKNOWN;
            bool write = (ppc.actionType & PoundPoundCommandActionType.WRITE_BACK) != 0;
            bool mslOk = ppc.unlockCode == PoundPound.Msl;
            PoundPoundModem pp = PoundPound;
            PoundPoundCommandResponse response;
            switch (type)
            {
                case PoundPoundCommandType.PPC_MSL:
                    PoundPoundCommandRequestMSL msl = ppc as PoundPoundCommandRequestMSL;
                    response = new PoundPoundCommandResponseMSL { mbValidated = msl != null && msl.m_strMSL == pp.Msl };
                    break;
                case PoundPoundCommandType.List:
                    response = new PoundPoundCommandResponseLIST { m_strListOfCommands = pp.CommandList };
                    break;
                case PoundPoundCommandType.POUNDPOUNDCOMMAND_TYPE_DEBUG:
                    StringBuilder values = new StringBuilder();
                    foreach (KeyValuePair<string, string> value in pp.Debug)
                        values.Append(value.Key).Append('=').Append(value.Value).Append(';');
                    response = new PoundPoundCommandResponseDEBUG { m_strListOfDynamicContent = values.ToString(), m_strListOfServicePilots = pp.ServicePilots };
                    break;
                case PoundPoundCommandType.DATA_PROPER:
                    StringBuilder rows = new StringBuilder();
                    foreach (PoundPoundCommandResponseDATAProfile p in pp.Profiles)
                        rows.Append(string.Join("|", p.m_intProfileIndex.ToString(), p.m_strUserNAI, p.m_strHomeAddress, p.m_strPrimaryHAAddress,
                            p.m_strSecondaryHAAddress, p.m_strAAASPI, p.m_strHASPI, p.mbReverseTunnelling ? "Yes" : "No", p.mbProfileEnabled ? "Yes" : "No")).Append(';');
                    response = new PoundPoundCommandResponseDATAProper { m_intActiveProfileIndex = pp.ActiveProfile, m_strListOfProfiles = mslOk ? rows.ToString() : null };
                    break;
                case PoundPoundCommandType.PN_InteractDATAProf:
                    PoundPoundCommandRequestDATAProfile set = ppc as PoundPoundCommandRequestDATAProfile;
                    if (set == null || set.m_intProfileIndex < 0 || set.m_intProfileIndex >= pp.Profiles.Count)
                        return Failed;
                    PoundPoundCommandResponseDATAProfile stored = pp.Profiles[set.m_intProfileIndex];
                    if (write && mslOk)
                    {
                        stored.m_strUserNAI = set.m_strUserNAI;
                        stored.m_strHomeAddress = set.m_strHomeAddress;
                        stored.m_strPrimaryHAAddress = set.m_strPrimaryHAAddress;
                        stored.m_strSecondaryHAAddress = set.m_strSecondaryHAAddress;
                        stored.m_strAAASPI = set.m_strAAASPI;
                        stored.m_strHASPI = set.m_strHASPI;
                        stored.m_strAAASharedSecret = set.m_strAAASharedSecret;
                        stored.m_strHASecret = set.m_strHASecret;
                        stored.mbReverseTunnelling = set.mbReverseTunnelling;
                        stored.mbProfileEnabled = set.mbToEnableProfile;
                        if (set.mbToMakeProfileActive)
                            pp.ActiveProfile = set.m_intProfileIndex;
                    }
                    response = (PoundPoundCommandResponse)stored.Clone();
                    break;
                case PoundPoundCommandType.POUND_POUND_DAT_MOBILEIP:
                    PoundPoundCommandRequestDATAMobileIP mip = ppc as PoundPoundCommandRequestDATAMobileIP;
                    if (write && mslOk && mip != null)
                        pp.MobileIp = new PoundPoundCommandResponseDATAMobileIP
                        {
                            m_strServiceConnectMode = mip.m_strServiceConnectMode, m_intMobileIPBehavior = mip.m_intMobileIPBehavior,
                            m_intInitialRegistrationRetryInterval = mip.m_intInitialRegistrationRetryInterval,
                            mbRCF2002BisMNHAAuthenticationCalculation = mip.mbRCF2002BisMNHAAuthenticationCalculation,
                            mbQCOptimizedDormantHandOff = mip.mbQCOptimizedDormantHandOff,
                            mbReregisterOnlyIfTrafficSinceLastRRQ = mip.mbReregisterOnlyIfTrafficSinceLastRRQ,
                            m_intRegistrationRetries = mip.m_intRegistrationRetries, m_intPreLifetimeExpiryReregistration = mip.m_intPreLifetimeExpiryReregistration
                        };
                    response = (PoundPoundCommandResponse)pp.MobileIp.Clone();
                    mslOk |= !write;
                    break;
                case PoundPoundCommandType.ENUM_PRL:
                case PoundPoundCommandType.ENUM_ERI:
                case PoundPoundCommandType.PPC_LDF:
                    PoundPoundCommandRequestLDF ldf = ppc as PoundPoundCommandRequestLDF;
                    bool eri = type == PoundPoundCommandType.ENUM_ERI;
                    if (ldf != null && !string.IsNullOrEmpty(ldf.m_strFile) && mslOk)
                    {
                        string file = Encoding.ASCII.GetString(Convert.FromBase64String(ldf.m_strFile));
                        if (eri) pp.EriFile = file; else pp.PrlFile = file;
                    }
                    // A read-back (no file) succeeds when the modem holds a file of that kind.
                    mslOk &= (eri ? pp.EriFile : pp.PrlFile) != null;
                    response = new PoundPoundCommandResponseLDF();
                    break;
                case PoundPoundCommandType.PPC_RESET:
                    if (mslOk)
                        PoundPound = new PoundPoundModem();
                    response = new PoundPoundCommandResponseRESET();
                    break;
                default:
                    return Ok;
            }
            bool ok = mslOk || type == PoundPoundCommandType.PPC_MSL || type == PoundPoundCommandType.List || type == PoundPoundCommandType.POUNDPOUNDCOMMAND_TYPE_DEBUG;
            response.msgType = ppc.msgType;
            response.actionType = ppc.actionType;
            response.processStatus = ok ? CommandStatus.OK : CommandStatus.Fail;
            response.errorCode = ok ? 0 : 1;
            response.errorMessage = ok ? null : (mslOk ? "Nothing loaded" : "Master lock code not valid");
            reply.Add(response);
            return Ok;
        }
    }

    /// <summary>The modem's "##" state as the stand-in starts with it.</summary>
    public class PoundPoundModem
    {
        /// <summary>The master lock code (MSL) the stand-in checks: "000000" in the initial state.</summary>
        public string Msl = "000000";
        public string CommandList = "##LIST|Command list;##DEBUG|Debug information;##DATA|Mobile IP profiles;##PRL|Load PRL file;##ERI|Load ERI file;##RTN|Reset to factory default";
        /// <summary>The debug values reported, by the names FormDBG shows.</summary>
        public readonly Dictionary<string, string> Debug = new Dictionary<string, string>
        {
            { "m_serviceType", "2" }, { "m_signalStrengthRssi", "-75" }, { "m_signalStrengthDbm", "-81" }, { "m_roaming", "1" },
            { "m_channel", "589" }, { "m_sid", "4183" }, { "m_nid", "7" }, { "m_packetZoneId", "12" }, { "m_packetCallCtlState", "2" },
            { "m_lastMipError", "0" }, { "m_pilotPN", "288" }, { "m_subnetColorCode", "31" }, { "m_hdrSessionState", "4" },
            { "m_subnetId", "0x0A0B0C0D" }, { "m_uati", "0x00A1B2C3" }, { "m_accessNetworkAAAStatus", "1" }, { "m_packetErrorRate", "1" },
            { "m_frameErrorRate", "2" }, { "m_pilotDominantPN", "288" }, { "m_MACIdx", "17" }, { "m_dataRateControlBps", "2457600" },
            { "m_cdmaProtocolRev", "6" }, { "ipaddress", "10.64.12.7" }
        };
        /// <summary>Channel|PN|strength (dB) rows.</summary>
        public string ServicePilots = "589|288|-5;589|132|-11;589|456|-14";
        public readonly List<PoundPoundCommandResponseDATAProfile> Profiles = new List<PoundPoundCommandResponseDATAProfile>
        {
            Profile(0, "activation@mip.example.net", "123456", true),
            Profile(1, "user@mip.example.net", "abcdef", true)
        };
        public int ActiveProfile = 1;
        public PoundPoundCommandResponseDATAMobileIP MobileIp = new PoundPoundCommandResponseDATAMobileIP
        {
            m_strServiceConnectMode = "MIP preferred", m_intMobileIPBehavior = 1, m_intInitialRegistrationRetryInterval = 2, m_intRegistrationRetries = 2,
            m_intPreLifetimeExpiryReregistration = 300
        };
        /// <summary>The PRL and ERI files last loaded (text), null until one is sent.</summary>
        public string PrlFile;
        public string EriFile;

        private static PoundPoundCommandResponseDATAProfile Profile(int index, string nai, string aaaSecret, bool enabled)
        {
            return new PoundPoundCommandResponseDATAProfile
            {
                m_intProfileIndex = index, m_strUserNAI = nai, m_strHomeAddress = "0.0.0.0", m_strPrimaryHAAddress = "10.0.0." + (index + 1),
                m_strSecondaryHAAddress = "10.0.1." + (index + 1), m_strAAASPI = "2", m_strHASPI = "300", m_strAAASharedSecret = aaaSecret,
                m_strHASecret = "hasecret", mbHASecretEnabled = true, mbReverseTunnelling = true, mbProfileEnabled = enabled
            };
        }
    }
}
