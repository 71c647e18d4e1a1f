/*
 * Runs a wizard page where the user picks a broadband provider, loads that provider's firmware
 * onto the wireless WAN device, and then chooses the next wizard step. Start refreshes the
 * activation model and calls UpdatePage. UpdatePage rebuilds Providers, selects the entry matching
 * the current carrier, updates the SIM warning, and recomputes NextAction and NextPage. The Next
 * button or LoadFirmwareCommand calls LoadSelectedFirmware, which marks the page as loading and
 * disables the wizard. The completion callback is marshalled to the UI dispatcher; it clears the
 * loading state, refreshes, reruns UpdatePage and, on success, forces the wizard forward. The file
 * also holds EnumItem, which pairs an enum value with localized display text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using System.Linq;

using PelsaTor.UI.Models;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using System.Windows.Threading;
using PelsaTor.Resources.WPF;
using System.Windows;
using PelsaTor.Common;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    public class ProviderSelectionPageModel : WizardPageModelBase
    {
        /// <summary>
        /// Trace level passed to every verbose SMTraceUtility.Info call in this page.
        /// </summary>
        private const int verboseMessageTraceLevel = 3;
        readonly WwanDeviceController _wwanController;

        readonly IWWanActivationModel model;
        WwanProviderViewModel selectedFirmwareVM;
        bool isFirmwareLoading;

        System.Windows.Threading.Dispatcher _myDispatcher;

        /// <summary>
        /// Backing delegate for IsFirmwareLoadingChanged. It is raised once when a load starts and
        /// once when the load finishes.
        /// </summary>
        private EventHandler _isFirmwareLoadingChanged;
        /// <summary>
        /// Starts true so that IsActivationReady is not blocked before any firmware load has been
        /// attempted.
        /// </summary>
        private bool _isFirmwareSwitchSucceeded = true;


        public ProviderSelectionPageModel(IWWanActivationModel model)
            : base(SR.GetString("ProviderSelection_Instruction"))
        {
            // Captured here so OnLoadingFirmwareFinished can run its work on the application's UI
            // thread, whatever thread the model calls back on.
            _myDispatcher = System.Windows.Application.Current.Dispatcher;

            this.model = model;
            // Whether the command is enabled comes from CanLoadSelectedFirmware. The
            // IsFirmwareLoading setter asks WPF to query it again.
            LoadFirmwareCommand = new RelayCommand(
                o => LoadSelectedFirmware(), 
                o => CanLoadSelectedFirmware());

            _wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            Providers = new ObservableCollection<WwanProviderViewModel>();

        }

        #region Implement

        /// <summary>
        /// Refills Providers from scratch. When IsGOBI is set, each primary provider gets its own
        /// package code if a matching image exists, otherwise the alternate package code, otherwise
        /// -1. An entry with -1 can be selected but never loaded, because CanLoadSelectedFirmware
        /// rejects negative codes. Otherwise the controller's single provider is added with code 0.
        /// If that provider is null, the list stays empty.
        /// </summary>
        void FilterFirmware()
        {
            List<WWANImageInfo> imageInfos = null;
            Providers.Clear();

            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("ProviderSelectionPageModel Providers.Clear;count={0}", Providers.Count));

            if (_wwanController.IsGOBI)
            {

                int packageCode = -1;
                // GetPrimaryProviders fills imageInfos as an out value. The availability checks in
                // the loop look up package codes in that list.
                foreach (Business.BroadbandProvider provider in model.GetPrimaryProviders(out imageInfos))
                {
                    // Reset on every pass so a code found for one provider never carries over to
                    // the next.
                    packageCode = -1;
                    if (_wwanController.IsGobiFirmwareImageAvailable(provider.PackageCode, imageInfos))
                    {
                        packageCode = provider.PackageCode;
                    }
                    else if (_wwanController.IsGobiFirmwareImageAvailable(BroadbandBranding.AlternatePackageCode, imageInfos))
                    {
                        packageCode = BroadbandBranding.AlternatePackageCode;
                    }
                    else
                    {
                        packageCode = -1;
                        SMTraceUtility.Trace(1, "GOBI firmare is not available for default packageCode: " + BroadbandBranding.AlternatePackageCode);
                    }
                    Providers.Add(new WwanProviderViewModel(provider, packageCode));
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("ProviderName={0},Providers.cpount={1}", provider.ProviderName, Providers.Count));
                }
            }
            else if (_wwanController.Provider != null) {
                // This entry always carries package code 0, so whether it can be loaded depends
                // only on the code the model reports as loaded.
                Providers.Add(new WwanProviderViewModel(_wwanController.Provider, 0));
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("ProviderSelectionPageModel foreach;ProviderName={0},Providers.cpount={1};Not GOBI condition; ", _wwanController.Provider.ProviderName, Providers.Count));
            
            }
        }

        public String CurrentCarrier { get { return model.CurrentCarrier; } }

        public System.Collections.ObjectModel.ObservableCollection<WwanProviderViewModel> Providers
        {
            get;
            private set;
        }

        /// <summary>
        /// Changing the selection resets IsFirmwareSwitchSucceeded to true, so a failed load for an
        /// earlier choice does not block readiness for the new one. NextAction is recomputed at
        /// once, but NextPage is set only by UpdatePage.
        /// </summary>
        public WwanProviderViewModel SelectedProvider
        {
            get { return selectedFirmwareVM; }
            set
            {
                selectedFirmwareVM = value;
                IsFirmwareSwitchSucceeded = true;
                SelectNextAction();
                OnPropertyChanged("SelectedProvider");
                OnPropertyChanged("IsFirmwareSwitchSucceeded");
            }
        }

        public ICommand LoadFirmwareCommand { get; private set; }

        /// <summary>
        /// Returns without doing anything when the device is powered off. SelectedProvider is
        /// dereferenced without a null check. OnNextButtonClicked and the command's CanExecute both
        /// go through CanLoadSelectedFirmware, which rules out a null selection.
        /// </summary>
        public void LoadSelectedFirmware()
        {
            if (!_wwanController.IsPowerOn)
            {
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("")); 
                 return;
            }
            // Lets the status text refresh while firmware loads. OnLoadingFirmwareFinishedExecute
            // removes this subscription.
            _wwanController.DeviceStateChanged += new EventHandler<DeviceStateChangedEventArgs>(_wwanController_DeviceStateChanged);
            // Set before the model call, so the wizard is disabled and the command greyed out for
            // the whole load.
            IsFirmwareLoading = true;
            if(_isFirmwareLoadingChanged != null) _isFirmwareLoadingChanged(this, EventArgs.Empty);
                
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("model.LoadFirmware;SelectedProvider.PackageCode={0}", SelectedProvider.PackageCode));
           // The callback may arrive on a thread other than the UI thread;
           // OnLoadingFirmwareFinished handles that.
           model.LoadFirmware(SelectedProvider.PackageCode, OnLoadingFirmwareFinished);
        }

        private void _wwanController_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            OnPropertyChanged("WWanDeviceStatus");
        }

        /// <summary>
        /// Returns false while a load is running, when nothing is selected, when the selection's
        /// package code is negative, or when power is off. Otherwise it returns true only if the
        /// selected code differs from the loaded one. For example, selected 5 and loaded 5 gives
        /// false, because that firmware is already on the device.
        /// </summary>
        public bool CanLoadSelectedFirmware()
        {
            if (IsFirmwareLoading 
                || SelectedProvider == null 
                || SelectedProvider.PackageCode < 0
                || !_wwanController.IsPowerOn)
            {
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("CanLoadSelectedFirmware=false;IsFirmwareLoading={0},SelectedProvider.PackageCode={1},SelectedProvider.PackageCode={2},!_wwanController.IsPowerOn={3}",
                    IsFirmwareLoading,
                    SelectedProvider == null ? "null" : SelectedProvider as Object,
                    SelectedProvider == null ? "SelectedProvider=null" : SelectedProvider.PackageCode as Object,
                    !_wwanController.IsPowerOn));
                return false;
            }

            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("SelectedProvider.PackageCode={0},model.LoadedFirmwarePackageCode{1}",  SelectedProvider.PackageCode , model.LoadedFirmwarePackageCode ));
            // Comparing with the loaded code is what keeps Next from reloading firmware that is
            // already in place.
            return SelectedProvider.PackageCode != model.LoadedFirmwarePackageCode;
        }

        /// <summary>
        /// Callback handed to model.LoadFirmware. It runs the completion directly on the UI thread,
        /// or hands it to the dispatcher otherwise.
        /// </summary>
        private void OnLoadingFirmwareFinished(object sender, GenericEventArgs<OperationResults> args)
        {
            if (_myDispatcher.CheckAccess())
            {
                OnLoadingFirmwareFinishedExecute(args);
            }
            else
            {
                // Dispatcher.Invoke is synchronous, so the calling thread waits until the
                // UI-thread work has finished.
                _myDispatcher.Invoke(
                    new Action(() =>
                    {
                        OnLoadingFirmwareFinishedExecute(args);
                    })
                    );
            }
        }

        public bool IsFirmwareSwitchSucceeded
        {
            get { return _isFirmwareSwitchSucceeded; }
            set
            {
                _isFirmwareSwitchSucceeded = value;
                OnPropertyChanged("IsFirmwareSwitchSucceeded");
            }
        }

        /// <summary>
        /// Any device without Cdma1x support counts as GSM. A missing controller also yields true.
        /// </summary>
        public bool IsGsmTechnology
        {
            get
            {
                if (null == _wwanController)
                    return true;
                return !_wwanController.SupportTechnology(TechnologyMask.Cdma1x);
            }
        }

        public string SimNotFunctionalMessage
        {
            get;
            private set;
        }


        /// <summary>
        /// Completes a firmware load on the UI thread. The loading state is cleared first so the
        /// wizard is enabled again. The model is refreshed before UpdatePage so that filtering,
        /// selection and readiness see the newly loaded package code. The wizard is pushed on only
        /// when the load succeeded and the recomputed NextAction is ShowNextPage or End.
        /// </summary>
        private void OnLoadingFirmwareFinishedExecute(GenericEventArgs<OperationResults> args)
        {

            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***###OnLoadingFirmwareFinishedExecute###***"));
            IsFirmwareLoading = false;
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***IsFirmwareLoading = false***"));
            if (_isFirmwareLoadingChanged != null) _isFirmwareLoadingChanged(this, EventArgs.Empty);

            // Delegates compare equal by target and method, so removing a new delegate for the
            // same handler removes the one added in LoadSelectedFirmware.
            _wwanController.DeviceStateChanged -= new EventHandler<DeviceStateChangedEventArgs>(_wwanController_DeviceStateChanged);
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***model.RefreshActivationData***"));
            model.RefreshActivationData();
            if (args.Message == OperationResults.Success)
            {
                IsFirmwareSwitchSucceeded = true;
            }
            else
            {
                IsFirmwareSwitchSucceeded = false;
            }
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsFirmwareSwitchSucceeded={0}", IsFirmwareSwitchSucceeded));
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***UpdatePage***"));
            // UpdatePage recomputes NextAction, and the check below reads the result.
            UpdatePage();

            if (args.Message == OperationResults.Success)
            {
                if (this.NextAction == NextActionType.ShowNextPage || this.NextAction == NextActionType.End)
                {
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("this.WizardViewModel.ForceNextPage();"));
                    this.WizardViewModel.ForceNextPage();
                }
                else
                {
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("this.NextAction == NextActionType.ShowNextPage => False"));
                }
            }
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***###OnLoadingFirmwareFinishedExecute END###***"));
        }

        /// <summary>
        /// Transitional radio, network and power states are checked in a fixed order, and the first
        /// match wins. Only when none is active does the steady DeviceState decide the text. A
        /// missing controller reads as Off.
        /// </summary>
        public string WWanDeviceStatus
        {
            get
            {
                if (_wwanController == null)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.Off);

                if (_wwanController.RadioProperties.IsEnabling)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.RadioTurningOn);
                if (_wwanController.RadioProperties.IsDisabling)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.RadioTurningOff);
                if (_wwanController.NetworkProperties.IsCancellingConnect)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.AbortingConnect);
                if (_wwanController.NetworkProperties.IsConnecting)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.Connecting);
                if (_wwanController.NetworkProperties.IsDisconnecting)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.Disconnecting);
                if (_wwanController.PowerProperties.IsPoweringOn)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.Initializing);
                if (_wwanController.PowerProperties.IsPoweringOff)
                    return TechnologyTypeText.GetStateDescription(PhysicalState.TurningOff);

                return TechnologyTypeText.GetStateDescription(_wwanController.DeviceState.State);
            }
        }

        /// <summary>
        /// Explicit accessors over the private delegate, which LoadSelectedFirmware and
        /// OnLoadingFirmwareFinishedExecute invoke directly.
        /// </summary>
        public event EventHandler IsFirmwareLoadingChanged {
            add { _isFirmwareLoadingChanged += value; }
            remove { _isFirmwareLoadingChanged -= value; }
        }

        /// <summary>
        /// The setter also sets WizardViewModel.IsDisabled to the same value, which locks wizard
        /// navigation during a load. InvalidateRequerySuggested makes WPF call CanExecute again, so
        /// LoadFirmwareCommand's enabled state follows the change.
        /// </summary>
        public bool IsFirmwareLoading
        {
            get { return isFirmwareLoading; }
            private set
            {
                WizardViewModel.IsDisabled = isFirmwareLoading = value;
                OnPropertyChanged("IsFirmwareLoading");

                CommandManager.InvalidateRequerySuggested();
            }
        }
        #endregion

        /// <summary>
        /// &amp;&amp; binds tighter than ||. The page is valid when there is firmware to load, or
        /// when activation is ready and the device is not yet activated.
        /// </summary>
        public override bool Validate()
        {
            return CanLoadSelectedFirmware() || IsActivationReady() && !_wwanController.IsActivated;
        }	


        /// <summary>
        /// Ready means all of these hold: the device and data checks pass, the last firmware switch
        /// did not fail, the selected provider's file name matches the current carrier (ignoring
        /// case), and its package code equals the loaded one. A null selection is caught by
        /// IsDeviceAndDataNotReady, so the dereference on the last line only runs with a selection.
        /// </summary>
        public bool IsActivationReady()
        {
            if (IsDeviceAndDataNotReady())
            {
                return false;
            }

            if (!IsFirmwareSwitchSucceeded)
                return false;

            return ProvidersEqual(SelectedProvider.ProviderFileName, model.CurrentCarrier) && SelectedProvider.PackageCode == model.LoadedFirmwarePackageCode;
        }


        /// <summary>
        /// Returns true when nothing is selected, when the carrier is empty or "auto-detect", or
        /// when power is off. When IsGOBI is set, a negative loaded package code also counts. For
        /// example, a device without IsGOBI that reports loaded code -1 can still be ready.
        /// </summary>
        public bool IsDeviceAndDataNotReady()
        {

            string strPrefix = this.GetType().Name + ".IsDeviceAndDataNotReady: ";
            bool isSelectNull = SelectedProvider == null;
            bool isNullCurrCarr = String.IsNullOrEmpty(model.CurrentCarrier);
            bool isCurrCarrAuto = model.CurrentCarrier == "auto-detect";
            bool isNotLoadCode = model.LoadedFirmwarePackageCode < 0;
            // True when the power is off.
            bool isPowerOff = !_wwanController.IsPowerOn;

            SMTraceUtility.Info(verboseMessageTraceLevel, strPrefix + "Is GOBI  = " + _wwanController.IsGOBI);
            SMTraceUtility.Info(verboseMessageTraceLevel, strPrefix + "SelectedProvider = " + SelectedProvider);
            SMTraceUtility.Info(verboseMessageTraceLevel, strPrefix + "Current Carrier = " + model.CurrentCarrier );
            SMTraceUtility.Info(verboseMessageTraceLevel, strPrefix + "Loaded Firmware Package Code = " + model.LoadedFirmwarePackageCode);
            SMTraceUtility.Info(verboseMessageTraceLevel, strPrefix + "Is Power off  = " + isPowerOff );

            bool result = isSelectNull || isNullCurrCarr  || isCurrCarrAuto || isPowerOff;
            if(_wwanController.IsGOBI)
                result = result||isNotLoadCode;
          
            return result;
        }

        /// <summary>
        /// NextAction gets a default here, which UpdatePage then overwrites. The model is refreshed
        /// first so UpdatePage works with current carrier and firmware data.
        /// </summary>
        public override void Start()
        {
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***Start***"));
            base.Start();
            NextAction = NextActionType.ShowNextPage;
            model.RefreshActivationData();

     
            UpdatePage();
        }

        #region

        /// <summary>
        /// Order matters. Selection searches Providers, so filtering comes first. NextAction and
        /// NextPage depend on the selection, so they come last.
        /// </summary>
        private void UpdatePage()
        {
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***FilterFirmware***"));
            FilterFirmware();
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***SetSelectedProviderToCurrent***"));
            SetSelectedProviderToCurrent();
            UpdateSimStatusWarningMessage();
            SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***UpdateNextAction***"));
            SelectNextAction();
            SelectNextPage();
        }


        #region Update Next Page

        /// <summary>
        /// Leaves NextPage unchanged when activation is not ready. Sets it to null once the device
        /// is already activated. Otherwise SelectActivationPage picks it.
        /// </summary>
        private void SelectNextPage()
        {
            if (!IsActivationReady())
                return;

            if (_wwanController.IsActivated)
            {
                NextPage = null;
                return;
            }

            WizardPageModelBase nextPagefromStatic = null;
            SelectActivationPage(model, out nextPagefromStatic);
            NextPage = nextPagefromStatic;
        }

        /// <summary>
        /// Returns a method-choice page only when the model allows wizard activation and the
        /// firmware matches the SIM. The provider's IsSprintProvider flag picks which method page.
        /// Every other case falls through to the phone-only page.
        /// </summary>
        public static void SelectActivationPage(IWWanActivationModel activationModel, out WizardPageModelBase nextPage)
        {
            nextPage = null;
            bool activateByWizard = activationModel.CanActivateByWizard();
            bool firmwareMatchesSIM = activationModel.FirmwareMatchesSIM();
            if (activateByWizard)
            {
                if (firmwareMatchesSIM)
                {
                    SMTraceUtility.Info(4, String.Format("True;new ActivateMethodPageModel"));
                                       if (activationModel.Provider.IsSprintProvider)
                        nextPage = new SprintActivateMethodPageModel(activationModel);
                    else
                        nextPage = new OtherActivateMethodPageModel(activationModel);
                    return;
                }
            }
           SMTraceUtility.Info(4, String.Format("False;CanActivateByWizard={0},FirmwareMatchesSIM={1}", activateByWizard, firmwareMatchesSIM));

            SMTraceUtility.Info(4, String.Format("False;new ActivateByPhoneOnlyPageModel"));
            nextPage = new ActivateByPhoneOnlyPageModel(activationModel);
        }

        /// <summary>
        /// Precedence is locked, then blocked, then missing. A working SIM clears the message. For
        /// non-GSM devices the message keeps its previous value, but the change notification is
        /// still raised.
        /// </summary>
        private void UpdateSimStatusWarningMessage()
        {
            if (IsGsmTechnology)
            {
                if (_wwanController.IsSimLocked)
                {
                    SimNotFunctionalMessage = SR_VM.GetString("WWANSettings_SIM_Locked");
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsSimBlocked=True"));
                }
                else if (_wwanController.IsSimBlocked)
                {
                    SimNotFunctionalMessage = SR_VM.GetString("WWAN_SIM_Blocked");
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsSimBlocked=True"));
                }
                else if (!_wwanController.IsSimPresent)
                {
                    SimNotFunctionalMessage = SR_VM.GetString("WWAN_SIM_Missing");
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsSimPresent=False"));
                }
                else
                {
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsGsmTechnology=True"));
                    SimNotFunctionalMessage = string.Empty;
                }
            }
            else
            {
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("IsGsmTechnology=False"));
            }

            OnPropertyChanged("SimNotFunctionalMessage");
        }
        #endregion


        /// <summary>
        /// Maps readiness to End when the device is already activated, to ShowNextPage when it is
        /// not, and to ShowCurrentPage when activation is not ready.
        /// </summary>
        private void SelectNextAction()
        {
            if (IsActivationReady())
            {
                if (_wwanController.IsActivated)
                {
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("NextActionType.Finish"));
                    NextAction = NextActionType.End;
                }
                else
                {
                    SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("NextActionType.ShowNextPage"));
                    NextAction = NextActionType.ShowNextPage;
                }
            }
            else
            {
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("NextActionType.ShowCurrentPage"));
                NextAction = NextActionType.ShowCurrentPage;
            }
        }


        /// <summary>
        /// Picks the first provider whose file name matches the current carrier, ignoring case. If
        /// the carrier is empty, "auto-detect", or has no match, the selection stays as it was and
        /// a trace is written.
        /// </summary>
        private void SetSelectedProviderToCurrent()
        {
            if (!String.IsNullOrEmpty(model.CurrentCarrier) && model.CurrentCarrier != "auto-detect")
            {
                WwanProviderViewModel provider = Providers.FirstOrDefault<WwanProviderViewModel>(provider1 => ProvidersEqual(provider1.ProviderFileName, model.CurrentCarrier));
                if (provider != null)
                {

                    SMTraceUtility.Info(verboseMessageTraceLevel,
                    String.Format("Found provider: " +
                    "DisplayName={0},Name={1},ProviderFileName={2},model.CurrentCarrier={3}",
                    provider.DisplayName ?? "null", provider.Name, provider.ProviderFileName, model.CurrentCarrier));

                    SelectedProvider = provider;
                }
                else
                {

                    SMTraceUtility.Trace(1, String.Format("Cannot find provider for model.CurrentCarrier({0})", model.CurrentCarrier));
                }
            }
            else
            {

                SMTraceUtility.Trace(1, String.Format("Invalid model.CurrentCarrier({0})", model.CurrentCarrier));
            }

            
        }
        #endregion

        /// <summary>
        /// Case-insensitive comparison using the current thread's culture.
        /// </summary>
        private bool ProvidersEqual(String l, String r)
        {
            return String.Compare(l, r, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0;
        }


        /// <summary>
        /// Starts a load only when CanLoadSelectedFirmware allows it; otherwise this override does
        /// nothing.
        /// </summary>
        public override void OnNextButtonClicked()
        {
            if (CanLoadSelectedFirmware())
            {
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("OnNextButtonClicked =True"));
                SMTraceUtility.Info(verboseMessageTraceLevel, String.Format("***LoadSelectedFirmware***"));
                LoadSelectedFirmware();
            }
        }
    }


    /// <summary>
    /// The resource key is built from the enum's full type name, with dots replaced by underscores,
    /// then an underscore and the value name. For example, value Red of My.Ns.Color gives key
    /// My_Ns_Color_Red. The text is looked up once in the constructor, so setting Value later does
    /// not change Text.
    /// </summary>
    public class EnumItem<TEnum>
    {
        protected string _resourceKeyPrefix;
        protected string _text;

        public EnumItem(TEnum _value)
        {
            this.Value = _value;
            _resourceKeyPrefix = typeof(TEnum).FullName.Replace('.', '_') + '_';
            _text = SR_VM.GetString(_resourceKeyPrefix + Value.ToString());
        }

        public TEnum Value { get; set; }

        public string Text { get { return _text; } }

        public override string ToString()
        {
            return _text;
        }
    }
}
