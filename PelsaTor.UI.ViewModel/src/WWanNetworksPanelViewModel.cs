/*
 * Backs a mobile broadband network panel that scans for networks, filters them by service mode and
 * lets the user pick one manually or leave selection automatic. ScanNetwork asks WwanDevice for a
 * list; OnScanNetworkListCompleted stores it, FilterNetworks narrows it, and UpdateNetworkList
 * refills NetworkList through the dispatcher captured in the constructor. An empty or missing
 * result sets ShowScanNetworkTimeoutError. Broadband settings changes re-run the filter on the
 * stored scan, while device data updates reset the list and reload the current network name. The
 * constructor subscribes to BroadbandSettingsChanged, and OnDispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows.Threading;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using System.Windows.Input;
using System.Windows;
using System.Windows.Forms;
using PelsaTor.Business;

namespace PelsaTor.UI.ViewModel
{
    public class WWanNetworksPanelViewModel : WWanSettingsViewModelBase, IHelpProvider
    {
        public ObservableCollection<WwanNetworkInfoItem> NetworkList
        {
            get;
            private set;
        }

        /// <summary>
        /// Last raw scan result, kept unfiltered so that a settings change can rebuild the visible
        /// list from it without scanning again.
        /// </summary>
        private List<WwanNetworkInfo> _networkList;

        /// <summary>
        /// Captured from the thread that runs the constructor, so the view model must be created on
        /// the UI thread for NetworkList to be changed there.
        /// </summary>
        protected Dispatcher _uiThreadDispatcher;
        private bool _IsScanNetworkInProgress;

        public WWanNetworksPanelViewModel(Window window)
            :base(window)
        {
            Initialize();

            _uiThreadDispatcher = Dispatcher.CurrentDispatcher;
            // Paired with the removal in OnDispose; without that, the settings controller keeps
            // this view model reachable after disposal.
            ApplicationManager.SettingsController.BroadbandSettingsChanged += new EventHandler<EntityChangedEventArgs<BroadbandSettings>>(SettingsController_BroadbandSettingsChanged);
        }

        /// <summary>
        /// Call this function on SelectionMode Change.
        /// </summary>
        public void InvalidateProperies()
        {
            OnPropertyChanged("IsManualSelectNetwork");
            OnPropertyChanged ("IsAutoSelectNetwork");
        }

        protected override void OnDispose()
        {
            // Delegates with the same target and method compare equal, so this new delegate
            // removes the one added in the constructor.
            ApplicationManager.SettingsController.BroadbandSettingsChanged -= new EventHandler<EntityChangedEventArgs<BroadbandSettings>>(SettingsController_BroadbandSettingsChanged);

            base.OnDispose();
        }

        void SettingsController_BroadbandSettingsChanged(object sender, EntityChangedEventArgs<BroadbandSettings> e)
        {
            UpdateNetworkListView();
            // UpdateNetworkListView sets the error when the filtered list is empty; clearing it
            // afterwards means a settings change never leaves the timeout message showing.
            ShowScanNetworkTimeoutError = false;
        }

        protected override void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            base.WwanDevice_DeviceDataUpdated(sender, e);
            // Any device data update hides the scan results and reloads the current network name
            // from settings.
            Refresh();
        }

        private void Initialize()
        {
            NetworkList = new ObservableCollection<WwanNetworkInfoItem>();
            IsNetworkListVisible = false;
            IsScanNetworkInProgress = false;
            // Assigns the field, not the property, so no change notification is raised during
            // construction.
            _CurrentNetwork = BroadbandSettings.NetworkName;
        }

        private void Refresh()
        {
            IsScanNetworkInProgress = false;
            ResetNetworkListView();
            CurrentNetwork = BroadbandSettings.NetworkName;
        }

        private void ResetNetworkListView()
        {
            // Passing null clears the list through UpdateNetworkList, which as a side effect sets
            // ShowScanNetworkTimeoutError to true, so it is cleared again below.
            _uiThreadDispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action<List<WwanNetworkInfo>>(UpdateNetworkList),
                null
            );
            // Runs after the synchronous Invoke, so the list is already empty when it is hidden.
            IsNetworkListVisible = false;
            ShowScanNetworkTimeoutError = false;
        }

        public bool IsScanNetworkInProgress
        {
            get { return _IsScanNetworkInProgress; }
            private set 
            { 
                _IsScanNetworkInProgress = value;
                OnPropertyChanged("IsScanNetworkInProgress");
            }
        }

        private bool _showScanNetworkTimeoutError = false;
        public bool ShowScanNetworkTimeoutError
        {
            get{
                return _showScanNetworkTimeoutError;
            }

            set
            {
                // Skips the notification when the value does not change, which matters because
                // several paths set this flag repeatedly.
                if (_showScanNetworkTimeoutError == value) return;
                _showScanNetworkTimeoutError = value;

                OnPropertyChanged("ShowScanNetworkTimeoutError");
            }
        }

        #region IHelpProvider Members

        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_WWAN_Network);
        }

        #endregion

        #region ScanningNetworks

        private RelayCommand _RefreshNetwork;
        public bool IsManualEnabled
        {
            get
            {
                // The null-conditional calls let this trace run even when no provider is set.
                SMTraceUtility.Info(TraceLevel.Diagnostic, string.Format("ProviderName: \"{0}\", IsNetworkSelectionSupported: \"{1}\"", BroadbandBranding.Provider?.ProviderName, BroadbandBranding.Provider?.IsNetworkSelectionSupported));

                // Manual selection needs a provider that supports network selection and a device
                // for which IsEns is false.
                return BroadbandBranding.Provider != null && BroadbandBranding.Provider.IsNetworkSelectionSupported && !WwanDevice.IsEns;
            }
        }



        public ICommand RefreshNetwork
        {
            get
            {
                if (_RefreshNetwork == null)
                    _RefreshNetwork = new RelayCommand((param) => this.ScanNetwork());
                return _RefreshNetwork;
            }
        }

        private void ScanNetwork()
        {
            // Cleared before the request so a message left from an earlier scan is hidden while
            // waiting for results.
            ShowScanNetworkTimeoutError = false;
            // The result comes back through OnScanNetworkListCompleted rather than as a return
            // value.
            WwanDevice.GetNetworkList(new GenericEventHandler<List<WwanNetworkInfo>>(OnScanNetworkListCompleted),
                                      true, _window);
        }

        private void OnScanNetworkListCompleted(object sender, GenericEventArgs<List<WwanNetworkInfo>> eventArgs)
        {
            _networkList = eventArgs.Message;
            // Stores the raw list first so that later settings changes can filter it again.
            UpdateNetworkListView();
        }

        private void UpdateNetworkListView()
        {
            List<WwanNetworkInfo> filteredNetworkList = FilterNetworks();

            // Invoke is synchronous, so NetworkList is refilled on the UI thread before the
            // visibility line below runs.
            _uiThreadDispatcher.Invoke(
                   DispatcherPriority.Normal,
                   new Action<List<WwanNetworkInfo>>(UpdateNetworkList),
                   filteredNetworkList
                   );
            // For example, if a scan returns three networks and none match the filter, the list is
            // hidden and UpdateNetworkList has set the timeout error.
            IsNetworkListVisible = filteredNetworkList != null && filteredNetworkList.Count > 0;
        }

        private bool _IsNetworkListVisible;
        public bool IsNetworkListVisible
        {
            get { return _IsNetworkListVisible; }
            private set
            {
                _IsNetworkListVisible = value;
                OnPropertyChanged("IsNetworkListVisible");
            }
        }

        /// <summary>
        /// Write-only, for binding. A valid item copies its network ID and name into the settings;
        /// a null item or null Data leaves the settings alone, but the list is hidden either way.
        /// </summary>
        public WwanNetworkInfoItem SelectedNetwork
        {
            set
            {
                if (value != null && value.Data != null)
                {
                    BroadbandSettings.NetworkCode = value.Data.NetworkID;
                    BroadbandSettings.NetworkName = value.Data.NetworkName;
                    _SelectedNetwork = value;
                    // The displayed name comes from the item's ToString, not directly from
                    // NetworkName.
                    CurrentNetwork = value.ToString();             
                }
                IsNetworkListVisible = false;
            }
        }

        private WwanNetworkInfoItem _SelectedNetwork;

        private string _CurrentNetwork;

        public string CurrentNetwork
        {
            get { return _CurrentNetwork; }
            private set
            {
                _CurrentNetwork = value;
                OnPropertyChanged("CurrentNetwork");
            }
         }

        private List<WwanNetworkInfo> FilterNetworks()
        {

            // Returns an empty list rather than null, so UpdateNetworkList still shows the timeout
            // error.
            if (_networkList == null || _networkList.Count == 0) return new List<WwanNetworkInfo>();

            List<WwanNetworkInfo> results = new List<WwanNetworkInfo>();
            bool filterGSM = false;
            bool filterCDMA = false;
            if (BroadbandSettings != null)
            {
                // CDMA modes keep names containing "(3g)" and GSM modes keep "(2g)", compared
                // after ToLower; any other mode, or null settings, keeps every network. With
                // GSMOnly, "Carrier (2G)" is kept and "Carrier (3G)" is dropped.
                if (BroadbandSettings.ServiceMode == ServiceModeEnum.CDMAPreferred || BroadbandSettings.ServiceMode == ServiceModeEnum.CDMAOnly)
                {
                    filterCDMA = true;
                }
                else if (BroadbandSettings.ServiceMode == ServiceModeEnum.GSMPreferred || BroadbandSettings.ServiceMode == ServiceModeEnum.GSMOnly)
                {
                    filterGSM = true;
                }
            }
            foreach (WwanNetworkInfo network in _networkList)
            {
                if ((!filterGSM && !filterCDMA) || (filterGSM && network.NetworkName.ToLower().Contains("(2g)")) || (filterCDMA && network.NetworkName.ToLower().Contains("(3g)")))
                {
                    results.Add(network);
                }
            }

            return results;
        }

        private void UpdateNetworkList(List<WwanNetworkInfo> networkList)
        {
            // Cleared first so that old and new results are never mixed.
            NetworkList.Clear();
            if (networkList != null && networkList.Count > 0)
            {
                ShowScanNetworkTimeoutError = false;
                foreach (WwanNetworkInfo network in networkList)
                {
                    NetworkList.Add (new WwanNetworkInfoItem(network));
                }
            }
            else
            {
                // Both null and empty input land here, including the null passed by
                // ResetNetworkListView.
                ShowScanNetworkTimeoutError = true;
            }
        }

        #endregion

        #region Manual/Auto Radio

        public bool IsManualSelectNetwork
        {
            get 
            { 
                // Has no field of its own; it reads the settings directly, so it always reflects
                // the saved selection.
                return BroadbandSettings.NetworkSelection == ManualAuto.Manual;
            }
            set 
            {
                BroadbandSettings.NetworkSelection = value? ManualAuto.Manual : ManualAuto.Automatic;
                ShowScanNetworkTimeoutError = false;

                OnPropertyChanged("IsManualSelectNetwork");
                // IsNetworkListVisible is raised even though its value does not change here, so
                // bindings that depend on the mode re-read it.
                OnPropertyChanged("IsNetworkListVisible");
                OnPropertyChanged("IsAutoSelectNetwork");
            }
        }

        public bool IsAutoSelectNetwork
        {
            get 
            { 
                return !IsManualSelectNetwork;
            }
            set
            {
                // Goes through IsManualSelectNetwork so that both radio properties are updated and
                // announced in one place.
                this.IsManualSelectNetwork = !value;
            }
        }
        #endregion




    }
}
