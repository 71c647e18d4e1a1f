using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.Models
{
    public class WWanActivationModel : IWWanActivationModel, IComparer<BroadbandProvider>
    {
        public const string DefaultProviderFileName = "default";

        private const int _attActivationConnectionTimeout = 60000;

        private readonly WwanDeviceController _wwanController;

        private string _currentCarrier = DefaultProviderFileName;
        private BroadbandProvider _provider = null;

        private AutoResetEvent _attActivationConnectionWaitHandle = null;

        private static readonly WWanActivationModel _instance = new WWanActivationModel();

        public static WWanActivationModel Instance { get { return _instance; } }

        private WWanActivationModel()
        {
            _wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            _wwanController.DeviceDataUpdated += new EventHandler(_wwanController_DeviceDataUpdated);
            Console.WriteLine("NEW WWanActivationModel");
        }

        void _wwanController_DeviceDataUpdated(object sender, EventArgs e)
        {
            if (!_wwanController.IsReleased)
            {
                RefreshActivationData();
            }
        }

        ~WWanActivationModel()
        {
            Console.WriteLine("FINALIZED WWanActivationModel");
        }

        public void RefreshActivationData()
        {
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "WWanActivationModel  RefreshActivationData");
            bool retVal = _wwanController.RefreshCurrentCarrierImageInfo();
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "_wwanController.RefreshCurrentCarrierImageInfo()=" + retVal);
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "_wwanController.Activation.UpdateProviderXml()");
            _wwanController.Activation.UpdateProviderXml();
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "CurrentCarrier=_wwanController.Activation.ProviderXml=" + _wwanController.Activation.ProviderXml);
            CurrentCarrier = _wwanController.Activation.ProviderXml;
            // The setter turns an empty name into the default one.
            if (CurrentCarrier == DefaultProviderFileName)
            {
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "String.IsNullOrEmpty(CurrentCarrier)==True");
                CurrentCarrier = _wwanController.DeviceState.ProviderXML;
            }

            if (CurrentCarrier == DefaultProviderFileName)
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "Missing MBB Provider File Name");


            SMTraceUtility.Info((int)(SMTraceLevel.Info), "BroadbandBranding.GetProvider;CurrentCarrier=" + CurrentCarrier ?? "");
            _provider = BroadbandBranding.GetProvider(CurrentCarrier);

            SMTraceUtility.Info((int)(SMTraceLevel.Info), "LoadActivationData");
            LoadActivationData();
        }

        public bool IsReadyToActivate()
        {
            if (_wwanController == null)
            {
                return false;
            }

            if (_wwanController.IsGOBI)
            {
                if (LoadedFirmwarePackageCode < 0)
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(CurrentCarrier) || CurrentCarrier == "auto-detect")
            {
                return false;
            }

            if (CanActivateByWizard() && !_wwanController.IsPowerOn)
            {
                return false;
            }
            
            return true;           
        }

        public bool CanActivateByWizard()
        {
            return Provider != null && Provider.SupportWizardActivation;
        }

        public bool FirmwareMatchesSIM()
        {
            if (Provider == null)
            {
                return false;
            }

            if (!_wwanController.IsGOBI)
            {
                return true;
            }

            if (_wwanController.CurrentCarrierImageInfo == null)
            {
                return false;
            }

            if (IsCDMA)
            {
                return true;
            }

            return Provider.PackageCode == _wwanController.CurrentCarrierImageInfo.PackageCode 
                || BroadbandBranding.AlternatePackageCode == _wwanController.CurrentCarrierImageInfo.PackageCode;
        }

        public string CurrentCarrier
        {
            get { return _currentCarrier; }
            private set
            {
                if (string.IsNullOrEmpty(value)) { _currentCarrier = DefaultProviderFileName; }
                else { _currentCarrier = value; }

            }
        }

        private List<WWANImageInfo> GetGenericImageInfoList(List<WWANImageInfo> imageInfoList)
        {
            return imageInfoList.FindAll(imageInfo => { return imageInfo.CarrierCode == (int)CarrierFile.GENERIC; });
        }

        private List<BroadbandProvider> GetGenericProviderList(List<WWANImageInfo> imageInfoList)
        {
            List<BroadbandProvider> providers = null;

            if (imageInfoList != null)
            {

                providers = new List<BroadbandProvider>(imageInfoList.Count);

                foreach (WWANImageInfo imageInfo in GetGenericImageInfoList(imageInfoList))
                {
                    BroadbandProvider provider = new BroadbandProvider();
                    provider.PackageCode = imageInfo.PackageCode;
                    string carrierFileName = imageInfo.Carrier.Replace(' ', '_');
                    provider.ProviderFilename = carrierFileName;

                    if (carrierFileName == "GENERIC_EU")
                    
                    {
                        provider.CarrierName = SR_Models.GetString("Other_Provider");
                        providers.Add(provider);
                    }
                }
            }

            return providers;
        }

        public List<BroadbandProvider> GetPrimaryProviders(out List<WWANImageInfo> imageInfoList)
        {
            imageInfoList = null;

            List<BroadbandProvider> providers = new List<BroadbandProvider>();

#if true
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "Before #if true");
#endif
#if true
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "IN #if true");
#endif
            imageInfoList = _wwanController.GetCarrierImageInfoList();

            if (imageInfoList == null || imageInfoList.Count == 0)
            {
#if true
                if (imageInfoList == null)
                {
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetCarrierImageInfoList;imageInfoList==null");
                }
                else
                {
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetCarrierImageInfoList;imageInfoList.Count == 0");
                }
#endif
                return providers;
            }
#if true
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "imageInfoList.Count=" + imageInfoList.Count);
#endif
            List<BroadbandProvider> tempProviderList = null;


            tempProviderList = _wwanController.GetGobiCdmaProviderList(imageInfoList);
            if (tempProviderList != null)
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGobiCdmaProviderList;tempProviderList.Count ==" + tempProviderList.Count);
#endif
                providers.AddRange(tempProviderList);
            }
            else
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGobiCdmaProviderList;tempProviderList == null");
#endif
            }
            //false-->GSM
            //true-->CDMA
            
            _wwanController.UpdateHardwareDetails();

            bool isCdmaTemp = false;

            if (Convert.ToInt64(_wwanController.DeviceInfo.Technology) <= 0)
            {
                SMTraceUtility.Info((int)SMTraceLevel.Error, "WWanActivationModel.GetPrimaryProviders: missing DeviceInfo.Technology, assume CDMA");
                isCdmaTemp = true;
            }
                

            else
            {
                isCdmaTemp = IsCDMA;
            }

            if (isCdmaTemp)
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "isCdmaTemp==true");
#endif
                tempProviderList = _wwanController.GetGobiGsmTier1ProviderList(imageInfoList);

                if (tempProviderList != null)
                {
#if true
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGobiGsmTier1ProviderList;tempProviderList.Count ==" + tempProviderList.Count);
#endif
                    providers.AddRange(tempProviderList);
                }
                else
                {
#if true
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGobiGsmTier1ProviderList;tempProviderList == null");
#endif
                }

                providers.Sort(this);


                /*  Last, but not least, GENERIC providers with their own UI images will be added */
                tempProviderList = GetGenericProviderList(imageInfoList);

                if (tempProviderList != null)
                {
#if true
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGenericProviderList;tempProviderList.Count ==" + tempProviderList.Count);
#endif
                    providers.AddRange(tempProviderList);
                }
                else
                {
#if true
                    SMTraceUtility.Info((int)(SMTraceLevel.Info), "GetGenericProviderList;tempProviderList == null");
#endif
                }
            }
            else
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "isCdmaTemp==false");
                SMTraceUtility.Info(3, string.Format("IsSimPresent={0},!IsSimBlocked={1},!IsSimLocked={2}", _wwanController.IsSimPresent, !_wwanController.IsSimBlocked, !_wwanController.IsSimLocked));
#endif
                if (_wwanController.IsSimPresent && !_wwanController.IsSimBlocked && !_wwanController.IsSimLocked)
                {
#if true
                    SMTraceUtility.Info(3, string.Format("CurrentCarrier={0}", CurrentCarrier));
#endif
                    if (!string.IsNullOrEmpty(CurrentCarrier) && CurrentCarrier != "auto-detect")
                    {
                        BroadbandProvider provider = BroadbandBranding.GetProvider(CurrentCarrier);

#if true
                        SMTraceUtility.Info((int)(SMTraceLevel.Info), "provider != null = " + !(provider == null));
#endif
                        if (provider != null)
                        {
                            bool isFirmwareAvailable = _wwanController.IsGobiFirmwareImageAvailable(provider.PackageCode, imageInfoList);

                            if (!isFirmwareAvailable)
                            {
                                isFirmwareAvailable = _wwanController.IsGobiFirmwareImageAvailable(BroadbandBranding.AlternatePackageCode, imageInfoList);
                                if (!isFirmwareAvailable)
                                {
                                    SMTraceUtility.Trace((int)SMTraceLevel.Error, "GOBI firmare is not available for default package code: " + BroadbandBranding.AlternatePackageCode);
                                }
                            }

#if true
                            SMTraceUtility.Info((int)(SMTraceLevel.Info), "CurrentCarrier=" + CurrentCarrier + ", IsGOBI2=" + _wwanController.IsGOBI2.ToString() + ", PreferedPackageCode=" + provider.PackageCode + ", isFirmwareAvailable=" + isFirmwareAvailable);
#endif
                            if (isFirmwareAvailable)
                            {
                                if (CurrentCarrier == DefaultProviderFileName)
                                    provider.CarrierName = SR_Models.GetString("Other_Provider");

                                providers.Add(provider);
                            }
                        }
                    }
                }

                providers.Sort(this);
            }

            return providers;
        }

        private void DbgUsed<T>(T value)
        {
        }
        /*Non-Tier images*/
        public IEnumerable<WWANImageInfo> GetNonTierFirmwares()
        {
            List<WWANImageInfo> firmwares = new List<WWANImageInfo>();

            if (IsCDMA)
            {
                foreach (WWANImageInfo image in _wwanController.GetCarrierImageInfoList() ?? new List<WWANImageInfo>())
                {
                    if (BroadbandBranding.MatchFirmwareTier(image, (int)ProvTier.UNKNOWN))
                    {
                        firmwares.Add(image);
                    }
                }
            }
            else
            {
                if (_wwanController != null)
                {
                    foreach (WWANImageInfo image in _wwanController.GetCarrierImageInfoList() ?? new List<WWANImageInfo>())
                    {
                        if (image.Technology != Technology.CDMA)
                            continue;

                        if (BroadbandBranding.MatchFirmwareTier(image, (int)ProvTier.UNKNOWN))
                        {
                            firmwares.Add(image);
                        }
                    }
                }
            }
            return firmwares;
        }

        public int LoadedFirmwarePackageCode
        {
            get {
                if (_wwanController.CurrentCarrierImageInfo == null) return -1;
                else return _wwanController.CurrentCarrierImageInfo.PackageCode;
            }
        }

        public void LoadFirmware(int packageCode, GenericEventHandler<OperationResults> onFinished)
        {
            List<WWANImageInfo> images = _wwanController.GetCarrierImageInfoList();

            // With no image for the package the load ends at once as failed, so the wizard shows it.
            WWANImageInfo image = images == null ? null : images.Find(img => { return packageCode == img.PackageCode; });

            if (image != null)
            {
                _wwanController.SetCarrierImage(image, onFinished, false);
            }
            else
            {
                onFinished(this, new GenericEventArgs<OperationResults>(OperationResults.Failure));
            }
        }

        public string CarrierPhoneNumber
        {
            get
            {
                return BroadbandBranding.Provider?.CarrierPhoneNumber;
            }
        }

        public string CarrierOperationHours
        {
            get
            {
                return BroadbandBranding.Provider?.OperationHours;
            }
        }

        public bool IsCDMA
        {
            get
            {
                return (_wwanController.DeviceInfo.Technology & TechnologyMask.WWAN_CDMA) == TechnologyMask.WWAN_CDMA;
            }
        }

        public string ManualActivationCode
        {
            get;
            set;
        }

        public string ManualMDN
        {
            get;
            set;
        }

        public string ManualMSID
        {
            get;
            set;
        }

        public string ManualMEID
        {
            get;
            set;
        }

        public void SetReminder(TimeSpan interval)
        {
            _wwanController.Activation.SuppressActivationReminder(interval.Days);
        }

        public bool IsActivated
        {
            get;
            private set;
        }

        public WWanActivateType ActivateType
        {
            get;
            set;
        }

        public WWanActivateMethod ActivateMethod
        {
            get;
            set;
        }

        public void Activate()
        {
            switch (ActivateMethod)
            {
                case WWanActivateMethod.Automatically:
                    ActivateAutomatically();
                    break;
                case WWanActivateMethod.Manually:
                    ActivateManually();
                    break;
                case WWanActivateMethod.UpdatePRL:
                    ActivateUpdatePRL();
                    break;
                default:
                    throw new ArgumentException("Unknown activation method.");
            }
        }

        public void ActivateAutomatically()
        {
            // Without a provider (no branding) no activation file is named, so there is nothing to run.
            if (Provider == null)
                return;
            DeviceInfo device = _wwanController.DeviceInfo;

            if (device.Manufacturer.ToLower().Contains("novatel") ||
                device.Manufacturer.ToLower().Contains("qualcomm") && (_provider.ProviderFilename.ToLower().Contains("vzw.xml") || _provider.ProviderFilename.ToLower().Contains("sprint.xml")))
            {
                if (!_wwanController.ReleaseDevice())
                {
                    _wwanController.RetakeDevice();
                    return;
                }
            }

            if (_provider.ProviderFilename.ToLower().Contains("cingular.xml"))
            {

                if (_attActivationConnectionWaitHandle == null) _attActivationConnectionWaitHandle = new AutoResetEvent(false);

                _wwanController.WwanError += WwanDevice_WwanError;

                if (_wwanController.ManageActivationConnection("_LWA_ACTIVATION_", true))
                {
                    bool connected = _attActivationConnectionWaitHandle.WaitOne(_attActivationConnectionTimeout, false);
                    if (!connected)
                    {
                        SMTraceUtility.Info((int)SMTraceLevel.Warning, "at&t activation connection timeout: " + _attActivationConnectionTimeout);
                    }
                }

                _wwanController.WwanError -= WwanDevice_WwanError;
            }

            _wwanController.Activation.ActivateAutomatically(_provider.ProviderFilename,
                            delegate(object sender, GenericEventArgs<int> e)
                            {
                                if (device.Manufacturer.ToLower().Contains("novatel") ||
                                    device.Manufacturer.ToLower().Contains("qualcomm") && (_provider.ProviderFilename.ToLower().Contains("vzw.xml") || _provider.ProviderFilename.ToLower().Contains("sprint.xml")))
                                {
                                    _wwanController.RetakeDevice();
                                }

                                if (_provider.ProviderFilename.ToLower().Contains("cingular.xml"))
                                {
                                    _wwanController.ManageActivationConnection("_LWA_ACTIVATION_", false);
                                }
                            }, false, null);
        }

        private void ActivateManually()
        {
            WWANActivation activation = new WWANActivation();
            activation.Code = ManualActivationCode;
            activation.Mode = 2;
            activation.MDN = ManualMDN;
            activation.MIN = ManualMSID;

            _wwanController.Activation.ActivateManually(activation, false, null, true, null);
        }

        private void ActivateUpdatePRL()
        {
            WWANActivation activation = new WWANActivation();
            activation.Code = "0";
            activation.Mode = 4;
            activation.MDN = "0";
            activation.MIN = "0";

            _wwanController.Activation.ActivateManually(activation, true, null, true, null);
        }

        private void WwanDevice_WwanError(object sender, GenericEventArgs<WWANError> e)
        {
            switch (e.Message.ErrorID)
            {
                case CM_ERROR.CM_ERROR_ACTIVATION_SUCCESS:
                    _attActivationConnectionWaitHandle.Set();
                    break;

                case CM_ERROR.CM_ERROR_ACTIVATION_FAILED:
                    _attActivationConnectionWaitHandle.Set();
                    break;
            }
        }

        bool _isValid = true;

        private void LoadActivationData()
        {
            LoadActivationInfo();
            if (!_isValid)
            {
                //no valid data
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "set _isValid = true;RETURNS//No valid data");
#endif
                _isValid = true;
                return;
            }


#if true
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "*LoadWwanCardData*");
#endif
            LoadWwanCardData();
        }

        private void LoadActivationInfo()
        {
            BroadbandActivationInfo activationInfo;
            ResponseResult res = _wwanController.Activation.GetActivationInfo(out activationInfo);

            if (res == null)
            {
#if true
                SMTraceUtility.Info(3, "_wwanController.Activation.GetActivationInfo -> res == null");
#endif
            }
            else if (res.code != (int)OperationResults.Success)
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "_wwanController.Activation.GetActivationInfo -> res.code ==" + res.code);
#endif
            }
            else if (activationInfo == null)
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), "_broadbandActivationInfo ==null");
#endif
            }
            else if (_wwanController.NetworkProperties.IsConnected && !activationInfo.ForceRunActivationAgent)
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info),
                    ("RETURN by Fix for 1907" + ";_wwanController.NetworkProperties.IsConnected=" + _wwanController.NetworkProperties.IsConnected
                    + ";_broadbandActivationInfo.ForceRunActivationAgent= " + activationInfo.ForceRunActivationAgent));
#endif
            }
            else
            {
#if true
                SMTraceUtility.Info((int)(SMTraceLevel.Info), " _isValid = true;");
#endif
                _isValid = true;
            }
        }

        private void LoadWwanCardData()
        {
            // NOTE: EVDO MEID properties could be blurred with MDN and MSID but need to consider that either information should be provided for EVDO card

            ManualMDN = _wwanController.DeviceInfo.MDN;
            ManualMEID = _wwanController.DeviceInfo.MEID;
#if true
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "ManualMDN=" + ManualMDN);
            SMTraceUtility.Info((int)(SMTraceLevel.Info), "ManualMEID=" + ManualMEID);
#endif
        }

        public BroadbandProvider Provider
        {
            get
            {
                if (_provider == null) _provider = BroadbandBranding.GetProvider(CurrentCarrier);
                return _provider;
            }
        }

        public WwanDeviceController WWanController
        {
            get
            {
                return _wwanController;
            }
        }

        #region IComparer<BroadbandProvider> implementation

        /// <summary>
        /// Compares two instances of BroadbandProvider class
        /// </summary>
        /// <param name="x">The first instance</param>
        /// <param name="y">The second instance</param>
        /// <returns>-1 if "x" is less than "y", and 1 if "x" is greater than "y", and 0 if "x" equals "y"</returns>
        public int Compare(BroadbandProvider x, BroadbandProvider y)
        {
            return x.ProviderName.CompareTo(y.ProviderName);
        }

        #endregion
    }
    public sealed class SR_Models
    {
        ResourceManager resources;

        // Methods
        internal SR_Models()
        {
            resources = new ResourceManager("PelsaTor.UI.Models.Properties.Resources", this.GetType().Assembly);
        }

        private static SR_Models loader;

        private static SR_Models GetLoader()
        {
          if (loader == null)
           {
               lock (InternalSyncObject)
               {
                    if (loader == null)
                   {
                       loader = new SR_Models();
                   }
               }
           }
            return loader;
        }

        public static object GetObject(string name)
        {
            SR_Models loader = GetLoader();
            if (loader == null)
            {
                return null;
            }
            return loader.resources.GetObject(name, Culture);
        }

        public static string GetString(string name)
        {
            SR_Models loader = GetLoader();
            if (loader == null)
            {
                return null;
            }
            return loader.resources.GetString(name, Culture);
        }

        public static string GetString(string name, params object[] args)
        {
            SR_Models loader = GetLoader();
            if (loader == null)
            {
                return null;
            }
            string format = loader.resources.GetString(name, Culture);
            if ((args != null) && (args.Length > 0))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string str2 = args[i] as string;
                    if ((str2 != null) && (str2.Length > 0x400))
                    {
                        args[i] = str2.Substring(0, 0x3fd) + "...";
                    }
                }
                return string.Format(CultureInfo.CurrentCulture, format, args);
            }
            return format;
        }

        // Properties
        private static CultureInfo Culture
        {
            get
            {
                return Thread.CurrentThread.CurrentCulture;
            }
        }

        private static object InternalSyncObject
        {
            get
            {
                if (s_InternalSyncObject == null)
                {
                    object obj2 = new object();
                    Interlocked.CompareExchange(ref s_InternalSyncObject, obj2, null);
                }
                return s_InternalSyncObject;
            }
        }

        public static ResourceManager Resources
        {
            get
            {
                return GetLoader().resources;
            }
        }
        static object s_InternalSyncObject;
    }
}
