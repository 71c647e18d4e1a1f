/*
 * Defines the contract a UI uses to drive wireless WAN activation, covering carrier and provider
 * data, firmware lookup and loading, manual identity entry, reminders, and the chosen activation
 * type and method. Firmware loading reports its outcome through a callback, while activation
 * returns nothing.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Business;
using PelsaTor.Presentation;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.Models
{
    public interface IWWanActivationModel
    {
        WwanDeviceController WWanController { get; }

        BroadbandProvider Provider { get; }

        string CurrentCarrier { get; }

        /// <returns>the primary providers</returns>
        List<BroadbandProvider> GetPrimaryProviders(out List<WWANImageInfo> imageInfoList);


        IEnumerable<WWANImageInfo> GetNonTierFirmwares();

        void RefreshActivationData();

        bool IsReadyToActivate();

        bool CanActivateByWizard();

        bool FirmwareMatchesSIM();

        int LoadedFirmwarePackageCode { get; }

        /// <summary>
        /// Returns nothing, so the caller learns the outcome only when onFinished is invoked with
        /// an OperationResults.
        /// </summary>
        void LoadFirmware(int packageCode, GenericEventHandler<OperationResults> onFinished);

        string CarrierPhoneNumber { get; }

        string CarrierOperationHours { get; }

        bool IsCDMA { get; }

        string ManualActivationCode { set; get; }

        string ManualMDN { set; get; }

        string ManualMSID { set; get; }

        string ManualMEID { set; get; }

        void SetReminder(TimeSpan interval);

        bool IsActivated { get; }

        WWanActivateType ActivateType { set; get; }

        WWanActivateMethod ActivateMethod { set; get; }

        void Activate();

        void ActivateAutomatically();

    }


    public enum WWanActivateType
    {
        ByWizard,
        ByPhone,
        /// <summary>
        /// These aliases share values: Silently and Web equal ByWizard (0), and ActivateByPhoneOnly
        /// equals ByPhone (1), so comparisons cannot tell them apart.
        /// </summary>
        Silently = ByWizard, Web = ByWizard, ActivateByPhoneOnly = ByPhone
    }
    public enum WWanActivateMethod
    {
        Automatically,
        Manually,
        UpdatePRL,
        None,
        /// <summary>
        /// The same aliasing applies here: Auto is 0, Manual is 1 and Unknown is 3, each equal to
        /// its counterpart.
        /// </summary>
        Auto = Automatically, Manual = Manually, Unknown = None
    }

}
