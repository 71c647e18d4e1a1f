/*
 * Presents WWAN connection options: roaming modes taken from the RoamingModeEnum values, and the
 * data network modes the device supports for its technology. Both lists are built in the
 * constructor and rebuilt under a lock on each device data update, after which the list and
 * selection bindings are refreshed. The selected items are derived from the current
 * BroadbandSettings by matching on enum value through this class's own comparers. Assigning one
 * writes the setting, stores it and sends a save request. Building the data network list can also
 * remap the in-memory service mode to one that is valid for the device's technology.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PelsaTor.Business;
using static PelsaTor.Business.BroadbandBranding;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.UI.ViewModel.Properties;
namespace PelsaTor.UI.ViewModel
{
    public class WWanConnectionPanelViewModel : WWanSettingsViewModelBase, IEqualityComparer<EnumItem<ServiceModeEnum>>, IEqualityComparer<EnumItem<RoamingModeEnum>>, IHelpProvider
    {
        /// <summary>
        /// Serializes list rebuilds and their notifications when updates overlap.
        /// </summary>
        private object _updateLock = new object();
        
        public WWanConnectionPanelViewModel(Window window) : base(window)
        {
            SetRoamingModeList();
            SetDataNetworkList();
        }


        protected override void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            // The base class runs first, so device state reflects the update before the lists are
            // rebuilt.
            base.WwanDevice_DeviceDataUpdated(sender, e);
            
            lock (_updateLock)
            {
                SetRoamingModeList();
                SetDataNetworkList();

                OnPropertyChanged("RoamingModeList");
                OnPropertyChanged("DataNetworkModeList");
                OnPropertyChanged("SelectedRoamingMode");
                OnPropertyChanged("SelectedServiceMode");
            }
        }

        #region Public Members

        public List<EnumItem<RoamingModeEnum>> RoamingModeList { get; private set; }

        public EnumItem<RoamingModeEnum> SelectedRoamingMode
        {
            get
            {
                // Contains uses this class's comparer, which matches on Value alone, so a new item
                // built from the setting finds its list entry. Single then returns that list
                // instance for the binding. The result is null when the setting is not offered,
                // for example Undefined.
                if (RoamingModeList.Contains(new EnumItem<RoamingModeEnum>(BroadbandSettings.RoamingMode), this))
                {
                    return RoamingModeList.Single(item => BroadbandSettings.RoamingMode == item.Value);
                }

                return null;
            }
            set
            {
                // Null is ignored, so a cleared selection leaves the setting unchanged.
                if (value != null)
                {
                    // Order matters: the in-memory setting changes first, is handed to the
                    // settings controller, and then the save request with the matching action is
                    // sent.
                    BroadbandSettings.RoamingMode = value.Value;
                    ApplicationManager.SettingsController.SetBroadbandSettings(BroadbandSettings);
                    ApplicationManager.SettingsController.SendRequest(String.Empty, ProfileAction.SaveRoamingMode);
                }
            }
        }

        public List<EnumItem<ServiceModeEnum>> DataNetworkModeList { get; private set; }

        public EnumItem<ServiceModeEnum> SelectedServiceMode
        {
            get
            {
                // Same lookup as SelectedRoamingMode; null when the stored mode is missing from
                // this technology's list.
                if (DataNetworkModeList.Contains(new EnumItem<ServiceModeEnum>(BroadbandSettings.ServiceMode), this))
                {                    
                    return DataNetworkModeList.Single(item => BroadbandSettings.ServiceMode == item.Value);
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    BroadbandSettings.ServiceMode = value.Value;
                    ApplicationManager.SettingsController.SetBroadbandSettings(BroadbandSettings);
                    ApplicationManager.SettingsController.SendRequest(String.Empty, ProfileAction.SaveServiceMode);
                }
            }
        }

        private bool IsSameServiceMode(EnumItem<ServiceModeEnum> item)
        {
            return BroadbandSettings.ServiceMode == item.Value;
        }

        #endregion

        #region Protected/Private Members

        private void SetRoamingModeList()
        {
            List<RoamingModeEnum> roamingModeList = new List<RoamingModeEnum>((Enum.GetValues(typeof (RoamingModeEnum)) as RoamingModeEnum[]).Distinct());

            // Each mode once (GetValues repeats a value for each of its names), and Undefined is no mode to offer.
            roamingModeList.Remove(RoamingModeEnum.Undefined);

            // NationalAndInternationalRoaming is not offered either.
            if (roamingModeList.Contains(RoamingModeEnum.NationalAndInternationalRoaming))
            {
                roamingModeList.Remove(RoamingModeEnum.NationalAndInternationalRoaming);
            }
            
            // The offered order follows the order in which Enum.GetValues returns the values.
            this.RoamingModeList = ViewModelUtility.CreateEnumItemList(roamingModeList.ToArray());
        }

        private void SetDataNetworkList()
        {
            List<ServiceModeEnum> serviceModeList = null;

            // CDMA is tested first, so a device that supports both technologies gets the CDMA
            // list.
            if (WwanDevice.SupportTechnology(TechnologyMask.CDMA))
            {
                serviceModeList = new List<ServiceModeEnum>(WwanDevice.ServiceModeListCDMA);

                bool isSprint = WwanDevice.Provider != null && WwanDevice.Provider.ProviderFilename.ToLower().Contains("sprint");

                if (isSprint)
                {
                    // For this provider the CDMA entry is dropped only when it is found at an
                    // index above zero.
                    int itemIndex = serviceModeList.IndexOf(ServiceModeEnum.CDMA);

                    if (itemIndex > 0)
                    {
                        serviceModeList.RemoveAt(itemIndex);
                    }
                }
                // Adjust the service mode for this tech
                if (BroadbandSettings.ServiceMode == ServiceModeEnum.Automatic)
                {
                    // Example: a saved Automatic becomes Hybrid on a CDMA device. These remaps
                    // change BroadbandSettings only in memory; nothing is saved here.
                    BroadbandSettings.ServiceMode = ServiceModeEnum.Hybrid;
                }
                else if (BroadbandSettings.ServiceMode == ServiceModeEnum.WCDMA)
                {
                    if (!isSprint)
                    {
                        BroadbandSettings.ServiceMode = ServiceModeEnum.CDMA;
                    }
                    else
                    {
                        BroadbandSettings.ServiceMode = ServiceModeEnum.None;
                    }
                }
            }
            else if (WwanDevice.SupportTechnology(TechnologyMask.GSM))
            {
                serviceModeList = new List<ServiceModeEnum>(WwanDevice.ServiceModeListGSM);
                // Adjust the service mode for this tech
                if (BroadbandSettings.ServiceMode == ServiceModeEnum.Hybrid)
                {
                    // This reverses the CDMA branch: Hybrid becomes Automatic and CDMA becomes
                    // WCDMA.
                    BroadbandSettings.ServiceMode = ServiceModeEnum.Automatic;
                }
                else if (BroadbandSettings.ServiceMode == ServiceModeEnum.CDMA)
                {
                    BroadbandSettings.ServiceMode = ServiceModeEnum.WCDMA;
                }
            }
            else
            {
                // Neither technology is supported, so None is the only choice.
                serviceModeList = new List<ServiceModeEnum>(new[] { ServiceModeEnum.None });
            }

            this.DataNetworkModeList = ViewModelUtility.CreateEnumItemList(serviceModeList.ToArray());
        }

        #endregion


        /// <summary>
        /// Compares only Value; these comparers serve the Contains calls in the two selection
        /// getters.
        /// </summary>
        public bool Equals(EnumItem<ServiceModeEnum> x, EnumItem<ServiceModeEnum> y)
        {
            return (x.Value == y.Value);
        }

        public int GetHashCode(EnumItem<ServiceModeEnum> obj)
        {
            return obj.Value.GetHashCode();
        }

        public bool Equals(EnumItem<RoamingModeEnum> x, EnumItem<RoamingModeEnum> y)
        {
            return (x.Value == y.Value);
        }

        public int GetHashCode(EnumItem<RoamingModeEnum> obj)
        {
            return obj.Value.GetHashCode();
        }

        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Settings.Default.Help_Settings_WWAN_Connection);
        }
    }
}
