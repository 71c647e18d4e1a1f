namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The notice that the SIM is blocked after too many wrong PINs: the user either goes on to
    /// enter the PUK (ShouldViewUnblockNext) or closes it.
    /// </summary>
    public class UnlockFailedViewModel : SIMOperationViewModelBase
    {
        public bool ShouldViewUnblockNext { get; set; }
    }
}
