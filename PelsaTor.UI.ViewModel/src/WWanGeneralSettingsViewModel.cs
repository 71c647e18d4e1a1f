using System.Windows;
using System.Windows.Forms;

using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Handles the MVVM for the  General settings tab (Helper tab)
    /// </summary>
    public class WWanGeneralSettingsViewModel : WWanSettingsViewModelBase, ISaveViewData, IHelpProvider
    {
        /// <summary>
        /// Is power off on exit
        /// </summary>
        private bool isPowerOffOnExitCheck;

        /// <summary>
        /// is power on on launch
        /// </summary>
        private bool isPowerOnOnLaunchCheck;

        

        #region CTOR
        /// <summary>Initializes a new instance of the WWanGeneralSettingsViewModel class</summary>
        /// <param name="window">Window related to this view</param>
        public WWanGeneralSettingsViewModel(Window window) :
            base(window)
        {
            // init view with data
            PelsaTor.Presentation.ProgramSettings ps = ApplicationManager.SettingsController.GetProgramSettings();
            // Values are copied once here; later changes to program settings made elsewhere are
            // not seen.
            isPowerOffOnExitCheck = ps.PowerWWanOffOnExit;
            isPowerOnOnLaunchCheck = ps.PowerWWanOnOnLaunch;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets IsPowerOffOnExitCheck
        /// </summary>
        public bool IsPowerOffOnExitCheck
        {
            get { return isPowerOffOnExitCheck; }
            set
            {
                isPowerOffOnExitCheck = value;

                // Writes both options every time, so a change to one also re-stores the other.
                SaveViewData();
            }
        }

        /// <summary>
        /// Gets or sets IsPowerOnOnLaunchCheck
        /// </summary>
        public bool IsPowerOnOnLaunchCheck
        {
            get { return isPowerOnOnLaunchCheck; }
            set
            {
                isPowerOnOnLaunchCheck = value;

                SaveViewData();
            }
        }
        #endregion

        #region helper functions


        /// <summary>
        /// Method to save the form data of UI.
        /// Updates the DataStore before saving
        /// </summary>
        public void SaveViewData()
        {
            // Settings are re-read first so other fields changed since construction are not
            // overwritten.
            PelsaTor.Presentation.ProgramSettings ps = ApplicationManager.SettingsController.GetProgramSettings();
            ps.PowerWWanOffOnExit = this.IsPowerOffOnExitCheck;
            ps.PowerWWanOnOnLaunch = this.IsPowerOnOnLaunchCheck;
            ApplicationManager.SettingsController.SetProgramSettings(ps);
        }
        #endregion

        #region IHelpProvider
        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_WWAN_General);
        }
        #endregion
    }
}
