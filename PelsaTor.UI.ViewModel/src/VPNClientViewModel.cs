/*
 * Keeps a bindable list of VPN profile names for a third-party client in step with VpnController
 * and offers add, edit and remove commands over it. Profile lists are requested with
 * OnOperationFinished as the callback, which moves itself onto the UI thread and merges the result
 * into the cached collection, keeping existing entries and their order. A VpnProfilesChanged event
 * triggers a new request only when its client type matches this instance's ClientType.
 * GetAddVPNProfileWindow stores the dialog's view model in a shared field that
 * GetVPNProfileSettings reads. The dialog must therefore be built and confirmed before the
 * settings are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using static PelsaTor.Interop.VpnWrapper;
using PelsaTor.Presentation;
using PelsaTor.Common;
using hp.BRANEREX.UI.Controls;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    public abstract class ThirdPartVpnClientViewModel : VPNClientViewModelBase
    {
        /// <summary>
        /// Set by GetAddVPNProfileWindow and read by GetVPNProfileSettings; it is null until the
        /// first dialog is built.
        /// </summary>
        protected VpnProfileViewModelBase viewModel;
        protected String _profileName;
        public ObservableCollection<string> ProfileNameList
        {
            get
            {
                // The lock covers only fetching the reference. Callers then use the collection
                // outside it, and the collection is changed only on the UI thread.
                lock (_vpnCacheLock)
                {
                    return vpnProfileCache;

                }
            }
        }
        protected ObservableCollection<string> vpnProfileCache = new ObservableCollection<string>();

        public string ProfileName
        {
            get { return _profileName; }
            set
            {
                _profileName = value;
                SMTraceUtility.Info(TraceLevel.COARSE, "Selected ProfileName=" + (_profileName ?? ""));
                // Any non-empty name turns AutoConnectVPN on; null or empty turns it off.
                AutoConnectVPN = !String.IsNullOrEmpty(value);
                OnPropertyChanged("ProfileName");
            }
        }
        private bool _canSelectProfile = true;
        public bool CanSelectProfile
        {
            get
            {
                return _canSelectProfile;
            }
            protected set
            {
                // Notifies only when the value really changes.
                if (_canSelectProfile != value)
                {
                    _canSelectProfile = value;
                    OnPropertyChanged("CanSelectProfile");
                }
            }
        }
        protected object _vpnCacheLock = new object();
        #region Commands
        public abstract ICommand AddVpnProfileCommand { get; }
        public abstract ICommand EditVpnProfileCommand { get; }
        public abstract ICommand RemoveVpnProfileCommand { get; }
        #endregion

        public ThirdPartVpnClientViewModel()
            : base()
        {
            // Both constructors subscribe, and OnDispose removes the handler before the base
            // cleanup runs.
            ApplicationManager.VpnController.VpnProfilesChanged += VpnController_VpnProfilesChanged;
        }
        public ThirdPartVpnClientViewModel(Window window)
            : base(window)
        {
            ApplicationManager.VpnController.VpnProfilesChanged += VpnController_VpnProfilesChanged;
        }

        protected override void OnDispose()
        {
            ApplicationManager.VpnController.VpnProfilesChanged -= VpnController_VpnProfilesChanged;
            base.OnDispose();
        }

        void VpnController_VpnProfilesChanged(object sender, GenericEventArgs<ClientType> e)
        {
            // Events for other client types are ignored, so this filter depends on ClientType
            // having been set.
            if (e.Message != ClientType)
            {
                return;
            }
            
            GetProfileNameList(e.Message);
        }
        protected Window GetAddVPNProfileWindow(ClientType clientType)
        {

            #region Create Add VPN Profile Dialog

            // Each call builds a new window and a new view model and overwrites viewModel, so
            // settings read later belong to the most recent dialog.
            StyleWindow sw = new StyleWindow();
            sw.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            sw.Owner = _window;
            viewModel = new AddVpnProfileViewModel(clientType, sw);
            sw.Title = SR_VM.GetString("AddVpnProfileWindow_Title");
            sw.AboutButtonVisibility = Visibility.Collapsed;
            sw.WindowHeaderHeight = double.NaN;
            sw.TittleTextMargin = new Thickness(10, 5, 0, 0);
            sw.ResizeMode = System.Windows.ResizeMode.NoResize;
            sw.WindowStyle = System.Windows.WindowStyle.None;
            sw.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            sw.Content = viewModel;
            sw.DataContext = viewModel;
            #endregion
            return sw;
        }
        protected VpnProfileSettings GetVPNProfileSettings()
        {
            // Flags is always 0, and the device type enum is stored as its int value.
            VpnProfileSettings result = new VpnProfileSettings()
            {
                DeviceType = (int)viewModel.DeviceType,
                Domain = viewModel.Domain,
                Flags = 0,
                GroupID = viewModel.GroupID,
                GroupPassword = viewModel.GroupIDPassword,
                Password = viewModel.Password,
                ProfileName = viewModel.ProfileName,
                ServerIP = viewModel.ServerIP,
                Username = viewModel.Username,
            };
            return result;
        }
        protected void GetProfileNameList(ClientType clientType)
        {
            GetProfileNameList(clientType, false);
        }
        protected void GetProfileNameList(ClientType clientType, bool isUpdate)
        {
            SMTraceUtility.Info(TraceLevel.COARSE, "ThirdPartVpnClientViewModel;GetProfileNameList;VpnController.Instance.GetVpnProfiles");
            // isUpdate is inverted into the controller's flag: a plain refresh passes true and an
            // update passes false.
            VpnController.Instance.GetVpnProfiles(clientType, OnOperationFinished, !isUpdate);
            // Evaluated from the current ProfileName right after the request, and again in
            // OnOperationFinished.
            AutoConnectVPNEnabled = !String.IsNullOrEmpty(ProfileName);
        }


        protected virtual void OnOperationFinished(object sender, GenericEventArgs<List<string>> e)
        {
            // Off the UI thread the method calls itself again through Dispatcher.Invoke. That call
            // blocks until the UI thread has merged, so the bound collection changes only there.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                lock (_vpnCacheLock)
                {
                    // Adds only names not yet cached, so a name repeated in the result appears
                    // once. The array copy means the loop walks a snapshot of the result.
                    foreach (String item in e.Message.ToArray())
                    {
                        SMTraceUtility.Info(TraceLevel.COARSE, "OnOperationFinished trying to Add=" + (item ?? ""));
                        if (!vpnProfileCache.Contains(item))
                        {
                            SMTraceUtility.Info(TraceLevel.COARSE, "!!!!!!OnOperationFinished Added=" + (item ?? ""));
                            vpnProfileCache.Add(item);
                        }
                    }
                    // Removals are collected first because removing from a collection while
                    // enumerating it throws. Example: a cache of A, B and a result of B, C give A,
                    // B, C after adding, then B, C.
                    List<string> removeList = new List<string>();
                    foreach (String item in vpnProfileCache)
                    {
                        SMTraceUtility.Info(TraceLevel.COARSE, "!!!!!!!!!!OnOperationFinished trieng to Remove=" + (item ?? ""));
                        if (!e.Message.Contains(item))
                        {
                            SMTraceUtility.Info(TraceLevel.COARSE, "!!!!!!!!OnOperationFinished Removed=" + (item ?? ""));
                            removeList.Add(item);
                        }
                    }
                    foreach (String item in removeList)
                    {
                        vpnProfileCache.Remove(item);
                    }

                }
                // Asks WPF to re-evaluate CanExecute of the commands now that the list has
                // changed.
                CommandManager.InvalidateRequerySuggested();
                AutoConnectVPNEnabled = !String.IsNullOrEmpty(ProfileName);
            }

            else
            {
                SMTraceUtility.Info(TraceLevel.COARSE, "!!!!!!!!OnOperationFinished; Application.Current.Dispatcher.Invoke;VpnController.Instance.GetVpnProfiles");
                
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    OnOperationFinished(sender, new GenericEventArgs<List<string>>(e.Message));
                }));
                    

            }
        }
    }

    /// <summary>
    /// Cisco variant whose commands are created on first read. AddVpnProfile shows the add dialog,
    /// submits an add message and reloads the profile list.
    /// </summary>
    public class CiscoVPNClientViewModel : ThirdPartVpnClientViewModel
    {
        #region Commands
        RelayCommand _addVpnProfileCommand;
        public override ICommand AddVpnProfileCommand
        {
            get
            {
                return _addVpnProfileCommand ??
                    (
                    _addVpnProfileCommand = new RelayCommand(param => this.AddVpnProfile(),
                        param => this.CanAddVpnProfile)
                    );
            }
        }
        RelayCommand _editVpnProfileCommand;
        public override ICommand EditVpnProfileCommand
        {
            get
            {
                return _editVpnProfileCommand ??
                    (
                    _editVpnProfileCommand = new RelayCommand(param => this.EditVpnProfile(),
                        param => this.CanEditVpnProfile)
                    );
            }
        }
        RelayCommand _removeVpnProfileCommand;
        public override ICommand RemoveVpnProfileCommand
        {
            get
            {
                return _removeVpnProfileCommand ??
                    (
                    _removeVpnProfileCommand = new RelayCommand(param => this.RemoveVpnProfile(),
                        param => this.CanRemoveVpnProfile)
                    );
            }
        }
        #region Add VPN Profile Command
        private void AddVpnProfile()
        {

            Window addVPNProfileWindow = GetAddVPNProfileWindow(ClientType.CISCO);
            // Only an explicit OK result continues; a cancelled or closed dialog does nothing.
            if (addVPNProfileWindow.ShowDialog() == true)
            {
                VpnProfileSettings profileSettings = GetVPNProfileSettings();
                SMApplicationMessage message = new SMApplicationMessage();

                // The action travels as the enum member's name string, with the settings as its
                // parameter.
                message.TypeId = ProfileAction.AddVPNProfile.ToString();
                message.Param = profileSettings;

                VpnController.Instance.SubmitCommand(ref message);
                // Reloads the Cisco list so that the callback merges the new profile into the
                // cache.
                VpnController.Instance.GetVpnProfiles(ClientType.CISCO, OnOperationFinished, true);
            }
            return;
        }
        private Boolean CanAddVpnProfile
        {
            // Returning false makes the add command report that it cannot execute, so a button
            // bound to the command stays disabled.
            get { return false; }
        }
        #endregion
        private void EditVpnProfile()
        {
        }
        private Boolean CanEditVpnProfile
        {
            get { return false; }
        }
        private void RemoveVpnProfile()
        {
        }
        private Boolean CanRemoveVpnProfile
        {
            get { return false; }
        }
        #endregion


        #region constructors


        /// <summary>
        /// Sets no ClientType and loads no list, unlike the window constructor.
        /// </summary>
        public CiscoVPNClientViewModel()
            : base()
        { }
        public CiscoVPNClientViewModel(Window window)
            : base(window)
        {
            // Set before loading so the VpnProfilesChanged filter accepts Cisco events for this
            // instance.
            ClientType = ClientType.CISCO;
            GetProfileNameList(ClientType.CISCO);
        }
        #endregion
    }
}
