using System.Windows;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// One received message of a conversation; the separate type lets received messages be told
    /// apart from sent ones by type (each has its own view).
    /// </summary>
    public class ReceivedConvoContainerControlViewModel : ConvoContainerControlViewModelBase
    {
        #region Constructors

        public ReceivedConvoContainerControlViewModel(SmsMessage smsText, Window window)
            : base(smsText, window)
        {
        }

        #endregion Constructors
    }
}
