/*
 * Exposes six program-wide on/off options as bindable properties backed by a ProgramSettings
 * object read from the settings controller at construction. Each setter changes that local object
 * and then calls SaveViewData. SaveViewData reads the controller's current settings again, copies
 * these six fields onto them and writes the result back. Fields that this page does not show
 * therefore keep whatever values other pages saved. If the controller returns null on that second
 * read, the local object is saved whole instead.
 */
using System.Windows;
using System.Windows.Forms;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Each option setter writes through to the settings controller immediately, so there is no
    /// separate save step.
    /// </summary>
    public class GeneralSettingsViewModel : WorkspaceViewModel, ISaveViewData, IHelpProvider
    {
        /// <summary>
        /// Read once in the constructor; the getters read from this object, and nothing in this
        /// class reloads it.
        /// </summary>
        ProgramSettings _programSettings;
        public GeneralSettingsViewModel()
        {
            _programSettings = ApplicationManager.SettingsController.GetProgramSettings();
        }

        public bool IsShowIconInSystemTray
        {
            get
            {
                return _programSettings.ShowTrayIcon;
            }
            set
            {
                _programSettings.ShowTrayIcon = value;
                SaveViewData();
            }
        }

        public bool IsDisableNotification
        {
            get
            {
                return _programSettings.DisableNotifications;
            }
            set
            {
                _programSettings.DisableNotifications = value;
                SaveViewData();
            }
        }

        /// <summary>
        /// Like the tray and notification options, this saves on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsShowAllNetworks
        {
            get
            {                
                return _programSettings.ShowAllNetworks;
            }
            set
            {
                _programSettings.ShowAllNetworks = value;
                SaveViewData();
            }
        }

        public bool IsLaunchAtStartUp
        {
            get
            {
                return _programSettings.LaunchApplicationOnStartup;
            }
            set
            {
                // The startup and show-on-launch options save only when the value actually
                // changes. The other options save on every set.
                if (_programSettings.LaunchApplicationOnStartup != value)
                {
                    _programSettings.LaunchApplicationOnStartup = value;
                    SaveViewData();
                }
            }
        }

        public bool IsShowWindowAtLaunch
        {
            get
            {
                return _programSettings.ShowCMUIOnLaunch;
            }
            set
            {
                if (_programSettings.ShowCMUIOnLaunch != value)
                {
                    _programSettings.ShowCMUIOnLaunch = value;
                    SaveViewData();
                }
            }
        }

        /// <summary>
        /// Saves on every set, so a binding that re-sends the same value still causes a write to
        /// the controller.
        /// </summary>
        public bool IsShowMinimizedDialog
        {
            get
            {
                return _programSettings.ShowMinimizedWarningDialog;
            }
            set
            {
                _programSettings.ShowMinimizedWarningDialog = value;
                SaveViewData();
            }
        }


        #region IHelpProvider Members

        /// <summary>
        /// Opens the general-settings topic of the help file with no owner control.
        /// </summary>
        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_General);
        }

        #endregion

        #region ISaveViewData Members

        public void SaveViewData()
        {
            // _programSettings stays null only if GetProgramSettings returned null; in that case
            // the option getters would throw before this check matters.
            if (_programSettings != null)
            {
                // Only this page's options go over the saved settings, which the other pages save too.
                ProgramSettings saved = ApplicationManager.SettingsController.GetProgramSettings() ?? _programSettings;
                // All six page fields are copied. A new option added to this page must be copied
                // here too, or its change is lost whenever the controller returns its own settings
                // object.
                saved.ShowTrayIcon = _programSettings.ShowTrayIcon;
                saved.DisableNotifications = _programSettings.DisableNotifications;
                saved.ShowAllNetworks = _programSettings.ShowAllNetworks;
                saved.LaunchApplicationOnStartup = _programSettings.LaunchApplicationOnStartup;
                saved.ShowCMUIOnLaunch = _programSettings.ShowCMUIOnLaunch;
                saved.ShowMinimizedWarningDialog = _programSettings.ShowMinimizedWarningDialog;
                // For example, setting IsShowAllNetworks to true writes all six of this page's
                // values. Any field outside these six keeps the value already held in the
                // controller's settings.
                ApplicationManager.SettingsController.SetProgramSettings(saved);
            }
        }

        #endregion
    }
}
