/*
 * Backs the VPN settings page. It maps a client name chosen in the view to a client type and swaps
 * in a matching client view model for that type. It also reads and writes the VPN part of the
 * program settings. CustomInitialize fills _settings and pushes the saved values into the chosen
 * client; SaveViewData collects them back and stores them, so CustomInitialize must run before any
 * save. The instance listens to the VPN controller's connection events to refresh IsVPNConnected,
 * and Dispose detaches that handler.
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using static PelsaTor.Interop.VpnWrapper;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PelsaTor.UI.ViewModel
{
    public class VPNSettingsViewModel : ViewModelBase, ISaveViewData, IHelpProvider
    {
        #region Private members

        /// <summary>
        /// Return code from RasController.CheckRasEntryName that CustomInitialize treats as meaning
        /// the saved entry still exists.
        /// </summary>
        private const int RasEntryAlreadyExists = 183;

        private WwanDeviceController _deviceController;

        private ViewModelBase _currentClient;
        /// <summary>
        /// One cached view model per client kind, created on first use and then kept, so switching
        /// away and back reuses the same instance and its edits.
        /// </summary>
        private ExtendedVPNClientViewModel _modelExtendedClient = null;
        private MicrosoftVPNClientViewModel _modelMicrosoftClient = null;
        private CiscoVPNClientViewModel _modelCiscoClient = null;

        private string _clientTypeName;
        /// <summary>
        /// Passed to each client view model; it stays null when the parameterless constructor is
        /// used.
        /// </summary>
        private readonly Window _window;

        /// <summary>
        /// Filled only by CustomInitialize; SaveViewData writes into this same object and stores
        /// it.
        /// </summary>
        private ProgramSettings _settings;

        private bool _isDisposed = false;
        #endregion

        #region public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientType ClientType
        {
            get
            {
                // An empty name maps straight to ctNone; any other name is resolved by the VPN
                // controller singleton.
                if (string.IsNullOrEmpty(ClientTypeName))
                {
                    return ClientType.ctNone;
                }
                else
                {
                    return VpnController.Instance.GetClientTypeFromClientName(ClientTypeName);
                }
            }
        }
        public string ClientTypeName
        {
            get 
            {
                // Never returns an empty name: when nothing is set, it returns the controller's
                // name for ctNone.
                if (string.IsNullOrEmpty(_clientTypeName))
                {
                    return VpnController.Instance.GetClientNameFromClientType(ClientType.ctNone);
                }
                return _clientTypeName; 
            }
            set
            {
                // Raises the change and resyncs CurrentClient on every assignment, even when the
                // value is unchanged.
                _clientTypeName = value;
                OnPropertyChanged("ClientTypeName");
                SetCurrentClient();
            }
        }

        public ViewModelBase CurrentClient
        {
            get { return _currentClient; }
            private set
            {
                _currentClient = value;
                OnPropertyChanged("CurrentClient");
            }
        }

        public List<string> VPNConnectionsList
        {
            get
            {
                return ApplicationManager.VpnController.InstalledVpns;
            }
        }

        /// <summary>
        /// This class sets it only in the constructors, from the device's connection state at that
        /// moment.
        /// </summary>
        private bool _isDeviceConnected = false;
        public bool IsDeviceConnected
        {
            get
            {
                return _isDeviceConnected;
            }
            set
            {
                _isDeviceConnected = value;
                OnPropertyChanged("IsDeviceConnected");
            }
        }

        public bool IsVPNConnected
        {
            get
            {
                VpnConnectionEventArgs connectionState;
                // Asked afresh on each read. The result is true only if the query succeeds,
                // returns a state object, and that state is Connected.
                // VpnController_VpnConnectionChanged tells bindings to read it again.
                bool result = ApplicationManager.VpnController.GetVpnConnectionState(out connectionState);

                if (result && connectionState != null && connectionState.Connected == VpnConnectionEventArgs.VpnConnectionState.Connected)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Unlike the window overload, this one skips CustomInitialize, so the settings and the
        /// client stay unloaded until CustomInitialize is called.
        /// </summary>
        public VPNSettingsViewModel()
        {
            _deviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            // Without a WWAN device controller, IsDeviceConnected keeps its default of false.
            if (_deviceController != null)
            {
                IsDeviceConnected = _deviceController.NetworkProperties.IsConnected;
            }

            ApplicationManager.VpnController.VpnConnectionChanged += VpnController_VpnConnectionChanged;

        }

        public VPNSettingsViewModel(Window window)
        {
            _window = window;
            _deviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            if (_deviceController != null)
            {
                IsDeviceConnected = _deviceController.NetworkProperties.IsConnected;
            }

            CustomInitialize();

            ApplicationManager.VpnController.VpnConnectionChanged += VpnController_VpnConnectionChanged;
        }
        
        #endregion

        #region Private Methods
        private void SetCurrentClient()
        {
            // Works from the current name; it is called after every ClientTypeName change, during
            // CustomInitialize and before saving.
            ClientType result = ApplicationManager.VpnController.GetClientTypeFromClientName(ClientTypeName);

            // Nothing changes when there is no client and none is wanted, or when the current
            // client already has the wanted type. Otherwise the switch picks or creates the view
            // model. Example: the current client is the Microsoft one and the name now maps to
            // ctCisco, so the Cisco view model is built once and becomes CurrentClient.
            if (CurrentClient == null)
            {
                if (result == ClientType.ctNone)
                {
                    return;
                }
            }
            else
            {
                VPNClientViewModelBase current = CurrentClient as VPNClientViewModelBase;
                if (current != null && result == current.ClientType)
                {
                    return;
                }
            }

            switch (result)
            {
                case ClientType.ctNone:
                    CurrentClient = null;
                    break;
                case ClientType.ctMSRasVPN:
                    if (_modelMicrosoftClient == null)
                    {
                        _modelMicrosoftClient = new MicrosoftVPNClientViewModel(_window);
                    }
                    CurrentClient = _modelMicrosoftClient;
                    break;
                case ClientType.ctCisco:
                    if (_modelCiscoClient == null)
                    {
                        _modelCiscoClient = new CiscoVPNClientViewModel(_window);
                    }
                    CurrentClient = _modelCiscoClient;
                    break;
                // Every type other than ctNone, ctMSRasVPN and ctCisco is served by the extended
                // client view model.
                default:
                    if (_modelExtendedClient == null)
                    {
                        _modelExtendedClient = new ExtendedVPNClientViewModel(_window);
                    }
                    CurrentClient = _modelExtendedClient;
                    break;
            }
        }

        #endregion

        #region Public Methods
        public void SetClientTypeExternally(string clientName)
        {
            var vpnConnections = new List<string>(VpnController.Instance.InstalledVpns);
            vpnConnections.Remove(VpnController.Instance.GetClientNameFromClientType(ClientType.ctNone));
            vpnConnections.Remove(VpnController.Instance.GetClientNameFromClientType(ClientType.ctCustom));

            if (clientName == null)
            {
                clientName = "";
            }

            // Assigning the name switches CurrentClient through SetCurrentClient; a null name is
            // stored as an empty string, which the getter reports as the ctNone name.
            ClientTypeName = clientName;
        }
        public void SaveViewData()
        {
            //Save VPN
            SetCurrentClient();

            // SetCurrentClient has just aligned CurrentClient with ClientTypeName. When there is
            // no client, only the ctNone name is saved and the other VPN fields keep their
            // previous values.
            if (CurrentClient == null)
            {
                _settings.VPNClientApp = VpnController.Instance.GetClientNameFromClientType(ClientType.ctNone);
            }
            else
            {
                VPNClientViewModelBase currentClient = (VPNClientViewModelBase)CurrentClient;

                if (currentClient != null)
                {
                    _settings.VPNClientApp = VpnController.Instance.GetClientNameFromClientType(currentClient.ClientType);

                    if (currentClient is ThirdPartVpnClientViewModel)
                    {
                        _settings.VPNProfile = (currentClient as ThirdPartVpnClientViewModel).ProfileName;
                    }

                    _settings.AutoConnectVPN = currentClient.AutoConnectVPN;
                    _settings.AutoConnectVPN = currentClient.AutoConnectVPN;

                    if (currentClient is ExtendedVPNClientViewModel)
                    {
                        // Path and arguments are stored joined by '|', so app.exe with -x becomes
                        // app.exe|-x; CustomInitialize splits them apart again.
                        _settings.CustomClientParams = string.Format("{0}|{1}", (currentClient as ExtendedVPNClientViewModel).CustomClientAppPath, (currentClient as ExtendedVPNClientViewModel).CustomClientAppParams);
                    }
                }
            }

            // Writes the whole settings object back, including fields this page does not touch.
            ApplicationManager.SettingsController.SetProgramSettings(_settings);
        }


        public void CustomInitialize()
        {
            _settings = ApplicationManager.SettingsController.GetProgramSettings();

            // Resolving the saved name to a type and back turns it into the controller's own name
            // for that type; setting ClientTypeName already selects the client.
            ClientType type = VpnController.Instance.GetClientTypeFromClientName(_settings.VPNClientApp);
            ClientTypeName = VpnController.Instance.GetClientNameFromClientType(type);

            SetCurrentClient();

            // With no client (ctNone), none of the saved VPN details are applied.
            if (CurrentClient == null)
            {
                return;
            }

            VPNClientViewModelBase currentClient = (VPNClientViewModelBase)CurrentClient;
            currentClient.ClientType = VpnController.Instance.GetClientTypeFromClientName(_settings.VPNClientApp);

            if (currentClient is ThirdPartVpnClientViewModel && !string.IsNullOrEmpty(_settings.VPNProfile))
            {
                // In the case of Microsoft VPN applet, VPNProfile contains entry only if this entry still exist, otherwise is cleared
                if (currentClient.ClientType == ClientType.ctMSRasVPN)
                {
                    int savedVpnProfileError = RasController.CheckRasEntryName(_settings.VPNProfile);

                    if (savedVpnProfileError == RasEntryAlreadyExists)
                    {
                        (currentClient as ThirdPartVpnClientViewModel).ProfileName = _settings.VPNProfile;
                    }
                }
                else
                {
                    (currentClient as ThirdPartVpnClientViewModel).ProfileName = _settings.VPNProfile;
                }
            }

            currentClient.AutoConnectVPN = _settings.AutoConnectVPN;

            if (currentClient is ExtendedVPNClientViewModel)
            {
                // Only the first two '|'-separated parts are used. A value with fewer parts leaves
                // the path and arguments as they were, and a '|' inside the path would shift the
                // parts.
                string[] parms = _settings.CustomClientParams.Split('|');

                if (parms != null && parms.Length > 1)
                {
                    (currentClient as ExtendedVPNClientViewModel).CustomClientAppPath = parms[0];
                    (currentClient as ExtendedVPNClientViewModel).CustomClientAppParams = parms[1];
                }
            }
        }

        void VpnController_VpnConnectionChanged(object sender, GenericEventArgs<VpnConnectionEventArgs> e)
        {
            // Tells bindings to re-query the computed IsVPNConnected.
            OnPropertyChanged("IsVPNConnected");
        }

        public override void Dispose()
        {
            // The flag makes repeat calls do nothing, including the one from the finalizer;
            // SuppressFinalize keeps the finalizer from running after an explicit dispose.
            if (!_isDisposed)
            {
                ApplicationManager.VpnController.VpnConnectionChanged -= VpnController_VpnConnectionChanged;
                base.Dispose();

                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        ~VPNSettingsViewModel()
        {
            Dispose();
        }

        #endregion

        #region IHelpProvider Members
        public void ShowHelp()
        {
            // Opens the help file at the topic named by the Help_Settings_VPN setting, with no
            // owner control.
            System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath, System.Windows.Forms.HelpNavigator.Topic, Settings.Default.Help_Settings_VPN);
        }
        #endregion
    }
}
