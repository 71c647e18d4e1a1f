/*
 * Value type that resolves a WwanProtocol once, in the constructor, into a display name and a
 * technology family, which are then read through properties. A default-constructed instance skips
 * that step, so its ProtocolName is null.
 */
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public struct WwanTechnology
    {
        readonly WwanProtocol _protocol;
        readonly WwanTechnologyType _technology;
        readonly string _protocolName;

        public WwanTechnology(WwanProtocol protocol)
        {
            _protocol = protocol;
            _protocolName = GetProtocolName(protocol);
            _technology = GetTechnology(protocol);
        }

        public WwanProtocol Protocol
        {
            get { return _protocol; }
        }

        public string ProtocolName
        {
            get { return _protocolName; }
        }

        public WwanTechnologyType Technology
        {
            get { return _technology; }
        }

        static string GetProtocolName(WwanProtocol protocol)
        {
            string name;
            switch (protocol)
            {
                // Both EVDO releases share one technology family but keep distinct names, while
                // CdmaCsd and CdmaHdr1x both show as CDMA.
                case WwanProtocol.CdmaEvDoRel0: name = "EVDO"; break;
                case WwanProtocol.CdmaEvDoRelA: name = "EVDO Rev A"; break;
                case WwanProtocol.Cdma1x: name = "1x RTT"; break;
                case WwanProtocol.CdmaCsd:
                case WwanProtocol.CdmaHdr1x: name = "CDMA"; break;
                case WwanProtocol.UmtsEdge: name = "EDGE"; break;
                case WwanProtocol.UmtsGprs: name = "GPRS"; break;
                case WwanProtocol.UmtsHspa: name = "HSPA"; break;
                case WwanProtocol.UmtsWcdma: name = "3G/UMTS"; break;
                // These protocols yield an empty name, and GetTechnology gives them Unknown.
                case WwanProtocol.NoProtocol:
                case WwanProtocol.NoService:
                    name = string.Empty; break;
                // For unlisted protocols the first 13 characters of the enum name are cut off, so
                // a 16-character name keeps its last 3. A name shorter than 13 characters makes
                // Remove throw ArgumentOutOfRangeException.
                default: name = protocol.ToString().Remove(0, 13); break;
            }
            return name;
        }

        static WwanTechnologyType GetTechnology(WwanProtocol protocol)
        {
            // Unknown is the fallback for every protocol not listed below.
            WwanTechnologyType technology = WwanTechnologyType.Unknown;
            switch (protocol)
            {
                case WwanProtocol.CdmaEvDoRel0:
                case WwanProtocol.CdmaEvDoRelA: technology = WwanTechnologyType.CdmaEvDo; break;
                case WwanProtocol.Cdma1x: technology = WwanTechnologyType.Cdma1x; break;
                case WwanProtocol.CdmaCsd:
                case WwanProtocol.CdmaHdr1x: technology = WwanTechnologyType.Cdma; break;
                case WwanProtocol.UmtsEdge: technology = WwanTechnologyType.Edge; break;
                case WwanProtocol.UmtsGprs: technology = WwanTechnologyType.Gprs; break;
                case WwanProtocol.UmtsHspa: technology = WwanTechnologyType.Hspa; break;
                case WwanProtocol.UmtsWcdma: technology = WwanTechnologyType.Umts; break;
            }
            return technology;
        }

    }
}
