/*
 * Backs the WWAN profile panel: it lists the profile IDs, tracks the selected one, and runs add,
 * edit and remove commands. The list and the selection live in the shared ProfileManagerViewModel
 * instance, and profiles are saved and removed through ApplicationManager.ProfileManager. Add and
 * edit open an editor by setting EditingProfileViewModel and give it Finish and Cancel commands.
 * Finish saves, records the selection, notifies the shared instance and clears the editor, while
 * Cancel only clears it. While an editor is open, the add, edit and remove commands are disabled.
 * The constructor subscribes to the shared instance's change event and OnDispose unsubscribes, so
 * the panel must be disposed to drop that reference.
 */
using System;
using System.Text;
using System.Windows.Input;
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Business.Controllers;
using PelsaTor.UI;
using PelsaTor.Resources.WPF;
using PelsaTor.Business;
using System.Windows.Forms;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Represents WWAN profile manager view model
    /// </summary>
    public class WWanProfileWizardPanelViewModel : ViewModelBase, IHelpProvider
    {
        #region Public Methods

        /// <summary>
        /// Occures when we need ask user a question on Yes/No question
        /// </summary>
        /// <returns>True if user selects YES, false if NO.</returns>
        public delegate bool ShowUIWarningDialog(string warningString);

        /// <summary>
        /// Init
        /// </summary>
        public WWanProfileWizardPanelViewModel()
        {
            this.AddNewProfileCommand = new RelayCommand(this.OnAddNewProfile, this.CanAddNewProfile);
            // Edit and remove use different checks: CanEditProfile accepts preconfigured profiles,
            // which open for viewing, while CanRemoveorEditProfile rejects them.
            this.EditProfileCommand = new RelayCommand(this.OnEditProfile, this.CanEditProfile);
            this.RemoveProfileCommand = new RelayCommand(this.OnRemoveProfile, this.CanRemoveorEditProfile);
            // May be null when no WWAN device controller is found; every use checks for that.
            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            ProfileManagerViewModel.Instance.WWanProfileIDsCollectionChanged += new System.Action(this.ProfileManagerViewModel_WWanProfileIDsCollectionChanged);
        }

        protected override void OnDispose()
        {
            // A new delegate for the same method compares equal, so this removes the handler added
            // in the constructor.
            ProfileManagerViewModel.Instance.WWanProfileIDsCollectionChanged -= new System.Action(this.ProfileManagerViewModel_WWanProfileIDsCollectionChanged);
            base.OnDispose();
        }

        private void ProfileManagerViewModel_WWanProfileIDsCollectionChanged()
        {
            // These properties are computed from the shared instance, so their bindings must be
            // told to read them again when its list changes.
            this.OnPropertyChanged("SelectedProfileID");
            this.OnPropertyChanged("ProfileIDs");
            this.OnPropertyChanged("EditButtonText");
            // Makes WPF re-run every CanExecute, since the command checks depend on the selection
            // and the profile list.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Get profile name list
        /// </summary>
        public string[] ProfileIDs
        {
            get
            {
                return ProfileManagerViewModel.Instance.WWanProfileIDList;
            }
        }

        /// <summary>
        /// Get/set current selected profile name
        /// </summary>
        public string SelectedProfileID
        {
            get
            {
                return ProfileManagerViewModel.Instance.WWanActiveProfileID;
            }

            set
            {
                ProfileManagerViewModel.Instance.WWanActiveProfileID = value;
                // The edit button label and the command checks depend on the selection, so both
                // are refreshed. Notice for SelectedProfileID itself comes only from the
                // collection-changed handler or the finish and remove paths.
                this.OnPropertyChanged("EditButtonText");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Add new profile command
        /// </summary>
        public ICommand AddNewProfileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Remove profile command
        /// </summary>
        public ICommand RemoveProfileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Edit/view profile command
        /// </summary>
        public ICommand EditProfileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get Edit button text according to ID
        /// </summary>
        public string EditButtonText
        {
            get
            {
                // The indexer result is checked for null, so an unknown or empty selection falls
                // through to the "Edit" label.
                ProfileItem p = ApplicationManager.ProfileManager[this.SelectedProfileID];

                if (p != null)
                {
                    WwanTechnologyProfile profile = p.Profile as WwanTechnologyProfile;

                    // Only a preconfigured WWAN profile gets the "View" label; any other case
                    // returns "Edit".
                    if (profile != null && profile.PreConfigured == true)
                    {
                        return SR_VM.GetString("ProfileWizard_EditButton_View");
                    }
                }

                return SR_VM.GetString("ProfileWizard_EditButton_Edit");
            }
        }

        /// <summary>
        /// Returns true when profile add/edit control is not visible
        /// </summary>
        public bool IsProfileDetailsHidden
        {
            get
            {
                // Every Can* check reads this value, so opening an editor turns off add, edit and
                // remove until it is cleared.
                return (this.editingProfileViewModel == null);
            }
        }

        /// <summary>
        /// Get/set current editing profile
        /// </summary>
        public WWanProfilePanelViewModel EditingProfileViewModel
        {
            get
            {
                return this.editingProfileViewModel;
            }

            private set
            {
                if (this.editingProfileViewModel == value)
                {
                    return;
                }

                // When an editor is replaced by another, the property first goes to null with its
                // own notice, so bindings see no editor between the two.
                if (this.editingProfileViewModel != null)
                {
                    this.editingProfileViewModel = null;
                    this.OnPropertyChanged("EditingProfileViewModel");
                }

                this.editingProfileViewModel = value;
                // IsProfileDetailsHidden is derived from this field and needs its own notice.
                this.OnPropertyChanged("IsProfileDetailsHidden");
                this.OnPropertyChanged("EditingProfileViewModel");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Shows the help topic for WWAN profiles
        /// </summary>
        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath,
                                HelpNavigator.Topic,
                                Properties.Settings.Default.Help_Settings_WWAN_Profile);
        }

        #endregion Public Methods

        #region Private Methods
        private bool IsProfileVMValid(WWanProfilePanelViewModel profileVM)
        {
            // Each address field must pass its own validation rule; any failure blocks saving.
            if (!profileVM.Validate("IPAddress").IsValid || !profileVM.Validate("PrimaryDNSIPAddress").IsValid ||
                    !profileVM.Validate("SecondaryDNSIPAddress").IsValid)
            {
                return false;
            }

            // Two empty or null passwords pass. Otherwise they must match exactly, case included.
            // Example: Password "abc" with an empty confirmation fails, while null with "" passes.
            if (!(string.IsNullOrEmpty(profileVM.Password) && string.IsNullOrEmpty(profileVM.ConfirmPassword)) &&
                    string.Compare(profileVM.ConfirmPassword, profileVM.Password, false) != 0)
            {
                return false;
            }

            return true;
        }

        private bool CanAddNewProfile(object dummy)
        {
            // Add is possible only while no editor is open.
            return this.IsProfileDetailsHidden == true;
        }

        private void OnAddNewProfile(object dummy)
        {
            WwanTechnologyProfile profile = new WwanTechnologyProfile();
            // New profiles start as global and using DHCP; the package code is copied only when
            // the device reports a carrier image.
            profile.Global = true;
            profile.DHCP = true;
            if (_wwanDevice != null && _wwanDevice.CurrentCarrierImageInfo != null)
            {
                profile.PackageCode = _wwanDevice.CurrentCarrierImageInfo.PackageCode;
            }

            this.EditingProfileViewModel = new WWanProfilePanelViewModel(profile);
            if (_wwanDevice != null )
            {
                // Writes the backing field directly; it is the same object the property setter
                // just stored.
                this.editingProfileViewModel.IsGobi = _wwanDevice.IsGOBI;
            }
            this.EditingProfileViewModel.CanEnableUserAndPwdControls = (profile.PreConfigured == false);
            // Finish is enabled by CanFinishAddNewProfile, which WPF re-runs on requery.
            this.EditingProfileViewModel.FinishCommand = new RelayCommand((d) => { this.OnFinishAddProfile(); }, (d) => { return this.CanFinishAddNewProfile(); });
            this.EditingProfileViewModel.CancelCommand = new RelayCommand((d) => { this.CancelAddOrEdit(); });
        }

        private void OnFinishAddProfile()
        {
            // If user select to prompt for auth, clear username and password, Otherwise
            // credentials from these fields will be saved in the profile and will not get prompted for auth.
            if (EditingProfileViewModel.Profile.authenticationprompt == true)
            {
                EditingProfileViewModel.Profile.Password = "";
                EditingProfileViewModel.Profile.Username = "";
            }

            // Save first, then record the new ID as the selection and notify the shared instance,
            // so the list and selection reflect the saved profile.
            ApplicationManager.ProfileManager.SaveProfile(this.EditingProfileViewModel.Profile);
            ProfileManagerViewModel.Instance.SaveSelectedWWanProfileID(this.EditingProfileViewModel.Profile.ID);
            ProfileManagerViewModel.Instance.OnWWanActiveProfileChanged();

            this.OnPropertyChanged("SelectedProfileID");
            this.OnPropertyChanged("EditButtonText");
            CommandManager.InvalidateRequerySuggested();

            // Clearing the editor also shows the list again and re-enables add, edit and remove
            // through the property setter.
            this.EditingProfileViewModel = null;
        }

        private bool CanFinishAddNewProfile()
        {
            if (this.EditingProfileViewModel == null)
            {
                return false;
            }

            if (this.EditingProfileViewModel.Profile != null)
            {
                // There must be a name specified for the profile before saving.
                if (!this.EditingProfileViewModel.Validate("ConnectionName").IsValid)
                {
                    return false;
                }
            }

            // Validate the rest of the fields
            if (!this.IsProfileVMValid(this.EditingProfileViewModel))
            {
                return false;
            }

            // Check to see if a profile named ProfileName exist, if does then return false, and display
            // error message otherwise return true and save profile
            return ApplicationManager.ProfileManager.GetTechnologyProfile(this.EditingProfileViewModel.Profile.ID) == null;
        }

        private bool IsEmptyProfileName(WWanProfilePanelViewModel profileViewModel)
        {
            // Returns true for a null or empty ID, or one made only of whitespace. Example: "  "
            // returns true and " a" returns false.
            if (string.IsNullOrEmpty(profileViewModel.Profile.ID))
            {
                return true;
            }

            // Id is just white spaces??
            foreach (char c in profileViewModel.Profile.ID)
            {
                if (!char.IsWhiteSpace(c))
                {
                    // Id has one or more non space character??
                    return false;
                }
            }

            return true;
        }

        private bool CanEditProfile(object dummy)
        {
            SMTraceUtility.Info(TraceArea.DialConnect, "CanEditProfile; SelectedProfileID=" + SelectedProfileID);

            // An open editor disables editing another profile.
            if (!IsProfileDetailsHidden)
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedProfileID))
            {
                SMTraceUtility.Info(TraceArea.DialConnect, "Profile name is empty or null");
                return false;
            }

            // The selected ID must still exist in the profile manager; a stale selection returns
            // false.
            TechnologyProfile profile = ApplicationManager.ProfileManager.GetTechnologyProfile(SelectedProfileID);
            if (profile == null)
            {
                SMTraceUtility.Info(TraceArea.DialConnect, "ProfileManager does not have this profile");
                return false;
            }

            SMTraceUtility.Info(TraceArea.DialConnect, "profile.PreConfigured=" + profile.PreConfigured);
            // Preconfigured profiles are still accepted, so they can be opened for viewing.
            return true;
        }

        private void OnEditProfile(object dummy)
        {
            // Keeps the ID as it was when editing began; OnFinishEditProfile and
            // CanFinishEditProfile compare it with the edited ID to detect a rename.
            EditingProfileID = SelectedProfileID;

            WwanTechnologyProfile originalProfile = ApplicationManager.ProfileManager[EditingProfileID].Profile as WwanTechnologyProfile;
            if (originalProfile != null)
            {
                // The editor works on the object returned by Clone, not on the stored profile, so
                // Cancel leaves the stored profile unchanged.
                WwanTechnologyProfile profile = originalProfile.Clone() as WwanTechnologyProfile;
                if (profile != null)
                {
                    this.EditingProfileViewModel = new WWanProfilePanelViewModel(profile);
                }
                if (this.EditingProfileViewModel != null)
                {
                    if (_wwanDevice != null)
                    {
                        this.editingProfileViewModel.IsGobi = _wwanDevice.IsGOBI;
                    }
                    // User name and password can be changed only when the profile is not
                    // preconfigured and does not prompt for credentials.
                    this.EditingProfileViewModel.CanEnableUserAndPwdControls = ((originalProfile.PreConfigured == false) && (originalProfile.authenticationprompt == false));
                    this.EditingProfileViewModel.FinishCommand = new RelayCommand((d) => { this.OnFinishEditProfile(); }, (d) => { return this.CanFinishEditProfile(); });
                    this.EditingProfileViewModel.CancelCommand = new RelayCommand((d) => { this.CancelAddOrEdit(); });
                }
            }
        }

        /// <summary>
        /// Is invoked when finish edit profile
        /// </summary>
        private void OnFinishEditProfile()
        {
            // On a rename the entry under the old ID is removed first, so both names do not
            // remain. Example: renaming "Work" to "Office" removes "Work", then saves and selects
            // "Office".
            if (this.EditingProfileID != this.EditingProfileViewModel.Profile.ID)
            {
                if (ApplicationManager.ProfileManager[this.EditingProfileID] != null)
                {
                    ApplicationManager.ProfileManager.RemoveProfile(ApplicationManager.ProfileManager[this.EditingProfileID]);
                }
            }

            // If user select to prompt for auth, clear username and password, Otherwise
            // credentials from these fields will be saved in the profile and will not get prompted for auth.
            if (EditingProfileViewModel.Profile.authenticationprompt == true)
            {
                EditingProfileViewModel.Profile.Password = "";
                EditingProfileViewModel.Profile.Username = "";
            }

            ApplicationManager.ProfileManager.SaveProfile(this.EditingProfileViewModel.Profile);
            ProfileManagerViewModel.Instance.SaveSelectedWWanProfileID(this.EditingProfileViewModel.Profile.ID);
            ProfileManagerViewModel.Instance.OnWWanActiveProfileChanged();

            this.OnPropertyChanged("SelectedProfileID");
            this.OnPropertyChanged("EditButtonText");
            CommandManager.InvalidateRequerySuggested();

            this.EditingProfileViewModel = null;
        }

        private bool CanFinishEditProfile()
        {
            if (this.EditingProfileViewModel == null)
            {
                return false;
            }

            // A read-only editor, as used for viewing a profile, can never finish.
            if (this.EditingProfileViewModel.IsReadOnly == true)
            {
                return false;
            }

            if (this.EditingProfileViewModel.Profile == null)
            {
                return false;
            }

            if (this.IsEmptyProfileName(this.EditingProfileViewModel))
            {
                // There must be a name specified for the profile before saving.
                return false;
            }

            // A renamed profile must pass the add checks, which also require that no profile
            // already uses the new ID. Example: renaming "Office" to an existing "Home" is
            // blocked.
            if (this.EditingProfileID != this.EditingProfileViewModel.Profile.ID)
            {
                // Validate the rest of the profile fields except the names
                return this.CanFinishAddNewProfile();
            }

            // When the ID is unchanged the profile already exists under it, so the uniqueness
            // check is skipped and only the fields are validated.
            if (!this.IsProfileVMValid(this.EditingProfileViewModel))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tell if remove profile command is available or not according current selected profile item
        /// </summary>
        /// <param name="dummy">Dummy</param>
        /// <returns>True if available, false not</returns>
        private bool CanRemoveorEditProfile(object dummy)
        {
            if (!IsProfileDetailsHidden)
            {
                return false;
            }

            SMTraceUtility.Info(TraceArea.DialConnect, "CanRemoveorEditProfile; SelectedProfileID=" + SelectedProfileID);

            if (string.IsNullOrEmpty(SelectedProfileID))
            {
                SMTraceUtility.Info(TraceArea.DialConnect, "Profile name is empty or null");
                return false;
            }

            TechnologyProfile profile = ApplicationManager.ProfileManager.GetTechnologyProfile(SelectedProfileID);
            if (profile == null)
            {
                SMTraceUtility.Trace(SeverityType.Warning, "ProfileManager does not have this profile");
                return false;
            }

            SMTraceUtility.Info(TraceArea.DialConnect, "profile.PreConfigured=" + profile.PreConfigured);
            // Unlike CanEditProfile, this returns false for preconfigured profiles, so they cannot
            // be removed.
            return profile.PreConfigured == false;
        }

        /// <summary>
        /// Invoked when did remove profile command
        /// </summary>
        /// <param name="dummy">Dummy</param>
        private void OnRemoveProfile(object dummy)
        {
            // With no handler attached the condition is false and nothing is removed; a handler
            // returning false also cancels.
            if (this.OnShowUIWarningDialog != null && this.OnShowUIWarningDialog(Properties.Resources.WWAN_ProfileManager_DeleteProfileWarning))
            {
                if (this.EditingProfileViewModel != null)
                {
                    // Any open editor is closed first, so it is not left working on the removed
                    // profile.
                    this.CancelAddOrEdit();
                }

                // The item is looked up from the current selection before the saved selection is
                // cleared.
                ProfileItem profileItem = ApplicationManager.ProfileManager[this.SelectedProfileID];

                ProfileManagerViewModel.Instance.SaveSelectedWWanProfileID(null);

                // Remove from the manager
                ApplicationManager.ProfileManager.RemoveProfile(profileItem);

                this.OnPropertyChanged("SelectedProfileID");
                this.OnPropertyChanged("EditButtonText");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void CancelAddOrEdit()
        {
            this.EditingProfileViewModel = null;
        }

        /// <summary>
        /// Raised by OnRemoveProfile to ask the user to confirm a deletion.
        /// </summary>
        public event ShowUIWarningDialog OnShowUIWarningDialog;
        private readonly WwanDeviceController _wwanDevice;
        private string EditingProfileID;  // profile ID to be edited
        /// <summary>
        /// Null while no editor is open; IsProfileDetailsHidden and every command check depend on
        /// this value.
        /// </summary>
        private WWanProfilePanelViewModel editingProfileViewModel;
        #endregion Private Methods
    }
}
