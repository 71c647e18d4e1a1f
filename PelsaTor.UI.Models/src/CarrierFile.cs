using PelsaTor.Business;

namespace PelsaTor.UI.Models
{
    /// <summary>
    /// Carrier codes of the firmware images (WWANImageInfo.CarrierCode).
    /// </summary>
    public enum CarrierFile
    {
        GENERIC = BroadbandBranding.QualcommGenericCarrierID
    }
}
