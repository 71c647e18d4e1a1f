/*
 * Wizard page for activating by phone only. When started, it marks the shared activation model as
 * phone-only activation and ends the wizard with an OK action, where the base page would default
 * to showing the next page.
 */
using PelsaTor.Resources.WPF;
using PelsaTor.UI.Models;
using System.Text;

namespace PelsaTor.UI.ViewModel
{
    public class ActivateByPhoneOnlyPageModel : WizardPageModelBase
    {
        readonly IWWanActivationModel model;

        public ActivateByPhoneOnlyPageModel(IWWanActivationModel model)
            : base(SR.GetString("ActivateByPhonePage_Instruction"))
        {
            this.model = model;
        }

        public override void Start()
        {
            base.Start();

            model.ActivateType = WWanActivateType.ActivateByPhoneOnly;

            // This has to come after base.Start(), which resets NextAction to ShowNextPage and
            // would otherwise leave that default in place.
            this.NextAction = NextActionType.OK;
        }

    }
}
