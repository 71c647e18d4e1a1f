using System.Windows;
using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The WWAN activation wizard. Its first page follows why it was opened: the welcome page for
    /// the activation reminder, the provider (firmware) selection for a "Select" request or while
    /// the device is not ready to activate, else the page that leads to the activation method.
    /// When it ends with Done, the caller activates through the model (ActivateType Silently).
    /// </summary>
    public class WWanActivationWizardVM : WizardViewModelBase
    {
        public const string SelectRequest = "Select";

        private readonly IWWanActivationModel _model;

        /// <summary>
        /// True while an activation wizard is open.
        /// </summary>
        public static bool Shown { get; set; }

        public WWanActivationWizardVM(IWWanActivationModel model, Window owner, bool firstCall, string startingRequest)
        {
            _model = model;
            OwnerWindow = owner;
            // Each wizard lets the user choose afresh; the method page then picks the default.
            _model.ActivateMethod = WWanActivateMethod.Unknown;
            Start(CreateFirstPage(model, firstCall, startingRequest));
        }

        public IWWanActivationModel Model
        {
            get { return _model; }
        }

        public static WizardPageModelBase CreateFirstPage(IWWanActivationModel model, bool firstCall, string startingRequest)
        {
            if (firstCall)
            {
                return new WelcomePageModel(model);
            }
            if (startingRequest == SelectRequest || !model.IsReadyToActivate())
            {
                return new ProviderSelectionPageModel(model);
            }
            return new TransitToActivatePageModel(model);
        }
    }
}
