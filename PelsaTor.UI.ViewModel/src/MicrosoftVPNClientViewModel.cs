/*
 * Manages RAS VPN profiles for the Microsoft client type. The add, edit and remove commands open
 * or act on a profile form held in the inherited viewModel field, which the view reads through
 * VpnProfileViewModel. While a form is open, viewModel is non-null and all three commands are
 * disabled, so only one operation can run at a time. Names are checked and renamed through
 * RasController, profiles are saved or deleted through the VPN controller, and the names are
 * mirrored in vpnProfileCache under _vpnCacheLock. OnOperationFinished reconciles that cache on
 * the dispatcher thread captured at construction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Collections.Generic;
using static PelsaTor.Interop.VpnWrapper;
using hp.BRANEREX.UI.Controls;
using PelsaTor.UI.ViewModel;
using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Resources.WPF;
using PelsaTor.Business.Controllers;
using Action = System.Action;


namespace PelsaTor.UI.ViewModel
{
    public class MicrosoftVPNClientViewModel : ThirdPartVpnClientViewModel
    {
        /// <summary>
        /// Win32 code that the RAS name check returns for a name already in use. The Can*
        /// properties and OnOperationFinished compare against it to test whether a RAS entry
        /// exists.
        /// </summary>
        const int ERROR_ALREADY_EXISTS = 183;

        /// <summary>
        /// Dispatcher of the thread that constructed this view model. OnOperationFinished checks it
        /// and marshals calls back to that thread.
        /// </summary>
        System.Windows.Threading.Dispatcher _dispatcher;
        /// <summary>
        /// RAS entry read when editing starts. OnEditVpnProfile compares its EntryName to detect a
        /// rename and replaces it with the renamed entry.
        /// </summary>
        PelsaTor.Common.RasController.RasEntryInfo _editingProfileEntry;

        public MicrosoftVPNClientViewModel()
        {
            // This constructor captures only the dispatcher. Unlike the window constructor, it
            // sets no ClientType and loads no profile list.
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }
        public MicrosoftVPNClientViewModel(Window window)
            : base(window)
        {
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            ClientType = Interop.VpnWrapper.ClientType.Microsoft;
            GetProfileNameList(Interop.VpnWrapper.ClientType.Microsoft);
        }

        /// <summary>
        /// Commands are created lazily by their getters. The add and edit form callbacks set their
        /// field back to null, so the next read of the getter builds a new command.
        /// </summary>
        RelayCommand _addVpnProfileCommand;
        RelayCommand _editVpnProfileCommand;
        RelayCommand _removeVpnProfileCommand;

        /// <summary>
        /// Current add or edit form, or null when none is open. The commands raise PropertyChanged
        /// for this name whenever they open or close a form.
        /// </summary>
        public VpnProfileViewModelBase VpnProfileViewModel
        {
            get { return viewModel; }
        }

        public override ICommand AddVpnProfileCommand
        {
            get
            {
                if (_addVpnProfileCommand == null)
                {
                    _addVpnProfileCommand = new RelayCommand(
                        param =>
                        {
                            // Running the command opens an add form with OK and Cancel callbacks.
                            // The form stays bound until one of them runs.
                            viewModel = new AddVpnProfileViewModel(
                                Interop.VpnWrapper.ClientType.Microsoft,
                                new RelayCommand(
                                   param1 =>
                                   {
                                       _addVpnProfileCommand = null;
                                       // OnAddVpnProfile clears viewModel only once the name
                                       // passes validation. An invalid name therefore keeps the
                                       // form open with its ErrorDescription set.
                                       OnAddVpnProfile();
                                       OnPropertyChanged("VpnProfileViewModel");
                                   }),
                                new RelayCommand(
                                   param1 =>
                                   {
                                       _addVpnProfileCommand = null;
                                       // Cancel only drops the form; nothing is written to RAS or
                                       // the cache.
                                       viewModel = null;
                                       OnPropertyChanged("VpnProfileViewModel");
                                   }));
                            OnPropertyChanged("VpnProfileViewModel");

                        },
                        param => this.CanAddVpnProfile);
                }
                return _addVpnProfileCommand;
            }
        }

        public override ICommand EditVpnProfileCommand
        {
            get
            {
                if (_editVpnProfileCommand == null)
                {
                    _editVpnProfileCommand = new RelayCommand(
                        param =>
                        {
                            // Profile selection is locked while the edit form is open and is
                            // unlocked by either form callback.
                            CanSelectProfile = false;
                            // The selected entry is read first so the form can be prefilled and
                            // OnEditVpnProfile can later compare names.
                            if (RasController.GetRasEntryInfo(ProfileName, out _editingProfileEntry))
                            {
                                viewModel = new EditVpnProfileViewModel(
                                    Interop.VpnWrapper.ClientType.Microsoft,
                                    new RelayCommand(
                                       param1 =>
                                       {
                                           _editVpnProfileCommand = null;
                                           OnEditVpnProfile();
                                           OnPropertyChanged("VpnProfileViewModel");
                                           CanSelectProfile = true;
                                       }),
                                    new RelayCommand(
                                       param1 =>
                                       {
                                           _editVpnProfileCommand = null;
                                           viewModel = null;
                                           OnPropertyChanged("VpnProfileViewModel");
                                           CanSelectProfile = true;
                                       }));
                                // The form is filled from the stored entry, and the entry's
                                // PhoneNumber field carries the server address. Password and group
                                // fields are not copied.
                                viewModel.ProfileName = _editingProfileEntry.EntryName;
                                viewModel.DeviceType = (DeviceType)_editingProfileEntry.DeviceType;
                                viewModel.Domain = _editingProfileEntry.Domain;
                                viewModel.ServerIP = _editingProfileEntry.PhoneNumber;
                                viewModel.Username = _editingProfileEntry.Username;
                                OnPropertyChanged("VpnProfileViewModel");
                            }
                            else
                            {
                                // If the entry cannot be read, no form is opened and only a trace
                                // is written.
                                SMTraceUtility.Trace(SMTrace.Category.Error, "MicrosoftVPNClientViewModel cannot edit==" + SR.GetString(SR.RasController_GetRasEntryInfoFailed));
                            }
                        },
                        param => this.CanEditVpnProfile);
                }
                return _editVpnProfileCommand;
            }
        }

        public override ICommand RemoveVpnProfileCommand
        {
            get
            {
                if (_removeVpnProfileCommand == null)
                {
                    _removeVpnProfileCommand = new RelayCommand(
                        param =>
                        {
                            OnRemoveVpnProfile();
                        },
                        param => this.CanRemoveVpnProfile);
                    OnPropertyChanged("VpnProfileViewModel");
                }
                return _removeVpnProfileCommand;
            }
        }

        /// <summary>
        /// Builds a profile from the add form with Flags fixed at 0 and saves it only if the RAS
        /// name check passes. A name the check accepts but AddProfile rejects still closes the form
        /// and leaves the cache unchanged.
        /// </summary>
        void OnAddVpnProfile()
        {
            VpnProfile profile = new VpnProfile(Interop.VpnWrapper.ClientType.Microsoft, viewModel.ProfileName)
            {
                DeviceType = (int)viewModel.DeviceType,
                Domain = viewModel.Domain,
                Flags = 0,
                GroupID = viewModel.GroupID,
                GroupPassword = viewModel.GroupIDPassword,
                Password = viewModel.Password,
                ProfileName = viewModel.ProfileName,
                ServerIP = viewModel.ServerIP,
                Username = viewModel.Username
            };

            if (ValidateProfileName(profile.ProfileName))
            {
                bool isSuccess = ApplicationManager.VpnController.AddProfile(profile);
                if (isSuccess)
                {
                    // update cache
                    lock (_vpnCacheLock)
                    {
                        // Adding here lists the new name without re-reading profiles. All cache
                        // changes in this class are made under _vpnCacheLock.
                        vpnProfileCache.Add(profile.ProfileName);
                    }
                }
                viewModel = null;
            }
        }

        /// <summary>
        /// Maps the RAS name-check code to a result, and needs viewModel to be set. A code of 0
        /// returns true. Codes 183, 123 and 87 put a matching message into the form's
        /// ErrorDescription and return false. Any other code returns false with no message. For
        /// example, entering the name of an existing entry yields 183 and the already-exists text.
        /// </summary>
        bool ValidateProfileName(string profileName)
        {
            const int ERROR_SUCCESS = 0;
            const int ERROR_INVALID_PARAMETER = 87;
            const int ERROR_INVALID_NAME = 123;
            const int ERROR_ALREADY_EXISTS = 183;           
            
            int retErr = RasController.CheckRasEntryName(profileName);
            switch(retErr)
            {
                case ERROR_ALREADY_EXISTS:
                    viewModel.ErrorDescription = SR.GetString(SR.RasController_ERROR_ALREADY_EXISTS);
                    break;
                case ERROR_INVALID_NAME:
                    viewModel.ErrorDescription = SR.GetString(SR.RasController_ERROR_INVALID_NAME);
                    break;
                case ERROR_SUCCESS:
                {
                    return true;
                }                    
                case ERROR_INVALID_PARAMETER:
                    viewModel.ErrorDescription = SR.GetString(SR.RasController_ERROR_INVALID_PARAMETER);
                    break;
            }
            return false;
        }

        #region Private Properties
        /// <summary>
        /// True only while no add or edit form is open.
        /// </summary>
        bool CanAddVpnProfile
        {
            get
            {
                if (viewModel != null)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Applies the edit form. A changed name is validated and renamed first, then the remaining
        /// settings are saved under the current name. The form closes only if every step succeeded.
        /// </summary>
        void OnEditVpnProfile()
        {
            bool isError = false;
            bool nameChanged = false;

            VpnProfileSettings profile = GetVPNProfileSettings();
            if (_editingProfileEntry.EntryName != profile.ProfileName) { 
                if (ValidateProfileName(profile.ProfileName))
                {
                    // A failed rename sets isError, which skips the save below and keeps the form
                    // open.
                    isError = !RasController.RenameRasEntry(_editingProfileEntry.EntryName, profile.ProfileName);
                    if (!isError)
                    {
                        nameChanged = true;
                        PelsaTor.Common.RasController.RasEntryInfo renamedEntry;
                        // Re-reading under the new name refreshes _editingProfileEntry. If the
                        // read fails, the old entry is kept.
                        if (RasController.GetRasEntryInfo(profile.ProfileName, out renamedEntry))
                            _editingProfileEntry = renamedEntry;
                    }
                }
                else
                    isError = true;
            }

            // The save passes the VPN type, flags 0 and an empty local phone number. Its last
            // argument is true when the form's Password differs from its RandomPassword. The cast
            // holds because this class calls the method only from the edit form's OK callback.
            if(!isError)
                isError = !RasController.SaveAfterEditRasEntry(
                        PelsaTor.Common.RasController.RasEntry.Vpn,
                        profile.ProfileName,
                        0,           // flags
                        "",          // localphonenumber,
                        profile.ServerIP,
                        profile.Domain,
                        profile.Username,
                        profile.Password,
                        profile.DeviceType,
                        ((EditVpnProfileViewModel)viewModel).RandomPassword != profile.Password);

            // A successful rename is published even if the save then failed. The backing field is
            // set directly, the ProfileName change is raised, and the profile list is rebuilt.
            if (nameChanged)
            {
                _profileName = profile.ProfileName;
                SMTraceUtility.Info(SMTrace.Category.UI, "Selected ProfileName=" + _profileName??"");
                OnPropertyChanged("ProfileName");
                UpdateProfileList();
            }

            if(!isError)
            {
                viewModel = null;
            }
        }

        void UpdateProfileList()
        {
            // The controller is refreshed before the Microsoft name list is read again.
            VpnController.Instance.UpdateController();
            GetProfileNameList(Interop.VpnWrapper.ClientType.Microsoft, true);
        }

        /// <summary>
        /// Enabled only when no form is open, a name is selected, and a RAS entry with that name
        /// still exists, shown by the name check returning 183.
        /// </summary>
        bool CanEditVpnProfile
        {
            get { return this.viewModel == null && !string.IsNullOrEmpty(ProfileName) && RasController.CheckRasEntryName(ProfileName) == ERROR_ALREADY_EXISTS; }
        }

        void OnRemoveVpnProfile()
        {
            // Asks for confirmation first; any answer other than Yes leaves everything unchanged.
            MessageBoxResult result = MessageBoxViewModel.Show(
                    MessageBoxTypeEnum.Warning,
                    SR_VM.GetString("VPN_Remove_Profile_Confirmation"),
                    MessageBoxButton.YesNo);

            if (result != MessageBoxResult.Yes)
                return;

            VpnProfile profile = new VpnProfile(Interop.VpnWrapper.ClientType.Microsoft, ProfileName);
            // On a failed delete, an error box is shown and the cache and form state are left as
            // they were.
            if (!ApplicationManager.VpnController.DeleteProfile(profile))
            {
                MessageBoxViewModel.Show(
                    MessageBoxTypeEnum.Error,
                    SR_VM.GetString("VPN_Error_Remove_Profile"),
                    MessageBoxButton.OK);
                return;
            }
            else
            {
                lock (_vpnCacheLock)
                {
                    // The name is removed only if it is cached, so a profile missing from the
                    // cache causes no error.
                    if (vpnProfileCache.Contains(profile.ProfileName))
                    {
                        vpnProfileCache.Remove(profile.ProfileName);
                    }
                }
            }

            viewModel = null;

            OnPropertyChanged("VpnProfileViewModel");
        }

        /// <summary>
        /// Uses the same enabling rule as CanEditVpnProfile.
        /// </summary>
        bool CanRemoveVpnProfile { get { return this.viewModel == null && !string.IsNullOrEmpty(ProfileName) && RasController.CheckRasEntryName(ProfileName) == ERROR_ALREADY_EXISTS; } }
        #endregion

        /// <summary>
        /// Reconciles the profile cache with a finished profile listing. Off the captured
        /// dispatcher thread, the method calls itself again there. On that thread, reported names
        /// missing from the cache are added, then any cached name whose RAS entry no longer exists
        /// is removed. Example: with cache {A, B}, reported names {B, C} and entry A deleted, C is
        /// added and A removed, giving {B, C}. If A still existed, it would stay even though it was
        /// not reported.
        /// </summary>
        protected override void OnOperationFinished(object sender, PelsaTor.Business.Controllers.GenericEventArgs<List<string>> e)
        {
            if (_dispatcher.CheckAccess())
            {
                lock (_vpnCacheLock)
                {
                    foreach (string strName in e.Message.ToArray())
                    {
                        SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished trieng to Add=" + strName);
                        // Names are added only when absent, so this step adds no duplicates.
                        if (!vpnProfileCache.Contains(strName))
                        {
                            SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished Added=" + strName);
                            vpnProfileCache.Add(strName);
                        }
                    }

                    List<string> toRemove = new List<string>();
                    foreach (string strName in vpnProfileCache)
                    {
                        SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished trieng to Remove=" + strName);
                        // Absence from the reported list only writes a trace; removal depends on
                        // the RAS check below.
                        if (!e.Message.Contains(strName))
                        {
                            SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished last version before fix tried to remove=" + strName);
                        }

                        // Any code other than 183 means no entry with this name exists, so the
                        // name is queued for removal.
                        if (RasController.CheckRasEntryName(strName) != ERROR_ALREADY_EXISTS)
                        {
                            SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished Removed=" + strName);
                            toRemove.Add(strName);
                        }
                    }
                    // Removals are applied after the loop so the cache is not changed while it is
                    // being enumerated.
                    foreach (string removeName in toRemove)
                    {
                        vpnProfileCache.Remove(removeName);
                    }
                }

                // Makes WPF re-query CanExecute, so the command states reflect the updated cache
                // and entries.
                CommandManager.InvalidateRequerySuggested();
                // Auto-connect is enabled only while a profile name is selected.
                AutoConnectVPNEnabled = !string.IsNullOrEmpty(ProfileName);

            }
            else
            {
                SMTraceUtility.Info(SMTrace.Category.UI, "MicrosoftVPNClientViewModel;OnOperationFinished; Application.Current.Dispatcher.Invoke;VpnController.Instance.GetVpnProfiles");
                // Dispatcher.Invoke blocks the calling thread until the repeated call finishes on
                // the dispatcher thread.
                _dispatcher.Invoke(new Action(() => OnOperationFinished(sender, e)));
            }
        }
    }
}
