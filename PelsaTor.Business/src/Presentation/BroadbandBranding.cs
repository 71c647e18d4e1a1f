/*
 * Loads carrier branding from the encrypted file BroadbandBranding.enc, decrypts it to XML, and
 * deserializes it into a BroadbandBranding whose provider list becomes the static Providers list
 * shared by all lookups. Provider lazily resolves the entry named by the SIM activation's
 * ProviderXml. It matches ProviderFilename case-insensitively and falls back to the "default"
 * entry when the device's current firmware ID is not among that entry's supported IDs.
 * UpdateProvider re-resolves it, and GetQualcommCarrierName maps a carrier ID to a display name.
 * BroadbandProvider is the per-carrier record; its image properties convert stored PNG bytes, and
 * MarketingText strips leading tabs from each line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable]
    public class BroadbandBranding
    {
        /// <summary>
        /// Guards the writes to _provider in Provider and UpdateProvider; loading Providers is not
        /// done under this lock.
        /// </summary>
        private static object syncObj = new object();
        /// <summary>
        /// Cached result of resolving ProviderXml. It stays null when the lookup fails, so each
        /// later read of Provider tries again.
        /// </summary>
        private static BroadbandProvider _provider = null;
 
        /// <summary>
        /// Name of the fallback entry; GetProvider compares it case-insensitively, and that
        /// comparison is what keeps Default from recursing.
        /// </summary>
        private readonly static string DEFAULT_PROVIDER_FILENAME = "default";
        /// <summary>
        /// Gobi carrier id for generic carrier 
        /// </summary>
        public const int QualcommGenericCarrierID = 1;

        [XmlElement(ElementName = "BroadbandProvider")]
        public List<BroadbandProvider> instanceProviders = null;
        /// <summary>
        /// Null until a Deserialize succeeds and never reloaded after that. Callers invoke
        /// Deserialize only while this is null, so a missing or unreadable file is retried on every
        /// lookup.
        /// </summary>
        private static List<BroadbandProvider> Providers = null;

        /// <summary>
        /// Folder holding the branding file. When null or empty, the bare file name is resolved
        /// against the current directory.
        /// </summary>
        static public string XmlFilePath;


        static public BroadbandProvider Provider
        {
            get 
            {
                // Double-checked: the outer test skips the lock once a provider is cached, and the
                // inner test stops two waiting threads from both resolving it.
                if (_provider == null)
                {
                    lock (syncObj)
                    {
                        if (_provider == null)
                        {
                            _provider = GetProvider(ApplicationController.SIM.Activation.ProviderXml);
                        }
                    }
                 }   
                return _provider;
            }
        }

        static public BroadbandProvider Default
        {
            get 
            {
                // Not cached: each read searches Providers again and may return null if there is
                // no "default" entry.
                return GetProvider(DEFAULT_PROVIDER_FILENAME);
            }
        }       

       private BroadbandBranding() 
       {
       }

        /// <summary>
        /// Resolves unconditionally and replaces the cache, which may become null if the lookup
        /// fails.
        /// </summary>
        static public void UpdateProvider()
        {
            lock (syncObj)
            {
                _provider = GetProvider(ApplicationController.SIM.Activation.ProviderXml);
            }
        }


        /// <summary>
        /// Returns the entry whose ProviderFilename equals the argument ignoring case, or the
        /// default entry in the firmware case. Example: for "Carrier1" the entry "carrier1"
        /// matches. If that entry lists SupportedFirmwareIDs {5, 7} while the device's current
        /// image has FirmwareID 9, Default is returned instead. Any exception is logged, and
        /// whatever result held at that point is returned.
        /// </summary>
        static private BroadbandProvider GetProvider(string ProviderFilename)
        {
            BroadbandProvider result = null;
            try
            {
                // Null, empty or "auto-detect" return null without logging.
                if (string.IsNullOrEmpty(ProviderFilename) 
                    || ProviderFilename =="auto-detect")
                    return result;

                String filename = ProviderFilename.ToLower();
                if (Providers == null)
                {
                    Deserialize();
                }
                if(Providers != null)
                {
                    foreach (BroadbandProvider currentProvider in Providers)
                    {
                        if (currentProvider.ProviderFilename.ToLower() == filename)
                        {
                            result = currentProvider;
                            break;
                        }
                    }
                    // If the file specified is one of the providers but this device doesnt have this firmware 
                    // then provider is "DEFAULT"
                    if ( string.Compare(ProviderFilename, DEFAULT_PROVIDER_FILENAME, true) != 0
                         && ApplicationController.IsDeviceControllerCreated 
                         && ApplicationController.DeviceController.WwanDevice.CurrentCarrierImageInfo != null
                         && result!= null && result.SupportedFirmwareIDs.Count > 0
                         && !result.SupportedFirmwareIDs.Contains(ApplicationController.DeviceController.WwanDevice.CurrentCarrierImageInfo.FirmwareID))
                    {
                        result = Default;
                    }
                }

                // Logged both when no entry matched and when the default fallback found nothing.
                if (result == null)
                {
                    SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, "Missing Mobile Broadband Provider data for: " + ProviderFilename);
                }
                
            }
            catch (System.Exception ex)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, ex);
            }

            return result;
        }

        /// <summary>
        /// The generic ID 1 returns null at once. Otherwise the first provider with an equal
        /// carrier ID supplies GobiFirmwareNameOverride if that is non-empty, or else ProviderName.
        /// Example: ProviderName "X" with an empty override gives "X". ProviderName is the stored
        /// name, not the live network name that CarrierName may substitute. Errors from reading or
        /// decrypting the file are not caught on this path.
        /// </summary>
        static public string GetQualcommCarrierName(int QualcommCarrierID)
        {
            string result = null;
            if (QualcommGenericCarrierID == QualcommCarrierID)
            {
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Error, "Generic Carrier Names for GOBI device are stored in resource files");
                return result;
            }

            if (Providers == null)
            {
                Deserialize();
            }
            if (Providers == null)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, "Failed to Deserialize branding file for GOBI Carrier ID: "+ QualcommCarrierID.ToString());
                return result;
            }
            if (Providers != null)
            {
                // Find returns the first match in file order, so a duplicated carrier ID resolves
                // to its earlier entry.
                BroadbandProvider provider = Providers.Find(delegate(BroadbandProvider currentProvider)
                {
                    return (currentProvider.QualcommCarrierID == QualcommCarrierID);
                });
                if (provider == null)
                {
                    SMTraceUtility.Info(SMTraceUtility.TraceLevel.Error, "Cannot find branding data for GOBI Carrier ID: " + QualcommCarrierID);
                    return result;
                }

                if (string.IsNullOrEmpty(provider.GobiFirmwareNameOverride))
                {
                    result = provider.ProviderName;
                }
                else
                {
                    result = provider.GobiFirmwareNameOverride;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the whole file as text, decrypts it with SMEncryption as UTF-8 and parses the XML.
        /// Only parse failures are caught here; reading and decryption errors propagate to the
        /// caller. On any failure Providers stays null.
        /// </summary>
        private static void Deserialize()
        {
            string brandingFileName = "";
            if (string.IsNullOrEmpty(XmlFilePath))
            {
                brandingFileName = "BroadbandBranding.enc";
            }
            else
            {
                brandingFileName = Path.Combine(XmlFilePath, "BroadbandBranding.enc");
            }

            // A missing file is logged and Providers is left null, so the next lookup checks
            // again.
            if (!File.Exists(brandingFileName))
            {
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Error, "Missing Broadband Branding file: " + brandingFileName);
                return;
            }
            string encryptedString;
            using (StreamReader streamReader = new StreamReader(brandingFileName))
            {
                encryptedString = streamReader.ReadToEnd();
            }

            String decryptedString = SMEncryption.DecryptString(
                encryptedString,
                "BRANDING_DECRYPTION_KEY",
                System.Text.Encoding.UTF8);

            XmlSerializer mySerializer = new XmlSerializer(typeof(BroadbandBranding));
            BroadbandBranding Branding;

            MemoryStream stream = new MemoryStream(
                System.Text.Encoding.UTF8.GetBytes(decryptedString));
            
            try
            {
                // If deserialization throws, or the result is not a BroadbandBranding so the next
                // line fails on null, the catch logs it and Providers is left unchanged.
                Branding = mySerializer.Deserialize(stream) as BroadbandBranding;
                Providers = Branding.instanceProviders;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, ex);
            }
        }

    } // End class

    /// <summary>
    /// Per-carrier branding record read and written by XmlSerializer. Public read/write properties
    /// without attributes are still serialized as elements, while XmlIgnore keeps ProviderName and
    /// the two Image properties out.
    /// </summary>
    public class BroadbandProvider
    {
        #region Private Fields
        private string _providerFilename;
        private string _carrierName;
        private ACTIVATION_MODE _activationMode;
        private string _marketingText;
        private string _phoneText;
        private string _carrierPhoneNumber;
        private string _carrierURL;
        private string _operationHours;
        private string _carrierVersion;
        private bool _isSMSSupported;
        private bool _sMSHighPriority;
        private int _maxMessageLength;
        private bool _isGPSSupported;
        private bool _mSBasedGPS;
        private bool _isNetworkSelectionSupported;
        private bool _roamingSelectionSupported;
        private bool _cumulativeDataUsage;
        private bool _pPDebug;
        private bool _otherDebug;
        private bool _showPRL;
        private bool _showNAI;
        private bool _disablePrlUpdateWhenInactive;
        #endregion

        /// <summary>
        /// Starts empty, so when the element is absent GetQualcommCarrierName falls back to
        /// ProviderName.
        /// </summary>
        private string _gobiFirmwareNameOverride = string.Empty;

        #region Public Properties

        #region Serialized Properties
        [XmlElement(ElementName = "BrandingIcon")]
        public byte[] BrandingImage;

        [XmlElement(ElementName = "BrandingLogo")]
        public byte[] BrandingLogoImage;

        /// <summary>
        /// Each repeated SupportedFirmwareID element adds one int, with no wrapper element.
        /// GetProvider treats an empty list as supporting every firmware.
        /// </summary>
        [XmlElement(ElementName = "SupportedFirmwareID")]
        public List<Int32> SupportedFirmwareIDs;
        
        [XmlElement]
        public bool DisablePrlUpdateWhenInactive
        {
            get { return _disablePrlUpdateWhenInactive; }
            set { _disablePrlUpdateWhenInactive = value; }
        }  
        #region ShowNAI Property
        [XmlElement]
        public bool ShowNAI
        {
            get { return _showNAI; }
            set { _showNAI = value; }
        }
        #endregion

        #region ShowPRL Property
        [XmlElement]
        public bool ShowPRL
         {
             get { return _showPRL; }
             set { _showPRL = value; }
         } 
        #endregion

        [XmlElement]
        public string ProviderFilename
        {
            get{return _providerFilename;}
            set{_providerFilename = value;}
        }

        [XmlElement]
        public string CarrierName
        {            
            // Prefers the live carrier reported by the WWAN device state when it is non-empty. Any
            // exception, such as no device being available, falls back to the stored name. Because
            // XmlSerializer reads this getter when writing, a serialized copy holds the live name
            // when one exists.
            get
            {
                
                try
                {
                    return string.IsNullOrEmpty(DeviceController.Instance.WwanDevice.DeviceState.Carrier) ?
                         _carrierName : DeviceController.Instance.WwanDevice.DeviceState.Carrier;
                }
                catch
                {
                    return _carrierName;    
                }                
            }
            set{_carrierName = value;}
        }

        /// <summary>
        /// Hardcoded version of carrier name without network carrier information.
        /// </summary>
        [XmlIgnore]
        public string ProviderName
        {
            // Always the stored value, never the live carrier name.
            get{return _carrierName;}
        }

        /// <summary>
        /// Stays 0 when the element is absent.
        /// </summary>
        private int _QualcommCarrierID = 0;
        /// <summary>
        /// Unique Qualcomm GOBI device carrier ID, get it by calling Qualcomm QMI API QmiNasGetHPLMN
        /// </summary>
        [XmlElement]
        public int QualcommCarrierID
        {
            get{return _QualcommCarrierID;}
            set{_QualcommCarrierID = value;}
        }

        /// <summary>
        /// Carrier name can be overriden by this property, this is different from Gobi device overriden firmware name.
        /// Only display this name if this string is not null or empty.
        /// </summary>
        [XmlElement]
        public string GobiFirmwareNameOverride
        {
            get { return _gobiFirmwareNameOverride; }
            set { _gobiFirmwareNameOverride = value; }
        }
        
        [XmlElement]
        public ACTIVATION_MODE ActivationMode
        {
            get { return _activationMode; }
            set { _activationMode = value; }
        }

        [XmlElement]
        public string MarketingText
        {
            get { return _marketingText; }
            // Logs the raw value, then stores the value with leading tabs removed from every line.
            // For multiline text the stored value loses blank lines and ends with CRLF. An
            // ApplicationException from the multiline trim leaves this setter after the raw value
            // has already been stored.
            set
            {
                _marketingText = value;
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Information, "Set _marketingText to : [" + _marketingText + "]");
                char[] caControlCharacters = { '\t' };
                _marketingText = TrimLeadingControlCharactersFromMultilineString(_marketingText, caControlCharacters);
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Information, "Reset _marketingText to : [" + _marketingText + "]");
            }
        }

        /// <summary>
        /// Some of our XMLs have some leading control character in the String Element. Get rid of those.
        /// </summary>
        /// <param name="str">The source string that is possibly encoded with leading control charaters as their first letter</param>
        /// <param name="caControlCharacters">The control characters we believe it is encoded as leading control charaters</param>
        /// <returns>A new string with all the leading control characters removed</returns>
        private static string TrimLeadingControlCharactersFromSingleLineString(string str, char[] caControlCharacters)
        {
            //Loop from the control characters we can think of and see if its in use in the source string
            foreach (char cControlChar in caControlCharacters)
            {
                //Check if this control character is in use
                if (str.StartsWith(cControlChar.ToString()))
                {
                    // TrimStart removes every leading repeat of this character, not just one.
                    // Characters are tried in array order, so with {'\t', ' '} the string " \tX"
                    // keeps its tab: '\t' is not first when checked, and only the space is
                    // removed.
                    str = str.TrimStart(cControlChar);
                    SMTraceUtility.Info(SMTraceUtility.TraceLevel.Information, "Treated. Removed "+(int)cControlChar+" from " + str);
                }
            }
            //Send the modified string
            return str;
        }

        /// <summary>
        /// Multiline version of TrimLeadingControlCharactersFromSingleLineString which splits the string,
        /// removes the leading control characters and join the source string back by appending retrieved in the list.
        /// </summary>
        /// <param name="strSource">The source string that is possibly encoded with leading control charaters as their first letter</param>
        /// <param name="caControlCharacters">The control characters we believe it is encoded as leading control charaters</param>
        /// <returns>A new string with all the leading control characters removed</returns>
        private static string TrimLeadingControlCharactersFromMultilineString(
        string strSource,
        char[] caControlCharacters)
        {
            //First, analyse the string is a multi line with escape characters or not
            if (strSource.IndexOf("\r\n") >= 0
                || strSource.IndexOf("\n") >= 0)
            {
                //So the source string has new line characters
                //We need to figure out which character can be safely used as a delimited char here.
                //We shall first look for unique character
                char[] acDelimChars = { '$', '#', '&', '*', '!', '~', '?', '|', '{', '}', '[', ']' };
                
                int iCurChar = 0;
                char cDelimChar = acDelimChars[iCurChar];
                bool bSuitableDelimCharFound = false;

                // A continue inside a do-while jumps to the loop condition, so running past the
                // last candidate ends the loop with the flag still false.
                do
                {
                    cDelimChar = acDelimChars[iCurChar];
                    if (strSource.IndexOf(cDelimChar) >= 0)
                    {
                        iCurChar += 1;
                        continue;
                    }
                    else
                    {
                        bSuitableDelimCharFound = true;
                        break;
                    }

                }
                while (bSuitableDelimCharFound == false && iCurChar < acDelimChars.Length);
                
                //Check to verify if there was a suitable character that canbe used for delimination
                if( bSuitableDelimCharFound == false)
                    throw new System.ApplicationException(@"Could not find the suitable delim character to do split for the source multi line string");
                //First replace "\r\n"(new line windows) with the delimiter in the source string
                //Because there may be some instances where a new line character only, which means '\n's all 0x10
                string strNewLineReplacedBySplitChars = strSource.Replace("\r\n", cDelimChar.ToString());
                
                //replace the new line, '\n', with the delimiter
                strNewLineReplacedBySplitChars = strNewLineReplacedBySplitChars.Replace("\n", cDelimChar.ToString());
                // Blank pieces are skipped, so consecutive line breaks collapse into one.
                System.Text.StringBuilder strbTmp = new System.Text.StringBuilder();
                //Split the Multi line string to check for leading control
                string[] astrLines = strNewLineReplacedBySplitChars.Split(cDelimChar.ToString().ToCharArray(), StringSplitOptions.None);
                
                foreach (string str in astrLines)
                {
                    if (str.Length > 0)
                    {
                        strbTmp.Append(TrimLeadingControlCharactersFromSingleLineString(str, caControlCharacters));
                        strbTmp.Append("\r\n");
                    }
                }
                return strbTmp.ToString();

            }
            else
            {
                return TrimLeadingControlCharactersFromSingleLineString(strSource, caControlCharacters);
            }
        }

        [XmlElement]
        public String PhoneText
        {
            get { return _phoneText; }
            set 
            { 
                _phoneText = value;
            }
        }

        [XmlElement]
        public String CarrierPhoneNumber
        {
            get { return _carrierPhoneNumber; }
            set { _carrierPhoneNumber = value; }
        }

        [XmlElement]
        public String CarrierURL
        {
            get { return _carrierURL; }
            set { _carrierURL = value; }
        }

        [XmlElement]
        public String OperationHours
        {
            get { return _operationHours; }
            set { _operationHours = value; }
        }

        public String CarrierVersion
        {
            get { return _carrierVersion; }
            set { _carrierVersion = value; }
        }

        public bool IsSMSSupported
        {
            get { return _isSMSSupported; }
            set { _isSMSSupported = value; }
        }

        public bool SMSHighPriority
        {
            get { return _sMSHighPriority; }
            set { _sMSHighPriority = value; }
        }

        public int MaxMessageLength
        {
            get { return _maxMessageLength; }
            set { _maxMessageLength = value; }
        }

        public bool IsGPSSupported
        {
            get { return _isGPSSupported; }
            set { _isGPSSupported = value; }
        }

        public bool MSBasedGPS
        {
            get { return _mSBasedGPS; }
            set { _mSBasedGPS = value; }
        }

        public bool IsNetworkSelectionSupported
        {
            get { return _isNetworkSelectionSupported; }
            set { _isNetworkSelectionSupported = value; }
        }

        public bool RoamingSelectionSupported
        {
            get { return _roamingSelectionSupported; }
            set { _roamingSelectionSupported = value; }
        }

        public bool CumulativeDataUsage
        {
            get { return _cumulativeDataUsage; }
            set { _cumulativeDataUsage = value; }
        }

        public bool PPDebug
        {
            get { return _pPDebug; }
            set { _pPDebug = value; }
        }

        public bool OtherDebug
        {
            get { return _otherDebug; }
            set { _otherDebug = value; }
        }
        #endregion

        [XmlIgnore]
        public Image BrandingIcon
        {
            get
            {
                // Each read decodes a new Image from the bytes. The MemoryStream is left open
                // because Image.FromStream needs its stream for as long as the image is used.
                if (BrandingImage != null && BrandingImage.Length > 0)
                {
                    MemoryStream stream = new MemoryStream(BrandingImage);
                    return Image.FromStream(stream);
                }
                return null;
            }
            // Re-encodes any assigned image as PNG, whatever its original format.
            set
            {
                MemoryStream stream = new MemoryStream();
                value.Save(stream,System.Drawing.Imaging.ImageFormat.Png);
                BrandingImage = stream.ToArray();
            }
        }
        [XmlIgnore]
        public Image BrandingLogo
        {
            // Decodes a new Image on each read, in the same way as BrandingIcon.
            get
            {
                if (BrandingLogoImage != null && BrandingLogoImage.Length > 0)
                {
                    MemoryStream stream = new MemoryStream(BrandingLogoImage);
                    return Image.FromStream(stream);
                }
                return null;
            }
            set
            {
                MemoryStream stream = new MemoryStream();
                value.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                BrandingLogoImage = stream.ToArray();
            }
        }

        /// <summary>
        /// Stays -1 when the element is absent.
        /// </summary>
        private int _packageCode = -1;

        /// <summary>
        /// Unique PackageCode from CWE API.
        /// </summary>
        [XmlElement]
        public int PackageCode
        {
            get { return _packageCode; }
            set { _packageCode = value; }
        }
        #endregion
    }
} // End namespace
