/*
 * Shared base for the WWAN settings pages. It finds the WWAN device controller and subscribes to
 * its state, info, SIM, connection and data events, plus the settings controller's
 * broadband-settings event. It turns these events into change notifications for IsConnected,
 * IsGOBI, IsGsmTechnology, IsRadioOn and CurrentCarrierName. Broadband settings are held as a
 * working copy and a cloned saved snapshot, loaded lazily and compared with CompareSettings. Both
 * copies, like the device controller, are static, so every page built on this class shares them.
 * Derived pages can raise the PIN and network-list events and override the virtual handlers.
 */
using System;
using System.Windows;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    public abstract class WWanSettingsViewModelBase : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// This enum defines types of commands which can be invoked in netlink settings dialog.
        /// </summary>
        public enum CommandType
        {
            /// <summary>
            /// Invalid.
            /// </summary>
            NA = 0,
            /// <summary>
            /// Open PIN request settings tab.
            /// </summary>
            OpenDialogToggleIsPinEnabled,
            /// <summary>
            /// Toggle PIN request (on/off).
            /// </summary>
            ToggleIsPinEnabled,
            /// <summary>
            /// Open change PIN settings tab.
            /// </summary>
            OpenDialogChangePinCode,
            /// <summary>
            /// Change PIN code.
            /// </summary>
            ChangePinCode,
            /// <summary>
            /// Get network list.
            /// </summary>
            GetNetworkList,
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// AttStart provider settings file name
        /// </summary>
        protected const string ProviderFileNameATT = "cingular.xml";

        /// <summary>
        /// Sprint provider settings file name
        /// </summary>
        protected const string ProviderFileNameSprint = "sprint.xml";

        /// <summary>
        /// Owner window handed in by the derived page; this base only stores it.
        /// </summary>
        protected readonly Window _window;
        
        #endregion

        #region Events

        /// <summary>
        /// Open dialog to change pin code.
        /// </summary>
        protected event EventHandler _onOpenDialogChangePinCode;
        
        /// <summary>
        /// Open dialog to enable/disable pin code.
        /// </summary>
        protected event EventHandler _onOpenDialogToggleIsPinEnabled;
        
        /// <summary>
        /// Get network list.
        /// </summary>
        protected event EventHandler _onGetNetworkList;              

        /// <summary>
        /// Open dialog to change pin code.
        /// </summary>
        public event EventHandler OnOpenDialogChangePinCode
        {
            // Each public event forwards to a protected one, which derived classes can invoke
            // directly.
            add
            {
                this._onOpenDialogChangePinCode += value;
            }
            remove
            {
                this._onOpenDialogChangePinCode -= value;
            }
        }

        /// <summary>
        /// Open dialog to enable/disable pin code.
        /// </summary>
        public event EventHandler OnOpenDialogToggleIsPinEnabled
        {
            add
            {
                this._onOpenDialogToggleIsPinEnabled += value;
            }
            remove
            {
                this._onOpenDialogToggleIsPinEnabled -= value;
            }
        }

        /// <summary>
        /// Get network list.
        /// </summary>
        public event EventHandler OnGetNetworkList
        {
            add
            {
                this._onGetNetworkList += value;
            }
            remove
            {
                this._onGetNetworkList -= value;
            }
        }
        
        #endregion
        
        #region Constructors


        /// <summary>
        /// The constructor.
        /// </summary>
        protected WWanSettingsViewModelBase(Window window) 
        {
            _window = window;

            // Events are hooked only if a device controller exists at construction; OnDispose
            // unhooks them under the same check.
            if (WwanDevice != null)
            {
                //subscribe notifications
                SubscribeNotifications();
            }
        }
        protected override void OnDispose()
        {
            if (WwanDevice != null)
            {
                //unsubscribe notifications.
                UnSubscribeNotifications();
            }

            base.OnDispose();
        }
        #endregion

        #region Public Properties

        public bool IsConnected
        {
            get
            {
                // False when there is no device or no network properties; otherwise the device's
                // live connection flag.
                if (WwanDevice == null
                    || WwanDevice.NetworkProperties == null)
                {
                    return false;
                }

                return WwanDevice.NetworkProperties.IsConnected;
            }
        }

        public bool IsGOBI
        {
            get
            {
                if (WwanDevice == null)
                {
                    return false;
                }

                return WwanDevice.IsGOBI;
            }
        }

        public bool IsGsmTechnology
        {
            get
            {
                if (WwanDevice == null)
                {
                    // Without a device, GSM is assumed; with one, it is GSM whenever CDMA is not
                    // among the supported technologies.
                    return true;
                }

                return !WwanDevice.SupportTechnology(TechnologyMask.tmCDMA);
            }
        }

        public bool IsRadioOn
        {
            get
            {
                if (WwanDevice == null
                    || WwanDevice.RadioProperties == null)
                {
                    return false;
                }

                return WwanDevice.RadioProperties.RadioOn;
            }
        }

        #endregion PublicProperties

        #region Protected Properties
        /// <summary>
        /// Not loaded on demand: it stays null until BroadbandSettings or LoadCurrentSettings has
        /// run.
        /// </summary>
        protected BroadbandSettings SavedBroadbandSettings
        {
            get
            {
                return _savedBroadbandSettings;
            }
        }
        protected BroadbandSettings BroadbandSettings
        {
            get
            {
                // The first read anywhere loads both copies; because the field is static, later
                // instances reuse those settings.
                if (_broadbandSettings == null)
                {
                    LoadCurrentSettings();
                }
                return _broadbandSettings;
            }
        }
        protected static WwanDeviceController WwanDevice
        {
            get
            {
                // Looked up until found and then cached for all instances; while no WWAN
                // controller exists, every read asks the device manager again.
                if (_wwanDevice == null)
                {
                    _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                }

                return _wwanDevice;
            }
        }

        /// <summary>
        /// The current carrier info.
        /// </summary>
        protected CarrierInfo CurrentCarrierInfo
        {
            get
            {
                // lazy initialization because _wwanDevice.CurrentCarrierImageInfo
                // is null when process lauched.
                if (_currentCarrierInfo == null)
                {
                    UpdateCurrentCarrierInfo();
                }
                return _currentCarrierInfo;
            }
            set
            {
                _currentCarrierInfo = value;
            }
        }
        private void UpdateCurrentCarrierInfo()
        {
            // There are three outcomes. No device gives an empty CarrierInfo. Missing carrier
            // image info triggers one refresh and, if it is still missing, gives an empty
            // CarrierInfo. Otherwise the result is a CarrierInfo built from the device's data.
            if (WwanDevice == null)
            {
                _currentCarrierInfo = new CarrierInfo();
                return;
            }
            if (WwanDevice.CurrentCarrierImageInfo == null)
            {
                WwanDevice.RefreshCurrentCarrierImageInfo();
            }
            if (WwanDevice.CurrentCarrierImageInfo == null)
            {
                _currentCarrierInfo = new CarrierInfo();
                return;
            }
            this._currentCarrierInfo = new CarrierInfo(WwanDevice.CurrentCarrierImageInfo);
        }

        public string CurrentCarrierName
        {
            get
            {
                string carrierName = null;
                try
                {
                    // Any exception, including one from a missing device, is swallowed and leaves
                    // the result null; a default or missing provider yields the localized
                    // No_Provider text.
                    BroadbandProvider provider = BroadbandBranding.GetProvider(WwanDevice.Activation.ProviderXml);
                    if (provider != null && provider != BroadbandBranding.Default)
                    {
                        carrierName = provider.ProviderName;
                    }
                    else
                    {
                        carrierName = SR_VM.GetString("No_Provider");
                    }
                }
                catch
                {
                }

                return carrierName;
            }
        }
        #endregion

        protected void LoadCurrentSettings()
        {
            // Replacing the static working copy drops any edits held in it, for every page at
            // once.
            _broadbandSettings = null;

            _broadbandSettings
                = ApplicationManager.SettingsController.GetBroadbandSettings();

            // A failed read falls back to default settings and a warning trace, so the working
            // copy is non-null after this method.
            if (_broadbandSettings == null)
            {
                _broadbandSettings = new BroadbandSettings();
                SMTraceUtility.Trace(SMTraceLevel.Warning, 
                    "Unable to retrieve broadband settings, default are used.");
            }

            // The saved copy is a clone, so edits to the working copy show up as differences in
            // CompareSettings; the as-cast yields null if Clone returns another type.
            _savedBroadbandSettings
                = _broadbandSettings.Clone() as BroadbandSettings;
        }
        protected void UpdateSavedBroadbandSettings()
        {
            // Takes the working copy as the new saved baseline; the working copy must already be
            // loaded, since it is dereferenced here.
            _savedBroadbandSettings
                = _broadbandSettings.Clone() as BroadbandSettings;
        }

        protected static bool CompareSettings(BroadbandSettings _old, BroadbandSettings _new)
        {
            // Equality over the listed fields only, with strings compared by value; both arguments
            // must be non-null.
            return
                _old.DisableSMS == _new.DisableSMS
                && _old.AutoLock == _new.AutoLock
                && _old.EnforceVPN == _new.EnforceVPN
                && _old.NetworkName == _new.NetworkName
                && _old.NetworkCode == _new.NetworkCode
                && _old.NetworkSelection == _new.NetworkSelection
                && _old.PinCode == _new.PinCode
                && _old.RoamingMode == _new.RoamingMode
                && _old.ServiceMode == _new.ServiceMode
                && _old.ShowActivationReminder == _new.ShowActivationReminder
                && _old.SelectedProfileID == _new.SelectedProfileID
                && _old.SMStoEmailGateway == _new.SMStoEmailGateway
                && _old.AutoConnect == _new.AutoConnect;
        }

        private void RefreshSettings()
        {
            // Runs on every DeviceDataUpdated. It reloads both settings copies and rebuilds the
            // carrier info, then notifies every public property so bindings read them again.
            LoadCurrentSettings();
            UpdateCurrentCarrierInfo();

            OnPropertyChanged("IsConnected");
            OnPropertyChanged("IsGOBI");
            OnPropertyChanged("CurrentCarrierName");
            OnPropertyChanged("IsGsmTechnology");
            OnPropertyChanged("IsRadioOn");
        }


        private void SubscribeNotifications()
        {
            // Each subscription here needs a matching removal in UnSubscribeNotifications;
            // NetworkProperties is dereferenced, so it must be non-null whenever the device is
            // present.
            WwanDevice.DeviceStateChanged += WwanDevice_DeviceStateChanged;
            WwanDevice.DeviceInfoChanged += WwanDevice_DeviceInfoChanged;
            WwanDevice.SimStatusChecked += WwanDevice_SimStatusChecked;
            WwanDevice.NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;
            WwanDevice.DeviceDataUpdated += WwanDevice_DeviceDataUpdated;
            ApplicationManager.SettingsController.BroadbandSettingsChanged += SettingsController_BroadbandSettingsChanged;
        }

        private void UnSubscribeNotifications()
        {
            WwanDevice.DeviceStateChanged -= WwanDevice_DeviceStateChanged;
            WwanDevice.DeviceInfoChanged -= WwanDevice_DeviceInfoChanged;
            WwanDevice.SimStatusChecked -= WwanDevice_SimStatusChecked;
            WwanDevice.NetworkProperties.ConnectionStateChanged -= NetworkProperties_ConnectionStateChanged;
            WwanDevice.DeviceDataUpdated -= WwanDevice_DeviceDataUpdated;
            ApplicationManager.SettingsController.BroadbandSettingsChanged -= SettingsController_BroadbandSettingsChanged;
        }

        // The profile is picked through the profile list's own copy of the settings: the working copy takes it, so a
        // later save from these pages keeps it.
        private void SettingsController_BroadbandSettingsChanged(object sender, EntityChangedEventArgs<BroadbandSettings> e)
        {
            // Ignores events that carry this class's own working copy and acts only once both
            // copies are loaded. Writing the ID into both copies keeps them equal on
            // SelectedProfileID, so CompareSettings does not count it as an unsaved change.
            if (e.NewEntity != null && e.NewEntity != _broadbandSettings && _broadbandSettings != null && _savedBroadbandSettings != null)
                _broadbandSettings.SelectedProfileID = _savedBroadbandSettings.SelectedProfileID = e.NewEntity.SelectedProfileID;
        }

        protected virtual void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            OnPropertyChanged("IsConnected");
        }

        protected virtual void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            RefreshSettings();
        }

        /// <summary>
        /// Left empty as an override point.
        /// </summary>
        protected virtual void WwanDevice_SimStatusChecked(object sender, GenericEventArgs<BroadbandSIMStatus> e)
        {
        }

        protected virtual void WwanDevice_DeviceInfoChanged(object sender, EventArgs e)
        {
            // Only the two properties that depend on device info are announced again.
            OnPropertyChanged("IsGOBI");
            OnPropertyChanged("IsGsmTechnology");
        }
        protected virtual void WwanDevice_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            OnPropertyChanged("IsRadioOn");
        }

        #region Private Members
        /// <summary>
        /// Static: one device controller and one pair of settings copies serve every instance.
        /// </summary>
        private static WwanDeviceController _wwanDevice;

        private static BroadbandSettings _savedBroadbandSettings;
        private static BroadbandSettings _broadbandSettings;

        /// <summary>
        /// Per instance, unlike the settings; filled lazily by CurrentCarrierInfo or by
        /// RefreshSettings.
        /// </summary>
        protected CarrierInfo _currentCarrierInfo;
        #endregion
    }


}
