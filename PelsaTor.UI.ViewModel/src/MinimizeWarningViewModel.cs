/*
 * Backs the minimize warning dialog. The Close command runs the action handed in by the creator.
 * IsDoNotShowWarningAgain maps straight onto the inverted ShowMinimizedWarningDialog flag of the
 * settings object from SettingsController.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    public class MinimizeWarningViewModel : ViewModelBase
    {
        #region Ctor

        public MinimizeWarningViewModel(Action closeAction)
        {
             _closeAction = closeAction;
        }

        #endregion

        #region Properties

        public ICommand Close
        {
            get
            {
                // Created on first read and reused, and its CanExecute is always true. A null
                // close action throws only when the command runs.
                return _closeCommand ??
                (
                    _closeCommand = new RelayCommand(param => _closeAction.Invoke(),
                        param => true
                    )
                );
            }
        }
        public bool IsDoNotShowWarningAgain
        {
            get
            {
                ProgramSettings ps = ApplicationManager.SettingsController.GetProgramSettings();
                return !ps.ShowMinimizedWarningDialog;
            }
            set
            {
                // Only the returned settings object is changed and nothing here saves it. Example:
                // checking the box sets ShowMinimizedWarningDialog to false.
                ProgramSettings ps = ApplicationManager.SettingsController.GetProgramSettings();
                ps.ShowMinimizedWarningDialog = !value;
                OnPropertyChanged("IsDoNotShowWarningAgain");
            }
        }

        #endregion

        #region Commands

        private RelayCommand _closeCommand;

        /// <summary>
        /// Close Minimize Warning Dialog
        /// </summary>
        private Action _closeAction;

        #endregion
    }
}
