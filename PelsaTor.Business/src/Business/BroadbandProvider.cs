/*
 * Holds a carrier's provider settings as an XML-serializable object and converts its embedded logo
 * and icon bytes to and from WPF bitmaps. BroadbandProvider keeps its default branding images as
 * PNG byte arrays. AlternateLogo entries give logos for individual profiles, and MVNO entries pair
 * a profile name with a provider file. Image properties marked XmlIgnore decode the stored bytes
 * on every read and re-encode on every write through the two static PNG helpers, so only the bytes
 * reach the XML. Logo lookups by profile ID fall back to the default logo when no alternate
 * matches, and setting MarketingText strips leading tabs from each of its lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using System.IO;

namespace PelsaTor.Business
{
    /// <summary>
    /// A logo tied to one profile name. Only the PNG bytes and the name are serialized; the bitmap
    /// form is computed from the bytes.
    /// </summary>
    public class AlternateLogo
    {
        private string _profileName;

        /// <summary>
        /// Holds PNG-encoded bytes. BroadbandProvider finds entries by ProfileName and reads or
        /// replaces this array directly.
        /// </summary>
        [XmlElement("BrandingLogo")]
        public byte[] BrandingLogoImage;

        [XmlAttribute]
        public string ProfileName
        {
            get
            {
                return _profileName;
            }
            set
            {
                _profileName = value;
            }
        }

        /// <summary>
        /// Decodes the bytes on each get, so every read returns a new bitmap, and null or empty
        /// bytes give null. The setter re-encodes the given bitmap as PNG.
        /// </summary>
        [XmlIgnore]
        public BitmapSource BrandingLogo
        {
            get
            {
                return BroadbandProvider.ByteArrayToPngBitmapSource(BrandingLogoImage);
            }
            set
            {
                BrandingLogoImage = BroadbandProvider.PngBitmapSourceToByteArray(value);
            }
        }

        /// <summary>
        /// Returns ProfileName, which stays null when the attribute is absent from the XML.
        /// </summary>
        public override string ToString()
        {
            return ProfileName;
        }
    }

    /// <summary>
    /// Pairs a profile name with a provider XML file name. Both are written as XML attributes
    /// rather than child elements.
    /// </summary>
    public class MVNO
    {
        private string _profileName;
        private string _providerFilename;

        [XmlAttribute]
        public string ProfileName
        {
            get { return _profileName; }
            set { _profileName = value; }
        }

        [XmlAttribute]
        public string ProviderFilename
        {
            get { return _providerFilename; }
            set { _providerFilename = value; }
        }

        public override string ToString()
        {
            return ProfileName;
        }
    }

    /// <summary>
    /// Public read/write properties without an Xml attribute, such as CarrierVersion and the SMS
    /// and GPS flags, are still serialized, because XmlSerializer writes them as elements by
    /// default. Field initializers supply the values that remain when an element is absent, for
    /// example SupportMultiSegment true and PackageCode -1.
    /// </summary>
    public class BroadbandProvider
    {
        /// <summary>
        /// Compared against the lower-cased ProviderFilename, so "Sprint.XML" also matches.
        /// </summary>
        public const string SprintProviderXML = "sprint.xml";
        public const string TelusProviderXML = "telus.xml";
        private ACTIVATION_MODE _activationMode = ACTIVATION_MODE.None;
        private string _providerFilename;
        private string _carrierName;
        private string _marketingText;
        private string _phoneText;
        private string _carrierPhoneNumber;
        private string _carrierURL;
        private string _operationHours;
        private string _carrierVersion;
        private bool _isSMSSupported;
        private bool _supportMultiSegment = true;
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
        private int _QualcommCarrierID;
        private string _gobiFirmwareNameOverride = string.Empty;
        private List<MVNO> _MVNOProfiles;
        private List<AlternateLogo> _AlternateLogos;

        /// <summary>
        /// PNG bytes behind BrandingIcon, serialized under the element name BrandingIcon.
        /// </summary>
        [XmlElement("BrandingIcon")]
        public byte[] BrandingImage;

        /// <summary>
        /// Default logo bytes, used whenever the logo getters and setters find no matching
        /// alternate logo.
        /// </summary>
        [XmlElement("BrandingLogo")]
        public byte[] BrandingLogoImage;

        /// <summary>
        /// Because XmlElement is placed on a list, each ID is written as its own repeated
        /// SupportedFirmwareID element with no wrapping element.
        /// </summary>
        [XmlElement("SupportedFirmwareID")]
        public List<int> SupportedFirmwareIDs;

        /// <summary>
        /// XmlEnum maps GSM to "0" and CDMA to "1" in the XML instead of the member names.
        /// </summary>
        public enum TechnologyTypes
        {
            [XmlEnum("0")]GSM,
            [XmlEnum("1")]CDMA
        }

        private TechnologyTypes _technologyType = TechnologyTypes.GSM;

        private int _tier = 0;

        /// <summary>
        /// Stays -1 when the XML has no PackageCode element.
        /// </summary>
        private int _packageCode = -1;

        [XmlIgnore]
        public bool IsSprintProvider
        {
            // Throws NullReferenceException when ProviderFilename is null, since ToLower is called
            // on it.
            get { return ProviderFilename.ToLower() == SprintProviderXML; }
        }

        [XmlIgnore]
        public bool IsTelusProvider
        {
            get { return ProviderFilename.ToLower() == TelusProviderXML; }
        }

        [XmlIgnore]
        public bool SupportWizardActivation
        {
            get
            {
                // Each mode is tested by masking, so a combined value such as Auto together with
                // Manual still returns true. A value with none of these three bits set returns
                // false.
                return ((_activationMode & ACTIVATION_MODE.Auto) == ACTIVATION_MODE.Auto)
                    || ((_activationMode & ACTIVATION_MODE.Manual) == ACTIVATION_MODE.Manual)
                    || ((_activationMode & ACTIVATION_MODE.UpdatePRL) == ACTIVATION_MODE.UpdatePRL);
            }
        }
        [XmlElement]
        public bool DisablePrlUpdateWhenInactive
        {
            get
            {
                return _disablePrlUpdateWhenInactive;
            }
            set
            {
                _disablePrlUpdateWhenInactive = value;
            }
        }

        [XmlElement]
        public bool ShowNAI
        {
            get
            {
                return _showNAI;
            }
            set
            {
                _showNAI = value;
            }
        }

        [XmlElement]
        public bool ShowPRL
        {
            get
            {
                return _showPRL;
            }
            set
            {
                _showPRL = value;
            }
        }

        [XmlElement]
        public string ProviderFilename
        {
            get
            {
                return _providerFilename;
            }
            set
            {
                _providerFilename = value;
            }
        }

        /// <summary>
        /// Read-only alias of the same field as CarrierName and ProviderName; it is marked
        /// XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public string BrandingCarrierName
        {
            get
            {
                return _carrierName;
            }
        }

        [XmlElement]
        public string CarrierName
        {
            get
            {
                return _carrierName;
            }
            set
            {
                _carrierName = value;
            }
        }

        [XmlIgnore]
        public string ProviderName
        {
            get
            {
                return _carrierName;
            }
        }

        [XmlElement]
        public int QualcommCarrierID
        {
            get
            {
                return _QualcommCarrierID;
            }
            set
            {
                _QualcommCarrierID = value;
            }
        }

        [XmlElement]
        public string GobiFirmwareNameOverride
        {
            get
            {
                return _gobiFirmwareNameOverride;
            }
            set
            {
                _gobiFirmwareNameOverride = value;
            }
        }

        [XmlElement]
        public ACTIVATION_MODE ActivationMode
        {
            get
            {
                return _activationMode;
            }
            set
            {
                _activationMode = value;
            }
        }

        [XmlElement]
        public string MarketingText
        {
            get
            {
                return _marketingText;
            }
            set
            {
                // The raw value is stored first and then replaced by the trimmed text. A null
                // value throws NullReferenceException inside the trimming helper, because the
                // helper calls IndexOf on the string.
                _marketingText = value;
                char[] caControlCharacters = { '\t' };
                // remove leading tab characters taken over from the xml file
                _marketingText = TrimLeadingControlCharactersFromMultilineString(_marketingText, caControlCharacters);
            }
        }

        // support functions for setting wizard MarketingText with the xml data structure
        static string TrimLeadingControlCharactersFromSingleLineString(string str, char[] caControlCharacters)
        {
            // Each character strips all of its leading copies, but only if it is at the very start
            // at that moment, so characters are handled in array order. With { '\t', ' ' }, " \tX"
            // becomes "\tX". With tabs alone, "\t\tHello" becomes "Hello".
            foreach (char cControlChar in caControlCharacters)
            {
                if (str.StartsWith(cControlChar.ToString()))
                    str = str.TrimStart(cControlChar);
            }
            return str;
        }

        /// <summary>
        /// For a string with line breaks, every kept line is followed by "\r\n", so the result
        /// always ends with "\r\n", bare "\n" breaks become "\r\n" and empty lines are dropped. For
        /// example, "\tA\n\n\tB" gives "A\r\nB\r\n". A string with no "\n" is trimmed as a single
        /// line and returned without a trailing break.
        /// </summary>
        static string TrimLeadingControlCharactersFromMultilineString(string strSource, char[] caControlCharacters)
        {
            if (strSource.IndexOf("\r\n") >= 0 || strSource.IndexOf("\n") >= 0)
            {
                // found multiline, need to process it for each line!
                char[] caDelimCharacters = { '$', '#', '&', '*', '!', '~', '?', '|', '{', '}', '[', ']' };
                int nIndex = 0;
                // find an unused delimiter char in the source String!
                char delimChar = caDelimCharacters[nIndex];
                bool bGood = false;
                bool bContinue;
                // Takes the first candidate that does not occur in the source, so splitting on it
                // cannot cut a line apart. If all twelve candidates occur, ApplicationException is
                // thrown and MarketingText is left unchanged.
                do
                {
                    delimChar = caDelimCharacters[nIndex];
                    if (strSource.IndexOf(delimChar) < 0)
                    {
                        bGood = true;
                        break;
                    }
                    nIndex++;
                    bContinue = !bGood && nIndex < caDelimCharacters.Length;
                } while (bContinue);
                if (!bGood)
                    throw new ApplicationException("Could not find the suitable delim character to do split for the source multi line string");

                // CRLF must be replaced before bare LF; otherwise each CRLF would leave a stray
                // '\r' at the end of its line.
                string sModified = strSource.Replace("\r\n", delimChar.ToString());
                sModified = sModified.Replace("\n", delimChar.ToString());
                StringBuilder sb = new StringBuilder();
                string[] lines = sModified.Split(delimChar.ToString().ToCharArray());
                foreach (string line in lines)
                {
                    // Empty pieces come from consecutive breaks and are skipped. A line holding
                    // only tabs is not empty here, so it turns into an empty line followed by
                    // "\r\n".
                    if (line.Length > 0)
                    {
                        sb.Append(TrimLeadingControlCharactersFromSingleLineString(line, caControlCharacters));
                        sb.Append("\r\n");
                    }
                }
                return sb.ToString();
            }
            else
                return TrimLeadingControlCharactersFromSingleLineString(strSource, caControlCharacters);
        }

        [XmlElement]
        public string PhoneText
        {
            get
            {
                return _phoneText;
            }
            set
            {
                _phoneText = value;
            }
        }

        [XmlElement]
        public string CarrierPhoneNumber
        {
            get
            {
                return _carrierPhoneNumber;
            }
            set
            {
                _carrierPhoneNumber = value;
            }
        }

        [XmlElement]
        public string CarrierURL
        {
            get
            {
                return _carrierURL;
            }
            set
            {
                _carrierURL = value;
            }
        }

        [XmlElement]
        public string OperationHours
        {
            get
            {
                return _operationHours;
            }
            set
            {
                _operationHours = value;
            }
        }

        public string CarrierVersion
        {
            get
            {
                return _carrierVersion;
            }
            set
            {
                _carrierVersion = value;
            }
        }

        /// <summary>
        /// IsNullable lets a null list be written as an element marked xsi:nil. A null or empty
        /// list makes every profile lookup use the default logo.
        /// </summary>
        [XmlArray(ElementName = "AlternateLogos", IsNullable = true)]
        public List<AlternateLogo> AlternateLogos
        {
            get
            {
                return _AlternateLogos;
            }
            set
            {
                _AlternateLogos = value;
            }
        }

        /// <summary>
        /// Serialized as an MVNOProfiles wrapper element with one child element per entry.
        /// </summary>
        [XmlArray]
        public List<MVNO> MVNOProfiles
        {
            get { return _MVNOProfiles; }
            set { _MVNOProfiles = value; }
        }

        public bool IsSMSSupported
        {
            get
            {
                return _isSMSSupported;
            }
            set
            {
                _isSMSSupported = value;
            }
        }

        public bool SupportMultiSegment
        {
            get
            {
                return _supportMultiSegment;
            }
            set
            {
                _supportMultiSegment = value;
            }
        }

        public bool SMSHighPriority
        {
            get
            {
                return _sMSHighPriority;
            }
            set
            {
                _sMSHighPriority = value;
            }
        }

        public int MaxMessageLength
        {
            get
            {
                return _maxMessageLength;
            }
            set
            {
                _maxMessageLength = value;
            }
        }

        public bool IsGPSSupported
        {
            get
            {
                return _isGPSSupported;
            }
            set
            {
                _isGPSSupported = value;
            }
        }

        public bool MSBasedGPS
        {
            get
            {
                return _mSBasedGPS;
            }
            set
            {
                _mSBasedGPS = value;
            }
        }

        public bool IsNetworkSelectionSupported
        {
            get
            {
                return _isNetworkSelectionSupported;
            }
            set
            {
                _isNetworkSelectionSupported = value;
            }
        }

        public bool RoamingSelectionSupported
        {
            get
            {
                return _roamingSelectionSupported;
            }
            set
            {
                _roamingSelectionSupported = value;
            }
        }

        public bool CumulativeDataUsage
        {
            get
            {
                return _cumulativeDataUsage;
            }
            set
            {
                _cumulativeDataUsage = value;
            }
        }

        public bool PPDebug
        {
            get
            {
                return _pPDebug;
            }
            set
            {
                _pPDebug = value;
            }
        }

        public bool OtherDebug
        {
            get
            {
                return _otherDebug;
            }
            set
            {
                _otherDebug = value;
            }
        }

        [XmlElement]
        public TechnologyTypes TechnologyType
        {
            get
            {
                return _technologyType;
            }
            set
            {
                _technologyType = value;
            }
        }

        [XmlElement]
        public int Tier
        {
            get
            {
                return _tier;
            }
            set
            {
                _tier = value;
            }
        }

        [XmlElement(ElementName = "PackageCode")]
        public int PackageCode
        {
            get
            {
                return _packageCode;
            }
            set
            {
                _packageCode = value;
            }
        }


        /// <summary>
        /// Decodes with OnLoad caching, so the pixels are read before the MemoryStream is disposed.
        /// Only the first frame is returned, and null or empty bytes give null.
        /// </summary>
        [XmlIgnore]
        public BitmapSource BrandingIcon
        {
            get
            {
                if (BrandingImage != null && BrandingImage.Length > 0)
                {
                    using (MemoryStream ms = new MemoryStream(BrandingImage))
                    {
                        PngBitmapDecoder decoder = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                        return decoder.Frames[0];
                    }
                }
                else
                {
                    return null;
                }
            }
            // Overwrites BrandingImage with a new single-frame PNG encoding of the given bitmap.
            set
            {
                // encode image frame to png
                using (MemoryStream ms = new MemoryStream())
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(value));
                    encoder.Save(ms);
                    BrandingImage = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// A null profile ID always writes the default logo bytes.
        /// </summary>
        public void SetBrandingLogo(BitmapSource bitmap)
        {
            SetBrandingLogo(bitmap, null);
        }

        public void SetBrandingLogo(BitmapSource bitmap, string profileID)
        {
            SetBrandingLogoImageData(PngBitmapSourceToByteArray(bitmap), profileID);
        }

        public BitmapSource GetBrandingLogo()
        {
            return GetBrandingLogo(null);
        }

        /// <summary>
        /// If the selected entry's bytes are null or empty, the result is null. There is no
        /// fallback to the default logo at this point.
        /// </summary>
        public BitmapSource GetBrandingLogo(string profileID)
        {
            return ByteArrayToPngBitmapSource(GetBrandingLogoImageData(profileID));
        }

        /// <summary>
        /// Uses the default logo when profileID is null or empty, when there are no alternate
        /// logos, or when no ProfileName equals profileID exactly (case-sensitive). With duplicate
        /// names, the first entry in the list wins.
        /// </summary>
        private byte[] GetBrandingLogoImageData(string profileID)
        {
            byte[] imageData = null;
            if (string.IsNullOrEmpty(profileID) || AlternateLogos == null || AlternateLogos.Count == 0)
            {
                imageData = BrandingLogoImage;
            }
            else
            {
                AlternateLogo subProfile = AlternateLogos.Find(delegate(AlternateLogo subProfile1) { return subProfile1.ProfileName == profileID; });
                if (subProfile == null)
                {
                    imageData = BrandingLogoImage;
                }
                else
                {
                    imageData = subProfile.BrandingLogoImage;
                }
            }
            return imageData;
        }

        /// <summary>
        /// Chooses the target with the same rules as GetBrandingLogoImageData. An unknown profile
        /// ID therefore overwrites the default logo rather than adding a new AlternateLogo.
        /// </summary>
        private void SetBrandingLogoImageData(byte[] imageData, string profileID)
        {
            if (string.IsNullOrEmpty(profileID) || AlternateLogos == null || AlternateLogos.Count == 0)
            {
                BrandingLogoImage = imageData; // For original implementation.
            }
            else
            {
                AlternateLogo subProfile = AlternateLogos.Find(delegate(AlternateLogo subProfile1) { return subProfile1.ProfileName == profileID; });
                if (subProfile == null)
                {
                    BrandingLogoImage = imageData; // For original implementation.
                }
                else
                {
                    subProfile.BrandingLogoImage = imageData;
                }
            }
        }

        /// <summary>
        /// Shared by AlternateLogo and BroadbandProvider. It decodes with OnLoad so the bitmap
        /// stays usable after the stream closes, and it returns the first frame only.
        /// </summary>
        public static BitmapSource ByteArrayToPngBitmapSource(byte[] imageData)
        {
            if (imageData != null && imageData.Length > 0)
            {
                using (MemoryStream ms = new MemoryStream(imageData))
                {
                    PngBitmapDecoder decoder = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    return decoder.Frames[0];
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and returns the stream's bytes; this is the
        /// inverse of ByteArrayToPngBitmapSource.
        /// </summary>
        public static byte[] PngBitmapSourceToByteArray(BitmapSource value)
        {
            // encode image frame to png
            using (MemoryStream ms = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(value));
                encoder.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
