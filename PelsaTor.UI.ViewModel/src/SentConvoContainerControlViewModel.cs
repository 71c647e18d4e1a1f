/*
 * Serves as the conversation view model for sent messages; it passes the message and owner window
 * to the base class and adds nothing else.
 */
using System.Windows;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    public class SentConvoContainerControlViewModel : ConvoContainerControlViewModelBase
    {
        #region Constructors

        public SentConvoContainerControlViewModel(SmsMessage smsText, Window window)
            : base(smsText, window)
        {
        }

        #endregion Constructors
    }
}
