/*
 * Keeps the UI's list of WWAN profile IDs and the active ID in step with the profile manager, the
 * WWAN device controller and the saved broadband settings. Reconnection, invalidation and carrier
 * image changes rebuild the whole list, while single add and remove events patch it. Every change
 * happens under the lock on the list's SyncRoot and ends with the active ID being picked again and
 * change notifications raised. Choosing an ID from the UI saves it to the broadband settings and,
 * when it differs from the last one sent, switches the profile on a thread-pool thread. One shared
 * instance exists, built on the thread that first touches Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PelsaTor.Presentation;
using PelsaTor.Business;
using PelsaTor.Common;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using PelsaTor.Business.Controllers;
using System.Collections;

namespace PelsaTor.UI.ViewModel
{
    public class ProfileManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Single shared instance; the constructor is private.
        /// </summary>
        public static readonly ProfileManagerViewModel Instance = new ProfileManagerViewModel();
         /// <summary>
         /// Dispatcher of the thread that ran the constructor.
         /// </summary>
         Dispatcher _dispatcher = null;
        /// <summary>
        /// Current WWAN device controller, possibly null; replaced on each InitDeviceController
        /// call.
        /// </summary>
        WwanDeviceController _wwanDevice = null;
        /// <summary>
        /// Cached broadband settings; replaced by BroadbandSettingsChanged and written back by
        /// SaveSelectedWWanProfileID.
        /// </summary>
        BroadbandSettings _broadbandSettings = null;

        #region ctor
      

        /// <summary>
        /// Order matters: the list and icWWanProfileIDs must exist before InitDeviceController,
        /// because it rebuilds the list under a lock on icWWanProfileIDs.SyncRoot. The settings are
        /// loaded first so that the first active-ID choice can use the saved selection.
        /// </summary>
        ProfileManagerViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            WWanProfileIDs = new List<string>(2);
            // The same list object seen as an ICollection. Its SyncRoot is the lock taken by every
            // method that changes the profile lists.
            icWWanProfileIDs = WWanProfileIDs;

            _broadbandSettings =  ApplicationManager.SettingsController.GetBroadbandSettings();
            
            InitDeviceController();

            ApplicationManager.ProfileManager.ProfileAdded += ProfileManager_ProfileAdded;
            ApplicationManager.ProfileManager.ProfileRemoved += ProfileManager_ProfileRemoved;
            ApplicationManager.ProfileManager.ProfilesInvalidated += new EventHandler(ProfileManager_ProfilesInvalidated);
            ApplicationManager.SettingsController.BroadbandSettingsChanged += SettingsController_BroadbandSettingsChanged;
            ApplicationManager.ReconnectionComplete += ApplicationManager_ReconnectionComplete;
        }

        void ProfileManager_ProfilesInvalidated(object sender, EventArgs e)
        {
            //Extra safety to make sure WWanProfileIDs are populated
             
            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: ProfileManager_ProfilesInvalidated. CALLING UpdateWwanProfileIDs()"));
            // Rebuilds with the device controller already held; the controller is not fetched
            // again here.
            UpdateWwanProfileIDs();
        }

        void SettingsController_BroadbandSettingsChanged(object sender, EntityChangedEventArgs<BroadbandSettings> e)
        {
            // Only the cache is replaced. The active ID is not recomputed; the notification just
            // makes bindings read it again.
            _broadbandSettings = e.NewEntity;
            OnPropertyChanged("WWanActiveProfileID");
        }

        /// <summary>
        /// Moves the carrier image subscription from the old controller to the current one, then
        /// rebuilds the list because the package code filter may have changed.
        /// </summary>
        void InitDeviceController()
        {
            //Unsubscribe from previous device controller
            if (_wwanDevice != null)
            {
                _wwanDevice.CurrentCarrierImageChanged -= _wwanDevice_CurrentCarrierImageChanged;
            }

            // A null result means no WWAN controller, and the rebuild then shows every WWAN
            // profile without filtering.
            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            //Subscribe on new device controller changes
            if (_wwanDevice != null)
            {
                _wwanDevice.CurrentCarrierImageChanged += _wwanDevice_CurrentCarrierImageChanged;
            }
           
            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: InitDeviceController:- CALLING UpdateWwanProfileIDs()"));

            UpdateWwanProfileIDs();
           

        }

        void ApplicationManager_ReconnectionComplete(object sender, EventArgs e)
        {
            // Preconfigured WWAN profiles are removed before the controller is fetched again and
            // the list rebuilt.
            CleanPreconfiguredProfiles();

            InitDeviceController();
        }

        void CleanPreconfiguredProfiles()
        {
            foreach (ProfileItem pi in ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false))
            {
                // Only profiles flagged PreConfigured are removed; the others stay.
                if (pi.Profile.PreConfigured)
                {
                    ApplicationManager.ProfileManager.RemoveProfile(pi);
                }
            }
        }

        protected override void OnDispose()
        {
            if (_wwanDevice != null)
            {
                _wwanDevice.CurrentCarrierImageChanged -= _wwanDevice_CurrentCarrierImageChanged;
            }
            ApplicationManager.ProfileManager.ProfileAdded -= ProfileManager_ProfileAdded;
            ApplicationManager.ProfileManager.ProfileRemoved -= ProfileManager_ProfileRemoved;
            ApplicationManager.ReconnectionComplete -= ApplicationManager_ReconnectionComplete;

            base.OnDispose();
        }

        #endregion

        #region Events
        /// <summary>
        /// The accessors forward to the private delegate field _WWanActiveProfileChanged.
        /// </summary>
        public event System.Action WWanActiveProfileChanged
        {
            add { _WWanActiveProfileChanged += value; }
            remove { _WWanActiveProfileChanged -= value; }
        }
        public void OnWWanActiveProfileChanged()
        {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave it null.
            System.Action handler = _WWanActiveProfileChanged;
            if (handler != null)
            {
                handler();
            }
        }

        public event System.Action WWanProfileIDsCollectionChanged
        {
            add { _WWanProfileIDsCollectionChanged += value; }
            remove { _WWanProfileIDsCollectionChanged -= value; }
        }

        void OnWWanProfileIDsCollectionChanged()
        {
            // Bindings get a copied array, which later edits of WWanProfileIDs do not touch.
            WWanProfileIDList = WWanProfileIDs.ToArray();
            OnPropertyChanged("WWanProfileIDList");
            // The active ID was picked again from the new list; the selector reads it after the list.
            OnPropertyChanged("WWanActiveProfileID");
            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: ENTER:- OnWWanProfileIDsCollectionChanged() Count {0}", WWanProfileIDList.Length));

            System.Action handler = _WWanProfileIDsCollectionChanged;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion

        #region Private and protected members

        void _wwanDevice_CurrentCarrierImageChanged(object sender, EventArgs e)
        {
            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: _wwanDevice_CurrentCarrierImageChanged:- CALLING UpdateWwanProfileIDs()"));

            // A new carrier image can change the package code filter, so the list is rebuilt.
            UpdateWwanProfileIDs();
        }

        System.Action _WWanActiveProfileChanged;
        System.Action _WWanProfileIDsCollectionChanged;
        /// <summary>
        /// Last ID handed to ChangeProfile; it stops the same ID from being queued twice in a row.
        /// </summary>
        string _prevUpdateQuickwebProfile = null;
        /// <summary>
        /// Null means no active profile; SetWWanActiveProfileID stores an empty string as null.
        /// </summary>
        string _wwanActiveProfileID = null;

        public List<string> WWanProfileIDs { get; private set; }
        /// <summary>
        /// Items currently shown after the carrier filter; WWanProfileIDs holds their IDs ordered
        /// by OrderNo.
        /// </summary>
        List<ProfileItem> _currentWWanProfileItems = new List<ProfileItem>(2);
        private ICollection icWWanProfileIDs;
        /// <summary>
        /// Replaced on each collection change and first set by the rebuild during construction.
        /// </summary>
        public string[] WWanProfileIDList { get; private set; }

        #endregion

        #region Public methods
        public string WWanActiveProfileID
        {
            get { return _wwanActiveProfileID; }
            // A binding write goes through SaveSelectedWWanProfileID, so it also saves settings
            // and may switch the profile.
            set { SaveSelectedWWanProfileID(value); }
        }

        public void SaveSelectedWWanProfileID(string profileID)
        {
            // An unchanged ID returns here without saving or notifying. Example: setting "" while
            // no profile is active does nothing, because "" becomes null.
            if (!SetWWanActiveProfileID(profileID))
                return;

            if (_broadbandSettings != null)
            {
                // Settings are written only when the stored selection differs, which avoids a
                // needless save.
                if (_broadbandSettings.SelectedProfileID != profileID)
                {
                    _broadbandSettings.SelectedProfileID = profileID;
                    ApplicationManager.SettingsController.SetBroadbandSettings(_broadbandSettings);
                }
            }

            // Clearing the selection saves but queues no switch. Example: A then B queues two
            // switches; B, then null, then B queues nothing more, since _prevUpdateQuickwebProfile
            // is still B.
            if (!string.IsNullOrEmpty(_wwanActiveProfileID) && _prevUpdateQuickwebProfile != _wwanActiveProfileID)
            {
                _prevUpdateQuickwebProfile = _wwanActiveProfileID;
                // Updating from a different thread. This can be dangerous as new
                // profiles can be selected until this call has returned.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ChangeProfile));
                
            }
            // Raised whenever the ID changed, whether or not a switch was queued.
            OnWWanActiveProfileChanged();
        }

        /// <summary>
        /// Returns true only when the stored ID changed; "" and null count as the same value.
        /// </summary>
        bool SetWWanActiveProfileID(string profileID)
        {
            if (profileID == String.Empty)
                profileID = null;

            if (_wwanActiveProfileID == profileID)
                return false;

            _wwanActiveProfileID = profileID;

            return true;
        }

        /// <summary>
        /// Runs on a pool thread and reads _wwanActiveProfileID when it runs, not when it was
        /// queued, so a later selection may be the one applied. Exceptions are traced here instead
        /// of escaping the pool thread.
        /// </summary>
        void ChangeProfile(object state)
        {
            try
            {
                if (string.IsNullOrEmpty(_wwanActiveProfileID))
                {
                    SMTraceUtility.Trace(SMTraceLevel.Warning, "Cannot change profile for empty profile ID");
                    return;
                }

                // A false result is only logged; the chosen ID stays active in the view model.
                if (!ApplicationManager.ProfileManager.ChangeProfile(ApplicationManager.ProfileManager.GetTechnologyProfile(_wwanActiveProfileID)))
                {
                    SMTraceUtility.Info(SMTraceLevel.Normal, "[ProfileManagerVM]: ApplicationManager.ProfileManager.ChangeProfile FAILED.");
                }
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(SMTraceLevel.Error, String.Format("[ProfileManagerVM]: Exception occurred while executing ApplicationManager.ProfileManager.ChangeProfile(). " +
                                                                                                              "Exception info: {0}", SMTraceUtility.FormatException(e)));
            }
        }

        /// <summary>
        /// This method fullfills the WWanProfileIDs array based on the carrier image info and 
        /// makes sure the active profile still exists or sets the active profile to the first
        /// one available if not. The function needs to run in the UI thread.
        /// </summary>
        void UpdateWwanProfileIDs()
        {

            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: ENTER:- UpdateWwanProfileIDs()"));

            List<ProfileItem> profileItems = ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false);

            // Diagnostic dump of every WWAN profile and of the filter package code, only when
            // tracing is at Normal or above.
            if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceLevel.Normal)
            {
                if (profileItems != null)
                {
                    foreach (ProfileItem item in profileItems)
                    {
                        WwanTechnologyProfile profile = item.Profile as WwanTechnologyProfile;
                        if (profile != null)
                            SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("Available ProfileName:{0} PackageCode:{1} OrderNo:{2}\n", profile.ID, profile.PackageCode, profile.OrderNo));
                    }
                }

                if (_wwanDevice != null && _wwanDevice.CurrentCarrierImageInfo != null)
                    SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("Profile filter PackageCode: {0} \n", _wwanDevice.CurrentCarrierImageInfo.PackageCode));

               
            }
            
            
            
            // The add and remove handlers take this same lock, so they cannot interleave with a
            // rebuild.
            lock (icWWanProfileIDs.SyncRoot)
            {
                _currentWWanProfileItems.Clear();

                // Add only those profiles that matches the current carrier image info
                // if available or all the profiles if not. 
                if (_wwanDevice != null && _wwanDevice.IsGOBI && _wwanDevice.CurrentCarrierImageInfo != null)
                {
                    // The filter casts each Profile to WwanTechnologyProfile. A profile of another
                    // type throws, and the exception is logged, leaving the shown list empty for
                    // this rebuild.
                    try
                    {
                        _currentWWanProfileItems.AddRange(profileItems.FindAll(
                            delegate(ProfileItem profileItem)
                            {
                                return ((profileItem.Profile as WwanTechnologyProfile).PackageCode == _wwanDevice.CurrentCarrierImageInfo.PackageCode);
                            }));
                        SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;Profiles after filtering; items.count=" + _currentWWanProfileItems.Count());
                    }
                    catch (Exception ex)
                    {
                        SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;Profiles iteration throws exception ; ex.Message=" + ex.Message);
                    }
                    
                }
                else
                {
                    _currentWWanProfileItems.AddRange(profileItems);
                    SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;All Profiles; profileItems.count=" + profileItems.Count);

                }
                // The ID list and the active ID are settled first and published afterwards, so
                // listeners see the final state.
                UpdateWwanProfileIDsExecute();
                OnWWanProfileIDsCollectionChanged();
            }
        }

        /// <summary>
        /// The old active ID is kept only in a local, and the stored one is cleared before the list
        /// is emptied. With no items, the active ID stays null. Changes made here go through
        /// SetWWanActiveProfileID, so they are neither saved to settings nor sent to ChangeProfile.
        /// </summary>
        void UpdateWwanProfileIDsExecute()
        {
            string prevWWanActiveProfileID = WWanActiveProfileID;
            SetWWanActiveProfileID(null);
            WWanProfileIDs.Clear();

            if (_currentWWanProfileItems != null && _currentWWanProfileItems.Count > 0)
            {

                if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceLevel.Normal)
                {
                    SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;UpdateWwanProfileIDsThreadSafe; items.count=" + _currentWWanProfileItems.Count());

                }
                foreach (ProfileItem profileItem in _currentWWanProfileItems)
                {

                    // AddProfile sorts as it inserts. Example: items with OrderNo 3, 1, 2 end up
                    // in the order 1, 2, 3.
                    AddProfile(profileItem);
                    if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceLevel.Normal)
                    {
                        SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;UpdateWwanProfileIDsThreadSafe;ProfileID=" + profileItem.Profile.ID);
                    }
                }
                UpdateWWanActiveProfileID(prevWWanActiveProfileID);
            }
            if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceLevel.Normal)
            {
                SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;End;UpdateWwanProfileIDsThreadSafe; WWanProfileIDs.count=" + WWanProfileIDs.Count() + ";WWanActiveProfileID=" + WWanActiveProfileID);

            }
        }

        /// <summary>
        /// The previous and saved IDs are checked against _currentWWanProfileItems, and the default
        /// and first-entry fallbacks against WWanProfileIDs. Example: previous B is gone and saved
        /// C is present, so C is chosen. The result is not saved and no switch is queued.
        /// </summary>
        void UpdateWWanActiveProfileID(string previousActiveProfile)
        {
            string selectedProfileID = null;
            if (_broadbandSettings != null)
            {
                selectedProfileID = _broadbandSettings.SelectedProfileID;
            }
            else
            {
                SMTraceUtility.Trace(SMTraceLevel.Warning, "Uninitialized BroadbandSettings");
            }

            
            // If there was an active profile before and the profile still exists, just keep it selected.
            // This could be the case if the application was updated and new profiles loaded on top of a pre-existing application.
            if (!string.IsNullOrEmpty(previousActiveProfile) && ProfileManager.IsWwanProfileIdValid(previousActiveProfile, _currentWWanProfileItems))
            {
                SetWWanActiveProfileID(previousActiveProfile);
            }
            // If the selected profile exists, select it
            else if (!string.IsNullOrEmpty(selectedProfileID) && ProfileManager.IsWwanProfileIdValid(selectedProfileID, _currentWWanProfileItems))
            {
                SetWWanActiveProfileID(selectedProfileID);
            }
            // If there is a default profile and it exists, select it.
            else if (_wwanDevice != null && _wwanDevice.DefaultProfile != null && WWanProfileIDs.Contains(_wwanDevice.DefaultProfile.ID))
            {
                SetWWanActiveProfileID(_wwanDevice.DefaultProfile.ID);
            }
            // Otherwise, select the first available profile.
            else if (WWanProfileIDs.Count > 0)
            {
                SetWWanActiveProfileID(WWanProfileIDs[0]);
            }
            else
            {
                SetWWanActiveProfileID(null);
            }
        }

        void ProfileManager_ProfileAdded(ProfileItem profileItem)
        {


            // Profiles that are not WWAN are ignored. A WWAN profile is added without the package
            // code filter that rebuilds apply.
            WwanTechnologyProfile profile = profileItem.Profile as WwanTechnologyProfile;

            SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;ProfileManager_ProfileAdded;profile=" + profileItem.ID);
            if (profile != null)
            {
                SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;ProfileManager_ProfileAdded;WwanTechnologyProfileID=" + profile.ID);
                lock (icWWanProfileIDs.SyncRoot)
                {
                    // check if the profile already exists in the currentWwanProfileItems list
                    // this is to prevent UMDC port going ABSENT, when Gobi is not connected and there are no Profiles available.
                    if (_currentWWanProfileItems.FindIndex(delegate(ProfileItem profileitem) { return (profileitem.ID == profile.ID); }) < 0)
                    {
                        SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Adding  {0} again", profile.ID));

                        _currentWWanProfileItems.Add(profileItem);

                        SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Current count   {0} ", _currentWWanProfileItems.Count));

                    }

                    // AddProfile skips an ID already listed, so a repeated event leaves the list
                    // as it is but still notifies. The active ID is not picked again, so if it was
                    // null it stays null.
                    AddProfile(profileItem);
                    OnWWanProfileIDsCollectionChanged();
                }

            }
        }

        /// <summary>
        /// Any profile type is handled. Passing the current active ID as the previous one keeps it
        /// if it is still listed; otherwise the choice falls to the saved, default, first or null
        /// ID.
        /// </summary>
        void ProfileManager_ProfileRemoved(ProfileItem profileItem)
        {
            SMTraceUtility.Info(SMTraceLevel.Normal, "ProfileManagerViewModel;ProfileManager_ProfileRemoved;profile=" + profileItem.ID);
            lock (icWWanProfileIDs.SyncRoot)
            {
                RemoveProfile(profileItem);
                UpdateWWanActiveProfileID(WWanActiveProfileID);
                OnWWanProfileIDsCollectionChanged();
            }
        }

        /// <summary>
        /// Keeps WWanProfileIDs ordered by OrderNo: the ID goes in before the first listed profile
        /// with a larger OrderNo, or at the end. Equal OrderNo values therefore keep their arrival
        /// order.
        /// </summary>
        void AddProfile(ProfileItem profileItemToAdd)
        {
            if (profileItemToAdd != null)
            {
                SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: ENTER AddProfile "));
                string profileID = profileItemToAdd.ID;
                WwanTechnologyProfile profileToAdd = profileItemToAdd.Profile as WwanTechnologyProfile;

                if (!WWanProfileIDs.Contains(profileID))
                {

                    bool profileInserted = false;
                    for (int index = 0; index < WWanProfileIDs.Count; index++)
                    {
                        // Listed entries are looked up in the profile manager by ID to read their
                        // OrderNo; an ID it does not resolve is stepped over and cannot cause an
                        // insert.
                        ProfileItem pi = ApplicationManager.ProfileManager[WWanProfileIDs[index]];
                        if (pi != null)
                        {
                            TechnologyProfile technologyProfile = pi.Profile as TechnologyProfile;
                            if (technologyProfile != null && technologyProfile.OrderNo > profileToAdd.OrderNo)
                            {
                                SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Current count Before Insert for WWanProfileIDs List is {0}", WWanProfileIDs.Count));
                                SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Insert '{0}' at position {1}", pi.ID, index));

                                WWanProfileIDs.Insert(index, profileID);

                                SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Current count After Insert for WWanProfileIDs List is {0}", WWanProfileIDs.Count));
                                profileInserted = true;
                                break;
                            }
                        }
                    }

                    if (!profileInserted)
                    {
                        WWanProfileIDs.Add(profileID);
                        SMTraceUtility.Info(SMTraceLevel.Normal, String.Format("[ProfileManagerViewModel]: Added  {0} Profile to WWanProfileIDs List", profileID));
                    }
                }
            }
        }

        /// <summary>
        /// Matches by ID rather than by reference. An ID missing from either list is simply
        /// ignored, and only the first matching item is removed from _currentWWanProfileItems.
        /// </summary>
        void RemoveProfile(ProfileItem profileItemToRemove)
        {
            string profileID = profileItemToRemove.ID;

            int itemIndex = _currentWWanProfileItems.FindIndex(delegate(ProfileItem profileItem) { return (profileItem.ID == profileID); });
            if (itemIndex >= 0)
            {
                _currentWWanProfileItems.RemoveAt(itemIndex);
            }

            if (WWanProfileIDs.Contains(profileID))
            {
                WWanProfileIDs.Remove(profileID);
            }


        }
        #endregion

    }
}
