/*
 * Builds the bindable list of carrier firmware images for a WWAN device and supplies each image's
 * display name. CarrierList fills itself once, in its constructor, from the device controller,
 * wrapping each WWANImageInfo in a CarrierInfo. The list stays empty when there is no controller,
 * the device is not GOBI, or no images come back. CarrierInfo turns an image's CarrierCode into
 * text: negative codes give the provider prompt, code 1 maps a generic description to a localized
 * string, and other codes go to the branding lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PelsaTor.Presentation;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;

namespace PelsaTor.UI.ViewModel
{
    [Serializable]
    public class CarrierInfo : IComparable<CarrierInfo>
    {
        public CarrierInfo()
        { }

        public CarrierInfo(WWANImageInfo wwanImageInfo)
        {
            ImageInfo = wwanImageInfo;
        }

        public bool IsSelected { get; set; }

        public WWANImageInfo ImageInfo { get; set; }

        public string CarrierNameText
        {
            get
            {
                return GetCarrierName();
            }
        }

        public string FirmwareIdText
        {
            get { return ImageInfo.FirmwareID.ToString(); }
        }


        /// <summary>
        /// Example: an image with CarrierCode 1 and Carrier "GENERIC EU" becomes "GENERIC_EU" after
        /// the space swap and returns the localized GENERIC_EU string. Any other description under
        /// code 1 is traced and yields an empty name.
        /// </summary>
        public string GetCarrierName()
        {
			if (ImageInfo == null)
                return string.Empty;

            if (ImageInfo.CarrierCode < 0)
                // show [SELECT CARRIER OR PROVIDER];
                return CarrierList.ServiceProviderPrompt;
            else if (ImageInfo.CarrierCode == 1)
            {
                // GENERIC_EU OR GENERIC_NA, get localized string SR_VM.GetString("GENERIC_NA")
                string carrierDescriptionFromImage = ImageInfo.Carrier.Replace(' ', '_');

                if (carrierDescriptionFromImage == "GENERIC_EU")
                {
                    return SR_VM.GetString("GENERIC_EU");
                }
                else if (carrierDescriptionFromImage == "GENERIC_NA")
                {
                    return SR_VM.GetString("GENERIC_NA");
                }
                else
                {
                    // We need to handle this or we can surely have problems if the description does not match...
                    SMTraceUtility.Trace(SMTraceType.Diagnostic,
                        string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "Invalid Carrier Description: " + ImageInfo.Carrier));
                    return string.Empty;
                }
            }
            else            
                return BroadbandBranding.GetQualcommCarrierName(ImageInfo.CarrierCode);
        }

        /// <summary>
        /// Getting provider name or message - choose provider only based on status
        /// </summary>
        /// <returns>string with Provider name or message</returns>
        public override string ToString()
        {
            return CarrierNameText;
        }

        /// <summary>
        /// The operands are reversed, so sorting orders carriers by Carrier text in descending
        /// order; for example, "B" sorts before "A".
        /// </summary>
        public int CompareTo(CarrierInfo other)
        {
            return other.ImageInfo.Carrier.CompareTo(this.ImageInfo.Carrier);
        }
    }

    public class CarrierList : ObservableCollection<CarrierInfo>
    {
        public static readonly string SelectServiceProvider = SR_VM.GetString("WWANSettings_SelectCarrierProvider");
        public static readonly string ServiceProviderPrompt = SR_VM.GetString("Service_Provider");

        public const string DummyCarrier = "0";
        /// <summary>
        /// -1 falls in the negative branch of GetCarrierName, so an entry with this code displays
        /// ServiceProviderPrompt.
        /// </summary>
        public const int DummyCarrierCode = -1;
        public const int DummyFirmwareID = -1;
        
        public CarrierList()
        {
            // The bool result is discarded; on failure the collection is simply left empty.
            SetCarrierList();
        }

        private bool SetCarrierList()
        {
            WwanDeviceController wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            if (wwanDeviceController == null)
                return false;

            // Only GOBI
            if (!wwanDeviceController.IsGOBI)
                return false;

            List<WWANImageInfo> carrierList = wwanDeviceController.GetCarrierImageInfoList();
            // A null list and an empty list are both treated as failure and traced.
            if (carrierList == null || carrierList.Count == 0)
            {
                SMTraceUtility.Trace(SMTraceType.Diagnostic, "Failed to get GOBI firmware image list");
                return false;
            }

            // Build view list
            foreach(WWANImageInfo wwanImageInfo in carrierList)
            {
                this.Add(new CarrierInfo(wwanImageInfo));
            }

            return true;
        }
    }
}
