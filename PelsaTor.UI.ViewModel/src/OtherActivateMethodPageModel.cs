using PelsaTor.Business;
using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    public class OtherActivateMethodPageModel : ActivateMethodPageModel
    {
        #region Ctors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">Specifies the view model.</param>
        public OtherActivateMethodPageModel(IWWanActivationModel model)
            : base(model)
        {
        }

        #endregion

        #region Properties

        protected override bool ShowUpdatePRL
        {
            // Display the update PRL button if the operation is required (the user requested GetMDNSID or any operation 
            // that involves changing the device type or state) or if the device is already activated
            // or if there is no branding or PRLDisable = false
            get
            {
                // Needs the base condition, and then either an activated device or a provider that
                // does not block PRL updates while inactive.
                return (base.ShowUpdatePRL &&
                      (this._wwanDevice.IsActivated ||
                       !this.model.Provider.DisablePrlUpdateWhenInactive));
            }
        }
        #endregion
    }
}
