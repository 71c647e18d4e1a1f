/*
 * Composes the WWAN settings screen: six child pane view models are built once in the constructor,
 * exposed as read-only properties, and disposed together in OnDispose before the base class.
 * Boolean flags computed from WwanDevice state and its NetworkProperties decide which panes can
 * expand or show. Device and connection events from the base class raise change notifications for
 * those flags so bound views re-query them. SaveViewData writes the working BroadbandSettings
 * through the settings controller when they differ from SavedBroadbandSettings, then sends one
 * registration request per kind of change.
 */
using System;
using System.Windows;
using PelsaTor.Resources.WPF.Converters;
using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;


namespace PelsaTor.UI.ViewModel
{
    public class WWanSettingsContainerViewModel : WWanSettingsViewModelBase, ISaveViewData, IHelpProvider
    {
        #region Fields

        /// <summary>
        /// Readonly child panes, assigned only in the constructor and each disposed in OnDispose.
        /// </summary>
        private readonly WWanProfileWizardPanelViewModel _ProfileWizard;
        private readonly WWanCarrierPaneViewModel _CarrierPane;
        private readonly WWanConnectionPanelViewModel _CommonSettingsPane;
        private readonly WWanNetworksPanelViewModel _networkSettingsPane;
        private readonly SimOperationsViewModel _simOperationSettingsPane;
        private readonly WWanGeneralSettingsViewModel _wwanGeneralSettingsPane;

        #endregion

        #region Constructors


        public WWanSettingsContainerViewModel(System.Windows.Window window)
            : base(window)
        {
            // The working settings are shared by every window: each starts from the saved ones, so a cancelled edit is dropped.
            LoadCurrentSettings();
            _ProfileWizard = new WWanProfileWizardPanelViewModel();
            _CarrierPane = new WWanCarrierPaneViewModel(_window);
            _networkSettingsPane = new WWanNetworksPanelViewModel(_window);
            // Unlike the other panes, the SIM pane takes the WWAN device controller from the
            // device manager instead of the window.
            _simOperationSettingsPane = new SimOperationsViewModel(ApplicationManager.DeviceManager
               .GetDeviceController<WwanDeviceController>());
            _CommonSettingsPane = new WWanConnectionPanelViewModel(_window);
            _wwanGeneralSettingsPane = new WWanGeneralSettingsViewModel(_window);
        }

        #endregion

        /// <summary>
        /// Only the networks pane is asked to invalidate; the other panes are not touched.
        /// </summary>
        public void InvalidateProperies()
        {
            _networkSettingsPane.InvalidateProperies();
        }

        /// <summary>
        /// Connection state changes feed the idle checks in IsDeviceDisconnected and
        /// IsWwanCanExpand, so those are re-raised before the base handler runs.
        /// </summary>
        protected override void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            
            OnPropertyChanged("IsDeviceDisconnected");
            OnPropertyChanged("IsWwanCanExpand");
            OnPropertyChanged("IsProviderSettingsAvailable");
            base.NetworkProperties_ConnectionStateChanged(sender, e);
        }

        /// <summary>
        /// All six panes are disposed first, then the base class gets its own disposal.
        /// </summary>
        protected override void OnDispose()
        {
            _ProfileWizard.Dispose();
            _CarrierPane.Dispose();
            _networkSettingsPane.Dispose();
            _simOperationSettingsPane.Dispose();
            _CommonSettingsPane.Dispose();
            _wwanGeneralSettingsPane.Dispose();
            base.OnDispose();
        }



        #region Properties

      
        public WWanProfileWizardPanelViewModel ProfileWizard
        {
            get { return _ProfileWizard; }
        }
       
        public bool IsSimSecurityEnabled
        {
			// True only for a powered device using GSM technology; it is re-raised on device state
			// changes.
			get { return IsGsmTechnology && WwanDevice.IsPowerOn; }
        }

        public WWanCarrierPaneViewModel CarrierPane
        {
            get { return _CarrierPane; }
        }

        public WWanConnectionPanelViewModel CommonSettingsPane
        {
            get { return _CommonSettingsPane; }
        }

        public WWanNetworksPanelViewModel NetworkSettingsPane
        {
            get { return _networkSettingsPane; }
        }

        public SimOperationsViewModel SimOperationSettingsPane
        {
            get
            {
                return _simOperationSettingsPane;
            }
        }

        public WWanGeneralSettingsViewModel WWanGeneralSettingsPane
        {
            get
            {
                return _wwanGeneralSettingsPane;
            }
        }

        public bool IsConnectionSettingsVisible
        {
            get
            {
                // The field is readonly and set in the constructor, so visibility here rests on
                // power and SIM presence.
                return _CommonSettingsPane != null
                        && WwanDevice.IsPowerOn
                        && WwanDevice.IsSimPresent;
            }
        }

        public bool IsNetworksSettingsVisible
        {
            get
            {
                // Every condition must hold: for example, a powered GSM device with manual
                // selection enabled still hides the pane while the SIM is locked or blocked.
                return _networkSettingsPane != null &&
                       WwanDevice.SupportTechnology(TechnologyMask.GSM) &&
                        _networkSettingsPane.IsManualEnabled &&
                        IsSimOperationCanExpand &&
                        !WwanDevice.IsSimLocked &&
                        !WwanDevice.IsSimBlocked &&
                       WwanDevice.IsPowerOn;
            }
        }

        public bool IsSimOperationCanExpand
        {
            get
            {
                // Delegates to the SIM pane's own expand rule.
                return _simOperationSettingsPane.IsWWanCanExpand;
            }
        }

        public bool IsWwanCanExpand
        {
            get
            {
                // Expandable only for an enabled device with an idle link and a usable SIM; a
                // device that is mid-disconnect, or whose SIM is blocked, stays collapsed.
                return WwanDevice.Enabled
                        && !WwanDevice.NetworkProperties.IsConnected
                        && !WwanDevice.NetworkProperties.IsConnecting
                         && !WwanDevice.NetworkProperties.IsDisconnecting
                         && !WwanDevice.IsSimLocked
                         && !WwanDevice.IsSimBlocked;
            }
        }

        public bool IsProviderSettingsAvailable
        {
            get
            {
                return WwanDevice.Enabled;
            }
        }

        public bool IsDeviceDisconnected
        {
            get
            {
                // The traced value reflects IsConnected alone, while the returned value also
                // requires that no connect or disconnect is in progress.
                SMTraceUtility.Info(SMTraceModule.UI, "Is can edit profile: IsDeviceDisconnected=" + !WwanDevice.NetworkProperties.IsConnected);
                return !WwanDevice.NetworkProperties.IsConnected &&
                         !WwanDevice.NetworkProperties.IsConnecting &&
                          !WwanDevice.NetworkProperties.IsDisconnecting;
            }
        }
        #endregion

        #region Methods

        private void SaveSettings()
        {
            // These flags stay false unless the controller accepts the new settings, so no request
            // follows a skipped or failed save.
            bool networkChanged = false;
            bool roamingChanged = false;
            bool serviceModeChanged = false;

            // A manual selection with no network name falls back to automatic, so an empty
            // name is never saved paired with manual mode.
            if ((BroadbandSettings.NetworkSelection == ManualAuto.Manual) && string.IsNullOrEmpty(BroadbandSettings.NetworkName))
            {
                BroadbandSettings.NetworkSelection = ManualAuto.Auto;
            }

            // Settings are pushed to the controller only when CompareSettings returns false for
            // the saved and working copies.
            if (!CompareSettings(SavedBroadbandSettings, BroadbandSettings))
            {
                if (ApplicationManager.SettingsController.SetBroadbandSettings(BroadbandSettings))
                {
                    // The flags compare against SavedBroadbandSettings, so they are taken before
                    // UpdateSavedBroadbandSettings is called; for example, saved Auto with working
                    // Manual "X" sets networkChanged.
                    networkChanged = (BroadbandSettings.NetworkSelection != SavedBroadbandSettings.NetworkSelection) ||
                                     (BroadbandSettings.NetworkName != SavedBroadbandSettings.NetworkName);
                    roamingChanged = !(BroadbandSettings.RoamingMode == SavedBroadbandSettings.RoamingMode);
                    serviceModeChanged = !(BroadbandSettings.ServiceMode == SavedBroadbandSettings.ServiceMode);

                    UpdateSavedBroadbandSettings();
                }
                else
                {
                    // On rejection the working settings are reloaded, dropping the edits, and no
                    // request is sent.
                    LoadCurrentSettings();
                }
            }
            // Each change sends its own request, in this order, so changing both roaming and
            // service mode sends two requests.
            if (networkChanged)
            {
                ApplicationManager.SettingsController.SendRequest("", ProfileAction.ManualRegistration);
            }
            if (roamingChanged)
            {
                ApplicationManager.SettingsController.SendRequest("", ProfileAction.NetworkRegistration);
            }
            if (serviceModeChanged)
            {
                ApplicationManager.SettingsController.SendRequest("", ProfileAction.ServiceMode);
            }
        }


        /// <summary>
        /// The base handler runs first, then the flags that depend on device data are re-raised.
        /// </summary>
        protected override void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            base.WwanDevice_DeviceDataUpdated(sender, e);
         
            OnPropertyChanged("IsWwanCanExpand");
            OnPropertyChanged("IsSimOperationCanExpand");
            OnPropertyChanged("IsNetworksSettingsVisible");
            OnPropertyChanged("IsDeviceDisconnected");
        }

        /// <summary>
        /// A state change can alter power, enablement or SIM state, so every flag built on those is
        /// re-raised, including connection visibility and SIM security.
        /// </summary>
        protected override void WwanDevice_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            base.WwanDevice_DeviceStateChanged(sender, e);
            OnPropertyChanged("IsSimOperationCanExpand");
            OnPropertyChanged("IsNetworksSettingsVisible");
            OnPropertyChanged("IsWwanCanExpand");
            OnPropertyChanged("IsProviderSettingsAvailable");
            OnPropertyChanged("IsConnectionSettingsVisible");
            OnPropertyChanged("IsSimSecurityEnabled");
        }

        #endregion
        public void ShowHelp()
        {
            // Opens the WWAN settings topic, named in application settings, in the help file
            // through Windows Forms help with no parent control.
            System.Windows.Forms.Help.ShowHelp(null,
                HelpProvider.HelpFilePath, System.Windows.Forms.HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_WWAN);
        }

        /// <summary>
        /// The save entry point for the view simply runs SaveSettings.
        /// </summary>
        public void SaveViewData()
        {
            SaveSettings();
        }
    }
}
