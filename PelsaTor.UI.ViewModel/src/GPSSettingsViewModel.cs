/*
 * Backs the GPS settings page, binding checkboxes to a ProgramSettings snapshot taken at
 * construction and saving after each change. Turning on satellite cache download does not save
 * straight away: the setter raises a disclaimer popup flag. The popup's Enable or Cancel command
 * then records the choice and clears the flag, and the flag's setter stores the choice and
 * refreshes the checkbox. Visibility of the download and EULA options depends on the GPS
 * controller's supported technology type. SaveViewData merges only this page's three options into
 * the current saved settings.
 */
using System;
using System.Windows;
using System.Windows.Input;

using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using System.Windows.Forms;

namespace PelsaTor.UI.ViewModel
{
    public class GPSSettingsViewModel : WorkspaceViewModel, ISaveViewData, IHelpProvider
    {
        private readonly GpsDeviceController _gpsController;
        private WwanDeviceController _wwanDevice;
        private ProgramSettings _programSettings;
        /// <summary>
        /// Set when the user ticks the cache-download box; the popup is shown only while the stored
        /// setting is still off.
        /// </summary>
        private bool _isShowDownloadSatteliteCacheDataPopup = false;
        /// <summary>
        /// Carries the choice from the popup commands to the popup setter; true stores the download
        /// as enabled, false as disabled.
        /// </summary>
        private bool _isEnableDownloadSatteliteCacheData = false;
        /// <summary>
        /// Static, so one handler serves all instances; OpenEulaCmd builds no command while it is
        /// null.
        /// </summary>
        public static Action<object> EulaCommandExecute;
        private RelayCommand _openEula;

        	#region CTOR
            public GPSSettingsViewModel()
            {
                 // Properties read and write this copy; it is written back only through
                 // SaveViewData.
                 _programSettings = ApplicationManager.SettingsController.GetProgramSettings();
                _wwanDevice = ApplicationManager.DeviceManager
                .GetDeviceController<WwanDeviceController>();
                // Either controller may be null; the visibility getters and
                // DownloadSatelliteDataTechnology check for this before use.
                _gpsController = ApplicationManager.DeviceManager
                .GetDeviceController<GpsDeviceController>();
            }
            #endregion


        #region Properties
            public bool CheckAutoSndRcvGpsDataToThirdPartyOnStartup
            {
                get
                {
                    return _programSettings.AutoSndRcvGpsDataToThirdPartyOnStartup;
                }
                set
                {
                    _programSettings.AutoSndRcvGpsDataToThirdPartyOnStartup = value;
                    this.SaveViewData();
                }
            }

            public bool CheckDownloadSatteliteCacheData
            {
                get
                {
                    return _programSettings.DownloadSatteliteCacheData;
                }
                set
                {
                    // Cleared on every checkbox change so that a stale Enable choice cannot carry
                    // into a later popup.
                    _isEnableDownloadSatteliteCacheData = false;
                    // Disable downloading satellite cache data does not need to show the pop up windows.
                    if(!value)
                    {
                        _programSettings.DownloadSatteliteCacheData = false;
                        this.SaveViewData();
                    }
                    else
                    {
                        //Enable downloading satellite cache data does need to show the pop up windows for disclaimer.
                        _isShowDownloadSatteliteCacheDataPopup = true;
                        // Only the popup is notified; the checkbox stays bound to the unchanged
                        // stored value until the popup resolves.
                        OnPropertyChanged("IsShowDownloadSatteliteCacheDataPopup");
                    }
                    
                }
            }

            public bool IsShowDownloadSatteliteCacheDataPopup
            {
                get
                {
                    // Example: ticking the box sets the flag while the stored value is still
                    // false, so this returns true; after either popup command the flag is false
                    // and this returns false.
                    return !CheckDownloadSatteliteCacheData && _isShowDownloadSatteliteCacheDataPopup;
                }
                set
                {
                    // Only false is acted on; setting true has no effect, because the popup is
                    // opened through CheckDownloadSatteliteCacheData.
                    if(value == false)
                    {
                        _isShowDownloadSatteliteCacheDataPopup = false;
                    
                        this.ProcessDownloadSatteliteCacheData(_isEnableDownloadSatteliteCacheData);
                        OnPropertyChanged("IsShowDownloadSatteliteCacheDataPopup");
                    }
                }
            }

            private void ProcessDownloadSatteliteCacheData(bool isEnable)
            {
                _programSettings.DownloadSatteliteCacheData = isEnable;
                this.SaveViewData();
                // Raising this makes the checkbox re-read the stored value, so after Cancel it
                // shows unticked again.
                OnPropertyChanged("CheckDownloadSatteliteCacheData");
            }

            public ICommand EnableDownloadSatteliteCacheData
            {
                get
                {
                    // A new command is built on every read, unlike OpenEulaCmd, which caches its
                    // instance.
                    return new RelayCommand(delegate(object d)
                    {
                        // Must be set before the popup is cleared, because the popup setter passes
                        // this field to ProcessDownloadSatteliteCacheData.
                        _isEnableDownloadSatteliteCacheData = true;
                        this.IsShowDownloadSatteliteCacheDataPopup = false;
                    });
                }
            }

            public ICommand CancelDownloadSatteliteCacheData
            {
                get
                {
                    return new RelayCommand(delegate(object d)
                    {
                        // Stores false, so the checkbox the user ticked is reverted when the popup
                        // closes.
                        _isEnableDownloadSatteliteCacheData = false;
                        this.IsShowDownloadSatteliteCacheDataPopup = false;
                    });
                }
            }

          
                

            public bool ShowGpsInformationTipOnGpsTab
            {
                get
                {
                    return _programSettings.ShowGpsInformationTipOnGpsTab;
                }
                set
                {
                    _programSettings.ShowGpsInformationTipOnGpsTab = value;
                    this.SaveViewData();
                }
            }

            public bool IsDownloadSatelliteDataTechnlogyVisible
            {
                get
                {
                    // True for XTRA or LTO devices; a missing controller or device state gives
                    // false.
                    return _gpsController != null &&
                        _gpsController.DeviceState != null &&
                        (_gpsController.DeviceState.GpsSupportedTypes == GpsDeviceState.GpsTechnologyType.XTRA || _gpsController.DeviceState.GpsSupportedTypes == GpsDeviceState.GpsTechnologyType.LTO);
                }
            }

            public bool IsEulaVisible
            {
                get
                {
                    // Only XTRA shows the EULA, so an LTO device shows the download option without
                    // it.
                    return _gpsController != null &&
                        _gpsController.DeviceState != null &&
                        _gpsController.DeviceState.GpsSupportedTypes == GpsDeviceState.GpsTechnologyType.XTRA;
                }
            }

            public string AgreementTxt { get { return Properties.Resources.AgreementTxt; } }
            public string AgreementTxtEnd { get { return Properties.Resources.AgreementTxtEnd; } }
            public string AgreeToEula { get { return Properties.Resources.AgreeToEula; } }
            public string EulaFullTxt { get { return Properties.Resources.EulaFullTxt; } }


            public string DownloadSatelliteDataTechnology
            {
                get
                {
                    // XTRA text is the default, so a null device, or one matching neither flag,
                    // shows XTRA; the first flag checked picks the LTO text.
                    string downloadSatelliteDataTypeText = SR_VM.GetString("GPS_Satellite_Technology_XTRA");
                    if (_wwanDevice != null)
                    {
                        if (_wwanDevice.IsEricsson)
                        {
                            downloadSatelliteDataTypeText = SR_VM.GetString("GPS_Satellite_Technology_LTO");
                        }
                        else if (_wwanDevice.IsGOBI)
                        {
                            downloadSatelliteDataTypeText = SR_VM.GetString("GPS_Satellite_Technology_XTRA");
                        }
                    }
                    return downloadSatelliteDataTypeText;
                }
            }

        #endregion



        #region IDataView
        /// <summary>
        /// Method to save the form data of UI.
        /// Updates the DataStore before saving
        /// </summary>
        public void SaveViewData()
        {
            // A null snapshot saves nothing.
            if (_programSettings != null)
            {
                // Only this page's options go over the saved settings, which the other pages save too.
                ProgramSettings saved = ApplicationManager.SettingsController.GetProgramSettings() ?? _programSettings;
                saved.AutoSndRcvGpsDataToThirdPartyOnStartup = _programSettings.AutoSndRcvGpsDataToThirdPartyOnStartup;
                saved.DownloadSatteliteCacheData = _programSettings.DownloadSatteliteCacheData;
                saved.ShowGpsInformationTipOnGpsTab = _programSettings.ShowGpsInformationTipOnGpsTab;
                ApplicationManager.SettingsController.SetProgramSettings(saved);
            }
        }


        #endregion

        #region IHelpProvider
        public void ShowHelp()
        {
            // Opens the help file with no parent control, at the topic named in application
            // settings.
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_GPS);
        }
        #endregion


        public ICommand OpenEulaCmd
        {
            get
            {
                // Until EulaCommandExecute is assigned, this returns null. Once built, the command
                // is cached and calls whatever handler the static field holds at execution time.
                if (_openEula == null && EulaCommandExecute != null)
                {
                    _openEula = new RelayCommand(delegate(object param)
                    {
                        EulaCommandExecute(param);
                    });
                }

                return _openEula;
            }
        }
    }
}
