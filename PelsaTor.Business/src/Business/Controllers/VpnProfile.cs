/*
 * VPN profile settings tagged with a client type fixed at construction. The constructor also sets
 * the inherited profile name.
 */
using static PelsaTor.Interop.VpnWrapper;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public class VpnProfile : VpnProfileSettings
    {
        readonly ClientType _clientType;

        public VpnProfile(ClientType clientType, string profileName)
        {
            _clientType = clientType;
            ProfileName = profileName;
        }

        public ClientType ClientType
        {
            get { return _clientType; }
        }
    }
}
