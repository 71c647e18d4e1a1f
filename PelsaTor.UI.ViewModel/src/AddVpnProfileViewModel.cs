/*
 * View model for adding a VPN profile. Each constructor chains to the base one and then runs Init,
 * which unlocks the profile name and asks for an IKEv2-only device type.
 */
using System.Windows;
using System.Windows.Input;
using PelsaTor.Interop;

namespace PelsaTor.UI.ViewModel
{
    public class AddVpnProfileViewModel : VpnProfileViewModelBase
    {
        public AddVpnProfileViewModel(VpnWrapper.ClientType clientType, ICommand okClicked, ICommand cancelClicked)
            : base(clientType, okClicked, cancelClicked)
        {
            Init();
        }

        public AddVpnProfileViewModel(VpnWrapper.ClientType clientType, Window window)
            : base(clientType, window)
        {
            Init();
        }

        private void Init()
        {
            this.IsProfileNameEnabled = true;
            // The base DeviceType setter turns IPSecIKEv2Only into drop-down index 0, so the
            // dialog opens on the default-device entry.
            this.DeviceType = VpnWrapper.DeviceType.IPSecIKEv2Only;
        }
    }
}
