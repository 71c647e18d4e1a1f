using static PelsaTor.Interop.VpnWrapper;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The custom VPN client: an application of the user's choice, started with the given
    /// parameters. VPNSettingsViewModel saves both in ProgramSettings.CustomClientParams.
    /// </summary>
    public class ExtendedVPNClientViewModel : VPNClientViewModelBase
    {
        private string _customClientAppPath = string.Empty;
        private string _customClientAppParams = string.Empty;

        public ExtendedVPNClientViewModel(System.Windows.Window window)
            : base(window)
        {
            ClientType = ClientType.ctCustom;
        }

        public string CustomClientAppPath
        {
            get { return _customClientAppPath; }
            set
            {
                _customClientAppPath = value;
                OnPropertyChanged("CustomClientAppPath");
            }
        }

        public string CustomClientAppParams
        {
            get { return _customClientAppParams; }
            set
            {
                _customClientAppParams = value;
                OnPropertyChanged("CustomClientAppParams");
            }
        }
    }
}
