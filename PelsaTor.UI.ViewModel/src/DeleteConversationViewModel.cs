/*
 * View model for a delete-conversation dialog. Its single command deletes the conversation
 * identified by the group name through SMSListManager, then closes the dialog window it was given.
 */
using System.Windows;
using System.Windows.Input;

using PelsaTor.UI.Models;
using PelsaTor.Common;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Manage DeleteConversationView
    /// </summary>
    public class DeleteConversationViewModel : ViewModelBase
    {
        private string _groupName;
        private Window _window;

        public DeleteConversationViewModel(string groupName,Window window)
		{
			_groupName = groupName;
			_window = window;
		}

        #region Command Methods

        /// <summary>
        /// DeleteConversationCommand
        /// </summary>
        private RelayCommand _deleteConversationCommand;
        public ICommand DeleteConversationCommand
        {
            get
            {
                // Created on first read and cached, so all bindings share one command instance.
                if (_deleteConversationCommand == null)
                {
                    _deleteConversationCommand = new RelayCommand(delegate(object d)
                    {
                        SMTraceUtility.Info(SMTraceType.Diagnostic, "DeleteConversationCommand; _groupName="+_groupName);
                        // Deletion runs before Close, so the window closes only after the call
                        // returns; an exception here leaves the dialog open.
                        SMSListManager.Instance.DeleteConversation(_groupName);
                        _window.Close();
                        SMTraceUtility.Info(SMTraceType.Diagnostic, "DeleteConversationCommand ; window closed" + _groupName);
                    });
                }
                return _deleteConversationCommand;
            }
        }

        #endregion
    }
}
