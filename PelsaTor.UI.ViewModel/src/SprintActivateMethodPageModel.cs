using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The activation method page for the Sprint provider: it offers the methods the provider's
    /// ActivationMode flags allow, and the PRL update by the base rule.
    /// </summary>
    public class SprintActivateMethodPageModel : ActivateMethodPageModel
    {
        public SprintActivateMethodPageModel(IWWanActivationModel model)
            : base(model)
        {
        }
    }
}
