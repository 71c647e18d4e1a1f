/*
 * Loads a branding file of mobile broadband providers on first use and answers lookups against it
 * by provider file name, carrier ID, tier and technology type. Deserialize reads the file, decodes
 * it with SMEncryption.XorEncryptDecrypt and uses XmlSerializer to turn it into an instance of
 * this class. It then copies the instance fields into static caches. Every lazily filled static
 * uses double-checked locking on one shared lock. The Provider and UpdateProvider members work out
 * the current provider from the WWAN device controller's provider XML and raise ProviderChanged
 * when it changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.CompilerServices;

using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
	/// <summary>
	/// The instance fields exist only to receive the XML data. Callers use the static members,
	/// which Deserialize fills from one deserialized instance.
	/// </summary>
	[Serializable]
	public class BroadbandBranding
	{
		/// <summary>
		/// The generic carrier ID. GetQualcommCarrierName returns null for it instead of looking up
		/// a provider.
		/// </summary>
		public const int QualcommGenericCarrierID = 1;

		#region Static members
		/// <summary>
		/// One lock guards all the lazy statics and Deserialize. Because Monitor locks are
		/// re-entrant, a getter called from inside Deserialize on the same thread does not block.
		/// </summary>
		static object syncObj = new object();

		/// <summary>
		/// -1 means "not loaded yet". If the file is missing or fails to parse, the value stays -1
		/// and every read of AlternatePackageCode tries to load again. If the XML has no
		/// AlternatePackageCode element, it loads as 0.
		/// </summary>
		static int _alternatePackageCode = -1;
        /// <summary>
        /// If User can be activated using the second generation of activation based on ICCID,
        /// this value will be used instead of PackageCode field of IOCTL_MODEM_RESET_INFO data.
        /// Do not use -1 here.
        /// </summary>
        [XmlElement("AlternatePackageCode", DataType = "int")]
		public int alternatePackageCode;
        /// <summary>
        /// The second check inside the lock stops a second load when another thread finished
        /// loading while this one was waiting for the lock.
        /// </summary>
        public static int AlternatePackageCode
        {
            get
            {
                if (_alternatePackageCode < 0)
                {
                    lock (syncObj)
                    {
                        if (_alternatePackageCode < 0)
                            Deserialize();
                    }
                }
                return _alternatePackageCode;
            }
        }

		/// <summary>
		/// Cached current provider. A provider whose ProviderName is "NoName" is treated like null
		/// and looked up again on the next read of Provider.
		/// </summary>
		static BroadbandProvider _provider = null;
		static List<BroadbandProvider> _providers = null;
        static Controllers.WwanDeviceController _wwanDeviceController = null;

        /// <summary>
        /// Folder of the branding file. Deserialize reads it only while the caches are empty, so it
        /// has to be set before the first lookup. If it is empty, the file name is resolved against
        /// the working directory.
        /// </summary>
        public static string XmlFilePath;

		/// <summary>
		/// Stays null while the file is missing or unreadable. In that case each access tries
		/// Deserialize again.
		/// </summary>
		public static List<BroadbandProvider> Providers
		{
			get
			{
				if (_providers == null)
				{
					lock (syncObj)
					{
						if (_providers == null)
							Deserialize();
					}
				}
				return _providers;
			}
		}

		#endregion

        /// <summary>
        /// Receives every BroadbandProvider element of the file. Deserialize copies the list into
        /// _providers.
        /// </summary>
        [XmlElement("BroadbandProvider")]
        public List<BroadbandProvider> instanceProviders = null;

        private BroadbandBranding()
        {
        }

        /// <summary>
        /// The controller is cached only once the device manager returns one. Until then each
        /// access asks again, and Provider and UpdateProvider do nothing.
        /// </summary>
        static WwanDeviceController WwanDevice
        {
            get
            {
                if (_wwanDeviceController == null)
                {
                    lock (syncObj)
                    {
                        if (_wwanDeviceController == null)
                            _wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                    }
                }
                return _wwanDeviceController;
            }
        }

        /// <summary>
        /// Looks up the provider named by the device's provider XML while the cache is empty or
        /// holds "NoName". The event is raised outside the lock. It fires on the read that produces
        /// a named provider, because later reads skip the outer block.
        /// </summary>
        public static BroadbandProvider Provider
		{
			get
			{
                if (_provider == null || _provider.ProviderName == "NoName")
				{
                    lock (syncObj)
                    {
                        // Before the WWAN device controller is installed there is no provider to look up.
                        if ((_provider == null || _provider.ProviderName == "NoName") && WwanDevice != null)
                        {
                            _provider = GetProvider(WwanDevice.Activation.ProviderXml);
                        }
                    }
                    // set value inside of brackets prevents changing value by another thread
                    // leads to invoke different info ProviderChanged
                    if (_provider != null && (_provider.ProviderName != "NoName") && (onProviderChanged != null))
                    {
                        onProviderChanged(null, EventArgs.Empty);
                    }
                }
				return _provider;
			}
        }

        // Handler can be thread unsafe, so make sure handler is added or removed synchronously.
        static EventHandler onProviderChanged;
        /// <summary>
        /// MethodImplOptions.Synchronized on static accessors locks on the type object, so
        /// subscribing and unsubscribing are serialized with each other. The lock is not syncObj.
        /// </summary>
        public static event EventHandler ProviderChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                onProviderChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onProviderChanged -= value;
            }
        }

        #region CDMA Variables 
        static List<BroadbandProvider> _cdmaProviders = null;

        [XmlIgnore]
        public static List<BroadbandProvider> CdmaProviders
        {
            // If Providers is not loaded, GetCdmaProviderList returns null. The cache then stays
            // null and the next read tries again.
            get
            {
                if (_cdmaProviders == null)
                {
                    lock (syncObj)
                    {
                        if (_cdmaProviders == null)
                        {
                            _cdmaProviders = GetCdmaProviderList();
                        }
                    }
                }
                return _cdmaProviders;
            }
        }
        #endregion

        #region GSM Tier 1 Variables

        static List<BroadbandProvider> _gsmTier1Providers = null;

        [XmlIgnore]
        public static List<BroadbandProvider> GsmTier1Providers
        {
            // Same lazy pattern. It holds providers whose TechnologyType is GSM and whose Tier is
            // 1.
            get
            {
                if (_gsmTier1Providers == null)
                {
                    lock (syncObj)
                    {
                        if (_gsmTier1Providers == null)
                        {
                            _gsmTier1Providers = GetGsmTier1ProviderList();
                        }
                    }
                }
                return _gsmTier1Providers;
            }
        }
        #endregion

        #region Provider Tier Variables

        /// <summary>
        /// Keyed only by tiers 0 and 1. Deserialize also sets it directly after a successful load.
        /// </summary>
        static Dictionary<int, List<BroadbandProvider>> _providerTierGroup = null;

        [XmlIgnore]
        public static Dictionary<int, List<BroadbandProvider>> ProviderTierGroup
        {
            get 
            {
                // If this getter runs while the file is missing, an empty map is cached. The map
                // is replaced only when a later Deserialize succeeds.
                if (_providerTierGroup == null)
                {
                    lock (syncObj)
                    {
                        if (_providerTierGroup == null)
                        {
                            _providerTierGroup = GetProviderTierGroup();
                        }
                    }
                }
                return _providerTierGroup;
            }
        }

        #endregion

        public static BroadbandProvider Default
		{
			get
			{
				// Not cached: each read searches for the "default" entry again. When that entry is
				// missing, GetProvider returns null for it instead of calling Default, which would
				// recurse forever.
				return GetProvider("default");
			}
        }

        /// <summary>
        /// Update the provider. For ICCID based MVNO support. 
        /// </summary>
        /// <param name="activeProfile"></param>
        public static void UpdateProvider(string activeProfile)
        {
            // Only the provider file name before and after the lookup is compared. For example, if
            // the old provider had "a.xml" and the active profile resolves to an entry with
            // "b.xml", the event fires. Going from a named provider to null fires it too.
            string oldProviderFilename = string.Empty;
            if (_provider != null)
                oldProviderFilename = _provider.ProviderFilename;

            // Returns before _provider is touched, so the cached provider and the event stay as
            // they are until the controller exists.
            if (WwanDevice == null || WwanDevice.Activation == null)
                return;//make sure controller has been installed before we try to use it.

            bool isNeedUpdate = false;
            lock (syncObj)
            {
                _provider = GetProvider(WwanDevice.Activation.ProviderXml, activeProfile);
            }

            if (_provider == null)
            {
                if (!string.IsNullOrEmpty(oldProviderFilename))
                {
                    isNeedUpdate = true;
                }
            }
            else
            {
                if (_provider.ProviderFilename != oldProviderFilename)
                {
                    isNeedUpdate = true;
                }
            }

            if (isNeedUpdate && onProviderChanged != null)
                onProviderChanged(null, EventArgs.Empty);
        }

		/// <summary>
		/// The match is case-insensitive. Entries with no file name are traced and skipped. An
		/// empty name, "auto-detect", a name with no match, or an exception all lead to Default,
		/// which is null when no "default" entry exists.
		/// </summary>
		public static BroadbandProvider GetProvider(string ProviderFilename)        
		{
			BroadbandProvider result = null;

			try
			{
                if (string.IsNullOrEmpty(ProviderFilename) || ProviderFilename == "auto-detect")
                {
                    SMTraceUtility.Info((int)TraceSections.ApplicationController, string.Format("'ProviderFilename' is incorrect. ProviderFilename='{0}'", ProviderFilename));
                    return Default;
                }

                string providerfilename = ProviderFilename.ToLower();
                // Look through the providers and find the one that matches the provider filename
                if (Providers != null)
                    result = Providers.Find(p =>
                    {
                        if (string.IsNullOrEmpty(p.ProviderFilename))
                        {
                            SMTraceUtility.Info((int)TraceSections.ApplicationController, "Missing 'ProviderFilename'");
                            return false;
                        }
                        return p.ProviderFilename.ToLower() == providerfilename;
                    });

				// not found, return default
				if (result == null)
				{
					SMTraceUtility.Info((int)TraceSections.ApplicationController, "Missing Mobile Broadband Provider data for: " + ProviderFilename);
					return providerfilename == "default" ? null : Default;
				}
			}
			catch (Exception e)
			{
				SMTraceUtility.Trace(TraceLevel.Error, e);
				result = Default;
			}
			return result;
        }

        /// <summary>
        /// Resolves the base provider first. It then takes the first MVNO profile whose name
        /// matches activeProfile without regard to case and resolves that profile's file. An MVNO
        /// file name that is not listed resolves to Default rather than to null, so the loop
        /// usually returns at the first matching profile.
        /// </summary>
        static BroadbandProvider GetProvider(string ProviderFilename, string activeProfile)
        {
            BroadbandProvider provider = GetProvider(ProviderFilename);
            if (provider == null)
                return Default;

            if (string.IsNullOrEmpty(activeProfile) || provider.MVNOProfiles == null || provider.MVNOProfiles.Count == 0)
                return provider;

            // Look through the providers and find the one that matches the active profile.
            BroadbandProvider mvnoProvider;
            foreach (MVNO profile in provider.MVNOProfiles)
            {
                if (profile == null)
                    continue;
                mvnoProvider = null;
                if (string.Compare(profile.ProfileName, activeProfile, true) == 0)
                {
                    mvnoProvider = GetProvider(profile.ProviderFilename);
                    if (mvnoProvider != null)
                        return mvnoProvider;
                }
            }
            return provider;
        }

        /// <summary>
        /// Returns the first provider whose carrier ID equals the image's CarrierCode, or null when
        /// nothing matches or the list is not loaded.
        /// </summary>
        public static BroadbandProvider GetProviderFromImage(WWANImageInfo imageInfo)
        {
            BroadbandProvider provider = null;
            if (Providers != null)
                provider = Providers.Find(bProvider => bProvider.QualcommCarrierID == imageInfo.CarrierCode);

            return provider;
        }

        /// <summary>
        /// Returns 0 both when nothing matches and when the matching provider is tier 0. The caller
        /// cannot tell these cases apart.
        /// </summary>
        public static int GetTierForImage(WWANImageInfo imageInfo)
        {
            int tier = 0; 

            BroadbandProvider provider = null;
            if (Providers != null)
                provider = Providers.Find(bProvider => bProvider.QualcommCarrierID == imageInfo.CarrierCode);

            if (provider != null)
            {
                tier = provider.Tier;
            }

            return tier;
        }

        public static string GetProviderFileNameForImage(WWANImageInfo imageInfo)
        {
            string providerFileName = null;

            if (imageInfo == null)
            {
                return providerFileName;
            }

            BroadbandProvider broadbandProvider = GetProviderFromImage(imageInfo);
            if (broadbandProvider != null)
            {
                providerFileName = broadbandProvider.ProviderFilename;
            }

            return providerFileName;
        }

        /// <summary>
        /// Unlike GetProvider, this compares file names exactly and with case.
        /// </summary>
        public static int GetTierByProviderFileName(string providerFileName)
        {
            int tier = 0;

            BroadbandProvider provider = null;
            if (Providers != null)
                provider = Providers.Find(bProvider => bProvider.ProviderFilename == providerFileName);

            if (provider != null)
            {
                tier = provider.Tier;
            }

            return tier;            
        }

        /// <summary>
        /// Searches only within the given tier's group. Any tier other than 0 or 1 is absent from
        /// the map and gives null.
        /// </summary>
        public static BroadbandProvider GetProviderFromImage(WWANImageInfo imageInfo, int tier)
        {
            BroadbandProvider broadbandPrivder = null;

            List<BroadbandProvider> broadbandProviderList;
            if (!ProviderTierGroup.TryGetValue(tier, out broadbandProviderList) || broadbandProviderList == null)
                return null;

            broadbandPrivder = broadbandProviderList.Find(provider => provider.QualcommCarrierID == imageInfo.CarrierCode);

            return broadbandPrivder;
        }

        /// <summary>
        /// MatchFirmwareTier, this is used for Huge tier firmware
        /// </summary>
        /// <param name="imageInfo">firmware image info </param>
        /// <param name="tier">winmfusion branding file tier</param>
        /// <returns></returns>
        public static bool MatchFirmwareTier(WWANImageInfo imageInfo,int tier)
        {
            bool result = false;

            List<BroadbandProvider> broadbandProviderList;
            if (!ProviderTierGroup.TryGetValue(tier, out broadbandProviderList) || broadbandProviderList == null)
                return false;

            result = broadbandProviderList.Exists(provider => provider.QualcommCarrierID == imageInfo.CarrierCode);

            return result;
        }

        /// <summary>
        /// MatchFirmwareTechnologyType, this is used for HSDPA only device, for HSDPA only device they be consider have same firmware
        /// </summary>
        /// <param name="imageInfo"></param>
        /// <param name="technologyType"></param>
        /// <returns></returns>
        public static bool MatchFirmwareTechnologyType(WWANImageInfo imageInfo, BroadbandProvider.TechnologyTypes technologyType)
        {
            // Requires both the carrier ID and the technology type to match on the same provider
            // entry.
            bool result = false;

            if (Providers != null)
                result = Providers.Exists(provider => provider.QualcommCarrierID == imageInfo.CarrierCode && provider.TechnologyType == technologyType);
            
            return result;
        }

        /// <summary>
        /// Returns null only while Providers is not loaded. Once loaded, FindAll returns an empty
        /// list when no provider has that tier.
        /// </summary>
        public static List<BroadbandProvider> GetProviderByTier(int tier)
        {
            List<BroadbandProvider> list = null;

            if (Providers != null)
                list = Providers.FindAll(provider => provider.Tier == tier);

            return list;
        }

        #region GetProviderList

        public static List<BroadbandProvider> GetCdmaProviderList()
        {
            List<BroadbandProvider> list = null;

            if (Providers != null)
            {
                list = Providers.FindAll(delegate(BroadbandProvider provider)
                {
                    return provider.TechnologyType == BroadbandProvider.TechnologyTypes.CDMA;
                });
            }

            return list;
        }

        public static List<BroadbandProvider> GetGsmTier1ProviderList()
        {
            List<BroadbandProvider> list = null;

            if (Providers != null)
            {
                list = Providers.FindAll(delegate(BroadbandProvider provider) { return provider.TechnologyType == BroadbandProvider.TechnologyTypes.GSM && provider.Tier == 1; });
            }

            return list;
        }

        /// <summary>
        /// Builds entries for tiers 1 and 0 only, so providers of any other tier cannot be reached
        /// through ProviderTierGroup. With the providers loaded, both keys exist, possibly with
        /// empty lists.
        /// </summary>
        private static Dictionary<int, List<BroadbandProvider>> GetProviderTierGroup()
        {
            Dictionary<int, List<BroadbandProvider>> tierMap = null;

            tierMap = new Dictionary<int, List<BroadbandProvider>>(2);

            List<BroadbandProvider> list = GetProviderByTier(1);
            if (list != null)
                tierMap.Add(1, list);

            list = GetProviderByTier(0);
            if (list != null)
                tierMap.Add(0, list);

            return tierMap;
        }

        #endregion


        /// <summary>
        /// Returns the CarrierName that is branded on the device's firmware. 
        /// </summary>
        /// <param name="QualcommCarrierID">Qualcomm CarrierID</param>
        public static string GetQualcommCarrierName(int QualcommCarrierID)
        {
            string carrierName = null;

            if (QualcommGenericCarrierID == QualcommCarrierID)
            {
                SMTraceUtility.Info((int)TraceSections.ApplicationController, "Generic Carrier Names for GOBI device are stored in resource files");
                return carrierName;
            }

            if (Providers != null)
            {
                BroadbandProvider broadbandProvider = Providers.Find(provider => provider.QualcommCarrierID == QualcommCarrierID);

                if (broadbandProvider == null)
                {
                    SMTraceUtility.Info((int)TraceSections.ApplicationController, "Cannot find branding data for Qualcomm Carrier ID: " + QualcommCarrierID);
                    return carrierName;
                }

                if (string.IsNullOrEmpty(broadbandProvider.GobiFirmwareNameOverride))
                {
                    carrierName = broadbandProvider.ProviderName;
                }
                else
                {
                    carrierName = broadbandProvider.GobiFirmwareNameOverride;
                }
            }

            return carrierName;
        }

        private static void Deserialize()
        {
            string BrandingXmlFile = "";
            if (string.IsNullOrEmpty(XmlFilePath))
                BrandingXmlFile = "BroadbandBranding.enc";
            else
                BrandingXmlFile = Path.Combine(XmlFilePath, "BroadbandBranding.enc");

            // A missing file leaves every static untouched, so the lazy getters keep retrying on
            // later reads.
            if (!File.Exists(BrandingXmlFile))
            {
                SMTraceUtility.Info(2, "Missing Broadband Branding file: " + BrandingXmlFile);
                return;
            }

            string brandingXmlText;
            // use using can help free resource even with a few exceptions
            // and have addtional advantage to clear Temporary Application Data folder.
            using (StreamReader sr = new StreamReader(BrandingXmlFile))
            {
                brandingXmlText = sr.ReadToEnd();
            }
            try
            {
                // The file text is decoded with a fixed key before parsing. The result must be
                // UTF-8 XML whose root maps to BroadbandBranding.
                string providerLibraryText = SMEncryption.XorEncryptDecrypt(brandingXmlText, 0x51);

                XmlSerializer sr2 = new XmlSerializer(typeof(BroadbandBranding));
                MemoryStream strm = new MemoryStream(Encoding.UTF8.GetBytes(providerLibraryText));
                BroadbandBranding wwanBranding = sr2.Deserialize(strm) as BroadbandBranding;

                //Before end, we setup value for other static members
                _alternatePackageCode = wwanBranding.alternatePackageCode;
                // _providers has to be assigned before GetProviderTierGroup runs. That method
                // reads Providers, and a null list at that point would call Deserialize again on
                // this thread through the re-entrant lock.
                _providers = wwanBranding.instanceProviders;
                _providerTierGroup =  GetProviderTierGroup();
            }
            catch (Exception ex)
            {
                // A parse failure is only traced. The statics keep their unloaded values, so the
                // next read of a lazy getter tries again.
                SMTraceUtility.Trace((int)TraceLevel.Error, ex);
                // well stop to catch warning. nothing to do in catch
                // it's better to record hints in trace file.
            }
        }
    }
}
