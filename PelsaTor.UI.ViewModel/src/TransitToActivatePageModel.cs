/*
 * Wizard page that leads into the activation step. The page's instruction text is a resource
 * string passed to the base class. On Start it asks ProviderSelectionPageModel to pick the
 * activation page for the given model, and sets that page as the next one to show.
 */
using System.Windows;
using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Interop;
using PelsaTor.Business.Controllers;
using PelsaTor.UI.Models;

using PelsaTor.Resources.WPF;
using PelsaTor.UI;

namespace PelsaTor.UI.ViewModel
{
    public class TransitToActivatePageModel : WizardPageModelBase
    {
        readonly IWWanActivationModel model;

        public TransitToActivatePageModel(IWWanActivationModel model)
            : base(SR.GetString("TransitToActivatePage_Instruction"))
        {
            this.model = model;
        }

        public override void Start()
        {
            base.Start();
            NextAction = NextActionType.ShowNextPage;
            WizardPageModelBase next = null;
            // The selected page comes back through the out parameter and may be null, in which
            // case NextPage is set to null.
            ProviderSelectionPageModel.SelectActivationPage(model, out next);
            NextPage = next;
        }
    }
}
