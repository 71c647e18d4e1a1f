/*
 * Backs the WWAN carrier pane: it lists carrier firmware images, keeps the selected index in step
 * with the device's current image, and switches images when the user picks a different entry. The
 * constructor reads two saved preferences, subscribes to three controller events and keeps the
 * shared activation model. Each event handler only re-raises PropertyChanged for the bindings that
 * depend on device state, and Dispose removes the same three handlers. Choosing a carrier goes
 * from SelectedCarrierInfoIndex to SelectCarrier to SetCarrierImage, with the window disabled
 * until SetCarrierImageCallback reloads the current image and re-enables it. Preference changes
 * are written back through SaveViewData.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using PelsaTor.Business;
using static PelsaTor.Business.BroadbandBranding;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel.Properties;
using Controller = PelsaTor.Business.Controllers.Controller;

namespace PelsaTor.UI.ViewModel
{
    public class WWanCarrierPaneViewModel : WWanSettingsViewModelBase, IOperationProgress, ISaveViewData, IHelpProvider
    {
        /// <summary>
        /// Null when the device manager has no WWAN controller; the constructor then skips the
        /// subscriptions and leaves _model null.
        /// </summary>
        private WwanDeviceController wwanDeviceController;
        private WWanActivationModel _model;
        private bool isAutoFirmware;
        private bool isAutoShowVZUsage;
        private string _carrierOperationType;
        private RelayCommand _selectCarrier;
        /// <summary>
        /// -1 means no entry is selected; RefreshCurrentCarrierInfoIndex writes this field directly
        /// so that matching the device's image never starts a carrier switch through the property
        /// setter.
        /// </summary>
        private int _selectedCarrierInfoIndex = -1;
        private RelayCommand _activateCarrier;
        private CarrierList _carrierList;
        private bool _IsOperationInProgress;

        public WWanCarrierPaneViewModel(Window window)
            : base(window)
        {
            ProgramSettings settings = ApplicationManager.SettingsController.GetProgramSettings();
            this.isAutoShowVZUsage = settings.AutoShowVZUsage;

            this.isAutoFirmware = settings.AutoFirmwareSwitch;

            wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            // Runs before the subscriptions, so the initial selection shows the image already on
            // the device.
            RefreshCurrentCarrierInfoIndex();

            if (wwanDeviceController != null)
            {
                wwanDeviceController.DeviceStateChanged += wwanDeviceController_DeviceStateChanged;
                wwanDeviceController.DeviceDataUpdated += wwanDeviceController_DeviceDataUpdated;
                wwanDeviceController.CurrentCarrierImageChanged += wwanDeviceController_CurrentCarrierImageChanged;

                // Set only when a controller exists, which is why IsReadyToActivate treats a null
                // model as not ready.
                _model = WWanActivationModel.Instance;
            }
        }

        void wwanDeviceController_CurrentCarrierImageChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("CanEnableActivateButton");
            OnPropertyChanged("CanEnableActivateActionButton");
            OnPropertyChanged("IsSelectCarrierAvailable");
            OnPropertyChanged("IsReadyToActivate");
        }

        void wwanDeviceController_DeviceDataUpdated(object sender, EventArgs e)
        {
            // Re-syncs the selection first so the properties raised below are read against the
            // current carrier.
            RefreshCurrentCarrierInfoIndex();

            OnPropertyChanged("IsAutoShowVZUsage");
            OnPropertyChanged("IsProviderListEnabled");
            OnPropertyChanged("IsVerizonCarrier");
            OnPropertyChanged("IsVerizonProviderAndConnected");
            OnPropertyChanged("CurrentCarrierName");
            OnPropertyChanged("IsReadyToActivate");
        }

        public override void Dispose()
        {
            // Matches the constructor's guarded subscriptions; without removal the controller
            // would keep this view model reachable after the pane closes.
            if (wwanDeviceController != null)
            {
                wwanDeviceController.DeviceDataUpdated -= wwanDeviceController_DeviceDataUpdated;
                wwanDeviceController.DeviceStateChanged -= wwanDeviceController_DeviceStateChanged;
                wwanDeviceController.CurrentCarrierImageChanged -= wwanDeviceController_CurrentCarrierImageChanged;
            }

            base.Dispose();
        }

        void wwanDeviceController_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            OnPropertyChanged("CanEnableActivateButton");
            OnPropertyChanged("CanEnableActivateActionButton");
            OnPropertyChanged("IsSelectCarrierAvailable");
            OnPropertyChanged("IsReadyToActivate");
        }

        public bool IsGobiDevice
        {
            get { return wwanDeviceController.IsGOBI; }
        }

        public bool IsAutoFirmware
        {
            // Always reports true, and the setter stores true whatever value a binding sends, so
            // IsProviderListEnabled is always true as well.
            get { return true; }
            set
            {
                this.isAutoFirmware = true; //force value to be true

                SaveViewData();

                OnPropertyChanged("IsAutoFirmware");
                OnPropertyChanged("IsProviderListEnabled");
            }
        }

        public bool IsProviderListEnabled
        {
            get { return IsAutoFirmware || IsConnected; }
        }

        public bool CanEnableActivateButton
        {
            get
            {
                return WwanDevice.IsInitialized
                        && CarrierList != null
                        && CarrierList.Count > 0
                        && !IsConnected && WwanDevice.IsPowerOn;
            }
        }

        public bool CanEnableActivateActionButton
        {
            get
            {
                // Same test as CanEnableActivateButton without the requirement for a non-empty
                // carrier list.
                return WwanDevice.IsInitialized
                        && !IsConnected && WwanDevice.IsPowerOn;
            }
        }

        public bool IsReadyToActivate
        {
            get
            {
                if (_model == null)
                {
                    return false;
                }

                return _model.IsReadyToActivate();
            }
        }

        public bool IsAutoShowVZUsage
        {
            get { return this.isAutoShowVZUsage; }
            set
            {
                this.isAutoShowVZUsage = value;

                SaveViewData();

                OnPropertyChanged("IsAutoShowVZUsage");
            }
        }

        public bool IsVerizonCarrier
        {
            // True only when the branding provider's file name is exactly vzw.xml; the comparison
            // is case-sensitive.
            get { return PelsaTor.Business.BroadbandBranding.Provider != null && PelsaTor.Business.BroadbandBranding.Provider.ProviderFilename == "vzw.xml"; }
        }

        public bool IsVerizonProviderAndConnected
        {
            get
            {
                // Looks the controller up again rather than using the field captured in the
                // constructor.
                WwanDeviceController controller = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

                return (IsVerizonCarrier && controller.NetworkProperties.IsConnected);
            }
        }

        public bool IsSimLocked
        {
            // The SIM states apply only under GSM technology; on any other technology all three
            // properties report false.
            get { return IsGsmTechnology && WwanDevice.IsSimLocked; }
        }

        public bool IsSimBlocked
        {
            get { return IsGsmTechnology && WwanDevice.IsSimBlocked; }
        }

        public bool IsSimMissing
        {
            get { return IsGsmTechnology && WwanDevice.IsSimPresent == false; }
        }

        public bool IsSelectCarrierAvailable
        {
            get
            {
                // Allowed only when the device is enabled and the link is idle: not connected,
                // connecting or disconnecting.
                return WwanDevice.Enabled
                    && !WwanDevice.NetworkProperties.IsConnected
                    && !WwanDevice.NetworkProperties.IsConnecting
                    && !WwanDevice.NetworkProperties.IsDisconnecting;
            }
        }

        public string CarrierOperationType
        {
            get { return _carrierOperationType; }
        }

        #region ICommand Members

        public ICommand SelectCarrier
        {
            get
            {
                if (_selectCarrier == null)
                {
                    // Created once on first access and reused, with CanSelectCarrier as its
                    // CanExecute test.
                    _selectCarrier = new RelayCommand(
                                             (object param) => SelectCarrierExecute(param),
                                             (object param) => CanSelectCarrier(param)
                                             );
                }

                return _selectCarrier;
            }
        }

        public ICommand ActivateCarrier
        {
            get
            {
                if (_activateCarrier == null)
                {
                    // No CanExecute delegate, so the command is always enabled;
                    // ActivateCarrierExecute does the power check itself.
                    _activateCarrier = new RelayCommand(
                        (object param) => ActivateCarrierExecute(param)
                        );
                }

                return _activateCarrier;
            }
        }
        #endregion

        private void ActivateCarrierExecute(object param)
        {
            if (WwanDevice == null || WwanDevice.IsPowerOn == false)
            {
                return;
            }

            // Calling ToString requires a non-null parameter; the text is stored before the
            // command runs, so CarrierOperationType exposes it while ActivateWwanCommand works
            // with this view model.
            this._carrierOperationType = param.ToString();

            ActivateWwanCommand.Command.Invoke(this);
        }

        private void SelectCarrierExecute(object param)
        {
            if (!CanSelectCarrier(param))
            {
                return;
            }

            CarrierInfo selectCarrierInfo = CarrierList[SelectedCarrierInfoIndex];

            // The window is disabled and progress is flagged before the asynchronous call so no
            // second selection can start; SetCarrierImageCallback undoes both.
            this._window.IsEnabled = false;
            this.IsOperationInProgress = true;

            WwanDevice.SetCarrierImage(
                      selectCarrierInfo.ImageInfo
                    , SetCarrierImageCallback
                    , false);
        }

        /// <summary>
        /// Rejects the selection when power is off, nothing is selected, the entry has no image
        /// info, or the entry is the active image matched on both carrier code and region code.
        /// Example: current code A in region 1 with selected A in region 2 gives true, because a
        /// region change still counts as a switch.
        /// </summary>
        private bool CanSelectCarrier(object param)
        {
            if (WwanDevice == null
             || WwanDevice.IsPowerOn == false
             || SelectedCarrierInfoIndex < 0)
            {
                return false;
            }

            CarrierInfo selectCarrierInfo = CarrierList[SelectedCarrierInfoIndex];

            if (selectCarrierInfo == null || selectCarrierInfo.ImageInfo == null)
            {
                return false;
            }

            if (selectCarrierInfo.ImageInfo.CarrierCode == CurrentCarrierInfo.ImageInfo.CarrierCode
             && selectCarrierInfo.ImageInfo.RegionCode == CurrentCarrierInfo.ImageInfo.RegionCode)
            {
                return false;
            }
            
            return true;
        }

        private void RefreshCurrentCarrierInfoIndex()
        {
            if (CarrierList != null
             && WwanDevice != null
             && WwanDevice.CurrentCarrierImageInfo != null
             && string.IsNullOrEmpty(WwanDevice.CurrentCarrierImageInfo.Carrier) == false)
            {
                // Matches on the Carrier string only, and the first match in list order wins.
                // Example: list [X, Y, Y2] where Y and Y2 share Carrier Y, with the device on Y,
                // gives index 1.
                var currentCarrier = CarrierList.Where(carrierInfo => carrierInfo.ImageInfo.Carrier == WwanDevice.CurrentCarrierImageInfo.Carrier);

                // With no match, the previous index is left unchanged.
                if (currentCarrier != null && currentCarrier.Count() > 0)
                {
                    _selectedCarrierInfoIndex = CarrierList.IndexOf(currentCarrier.First());

                    OnPropertyChanged("CanEnableActivateButton");
                    OnPropertyChanged("SelectedCarrierInfoIndex");
                }
            }
        }

        protected override void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            // Syncs the selection before the base class handles the update.
            RefreshCurrentCarrierInfoIndex();
            base.WwanDevice_DeviceDataUpdated(sender, e);
        }

        private void SetCarrierImageCallback(object sender, GenericEventArgs<OperationResults> args)
        {
            // The current carrier is rebuilt and its bindings raised only when the device reports
            // a refreshed image; otherwise just the progress flag and the window are restored.
            if (WwanDevice.RefreshCurrentCarrierImageInfo())
            {
                CurrentCarrierInfo = new CarrierInfo(WwanDevice.CurrentCarrierImageInfo);

                SelectedCarrierInfoIndex = -1;
                OnPropertyChanged("SelectedCarrierInfoIndex");
                OnPropertyChanged("CurrentCarrierName");
                OnPropertyChanged("CanEnableActivateButton");
                OnPropertyChanged("IsVerizonCarrier");
            }

            this.IsOperationInProgress = false;
            // Dispatcher.Invoke runs SetEnabled on the thread that owns the window, whichever
            // thread raised this callback.
            this._window.Dispatcher.Invoke(new MethodInvoker(SetEnabled));
        }

        private void SetEnabled()
        {
            this._window.IsEnabled = true;
        }

        #region Public Members

        /// <summary>
        /// Created lazily once and never null afterwards.
        /// </summary>
        public CarrierList CarrierList
        {
            get
            {
                if (_carrierList == null)
                {
                    _carrierList = new CarrierList();
                }

                return _carrierList;
            }
        }


        public int SelectedCarrierInfoIndex
        {
            get { return _selectedCarrierInfoIndex; }
            set
            {
                // Ignores -1 and repeats of the current index, so clearing or re-setting the
                // selection never triggers a switch.
                if (_selectedCarrierInfoIndex == value || value == -1)
                {
                    return;
                }

                _selectedCarrierInfoIndex = value;

                // Assigning an index starts the image switch at once when CanSelectCarrier allows
                // it. For example, moving from 0 to 2 onto a different carrier code calls
                // SetCarrierImage.
                if (SelectCarrier.CanExecute(null))
                {
                    SelectCarrier.Execute(null);
                }
            }
        }

        public bool IsOperationInProgress
        {
            get { return _IsOperationInProgress; }
            private set
            {
                _IsOperationInProgress = value;
                OnPropertyChanged("IsOperationInProgress");
            }
        }

        public void Close()
        {
            this._window.Close();
        }

        public void SaveViewData()
        {
            // Read-modify-write: the whole settings object is fetched and stored back, so only
            // these two fields change.
            ProgramSettings settings = ApplicationManager.SettingsController.GetProgramSettings();

            settings.AutoShowVZUsage = this.IsAutoShowVZUsage;
            settings.AutoFirmwareSwitch = this.isAutoFirmware;

            ApplicationManager.SettingsController.SetProgramSettings(settings);
        }

        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Settings.Default.Help_Settings_WWAN_Provider);
        }

        #endregion
    }
}
