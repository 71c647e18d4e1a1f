/*
 * Keeps one shared cache of technology profiles and turns service notifications and device events
 * into profile-level events. A firmware change start on the WWAN controller, and a ProfileCreated
 * notification on non-GOBI devices, both remove the cached preconfigured WWAN profiles. When the
 * cache changes, the controller lowers or raises DefaultProfilesCount under a shared lock.
 * Connection changes from every network device, and enable or disable changes from a present GPS
 * device, are mapped to the TechnologyConnected and TechnologyDisconnected events. Profile lists
 * sent for ordering are stripped of WWAN profiles when WWAN profiles may not be shown, and are
 * then numbered in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    internal class TechnologyProfileController : ProfileController<TechnologyProfile>
    {
        #region Singleton

        /// <summary>
        /// Guards DefaultProfilesCount changes made in the delete and create paths.
        /// </summary>
        private static readonly object _locker = new object();
        private static TechnologyProfileController _instance;

        /// <summary>
        /// Gets an instance of this singleton
        /// </summary>
        internal static TechnologyProfileController Instance
        {
            get
            {
                // Profile controller does not have handling of events 
                // in situation when the instance must be destroyed.
                if (_instance == null)
                {
                    // Created on first access; the constructor looks up the WWAN device
                    // controller, which stays null if none is found.
                    _instance = new TechnologyProfileController();
                }
                return _instance;
            }
        }

        private int _defaultProfilesCount;
        /// <summary>
        /// Counts the preconfigured profiles added by ProfileCreated notifications, minus those
        /// removed by DeletePreconfiguredWwanProfiles; every change is written to the trace.
        /// </summary>
        public int DefaultProfilesCount
        {
            get { return _defaultProfilesCount; }
            set
            {
                _defaultProfilesCount = value;
                SMTraceUtility.Info(3,
                                    string.Format(
                                        "[TechnologyProfileController]:DefaultProfilesCount new value ='{0}'.",
                                        _defaultProfilesCount));
            }
        }
        
        /// <summary>
        /// Private Ctor.
        /// </summary>
        private TechnologyProfileController()
        {
            _wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
        }

        void _wwanDeviceController_FirmwareAutoChangeStarted(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            // Both kinds of firmware change remove the preconfigured WWAN profiles, because new
            // ones are expected to arrive by notification for the new firmware.
            DeletePreconfiguredWwanProfiles();
        }

        void _wwanDeviceController_FirmwareChangeStarted(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            DeletePreconfiguredWwanProfiles();
        }

        #endregion

        #region Events

        /// <summary>
        /// The event accessors below only add to and remove from their private backing fields.
        /// </summary>
        event EventHandler<GenericEventArgs<WANConnectPrompt>> _wanConnectPromptEvent; 
        internal event EventHandler<GenericEventArgs<WANConnectPrompt>> WANConnectPromptEvent 
        {
            add { _wanConnectPromptEvent += value; }
            remove { _wanConnectPromptEvent -= value; }
        }

        event EventHandler<GenericEventArgs<WwanTechnologyProfile[]>> _wwanProfileCreatedBySMManager;

        internal event EventHandler<GenericEventArgs<WwanTechnologyProfile[]>> WwanProfileCreatedBySMManager
        {
            add
            {
                _wwanProfileCreatedBySMManager += value;
            }
            remove
            {
                _wwanProfileCreatedBySMManager -=value;
            }
        }
       
        
        ProfileStateCommandEventHandler _technologyDisconnected;
        internal event ProfileStateCommandEventHandler TechnologyDisconnected
        {
            add
            {
                _technologyDisconnected += value;
            }
            remove
            {
                _technologyDisconnected -= value;
            }
        }


        ProfileStateCommandEventHandler _technologyConnected;
        internal event ProfileStateCommandEventHandler TechnologyConnected
        {
            add
            {
                _technologyConnected += value;
            }
            remove
            {
                _technologyConnected -= value;
            }
        }
        
        System.Action _multiplyDefaultProfilesCreated;
        internal event System.Action MultiplyDefaultProfilesCreated
        {
            add { _multiplyDefaultProfilesCreated += value; }
            remove { _multiplyDefaultProfilesCreated -= value; }
        }
        
       
        #endregion

        #region Public methods

        internal TechnologyProfile[] GetProfileList(TechnologyType technologyType)
        {
          
            var profileList = base.GetProfileList(false); //not ordered

            List<TechnologyProfile> filteredList = new List<TechnologyProfile>();
            foreach (TechnologyProfile profile in profileList)
            {

                // Because && binds tighter than ||, each technology is paired with its profile
                // class, and Lan matches every profile of every type.
                if (technologyType == TechnologyType.Lan ||
                    technologyType == TechnologyType.Wlan && profile is WlanTechnologyProfile ||
                    technologyType == TechnologyType.Wwan && profile is WwanTechnologyProfile ||
                    technologyType == TechnologyType.Wan && profile is WanTechnologyProfile ||
                    technologyType == TechnologyType.GPS && profile is GpsTechnologyProfile)
                {
                    filteredList.Add(profile);
                }

            }
            SMTraceUtility.Info(3, "TechnologyProfileController;GetProfileList;filteredList.Count=" + filteredList.Count); 
            SMTraceUtility.Info(3, "TechnologyProfileController;GetProfileList;profileList.Length=" + profileList.Length); 
            return filteredList.ToArray();
        }
        
        internal List<string> ActiveProfiles
        {
            get
            { 
                return GetActiveProfiles;
            }
        }

        internal ProfileOrder GetProfileOrder()
        {
            SMApplicationMessage resultResponseMessage;

            ProfileOrder profileOrder = null;

            // Returns null unless the request succeeded and the service result code is Success; it
            // is also null if the returned Param is not a ProfileOrder.
            if (SendRequest("", ProfileAction.GetConfigurationsOrder, out resultResponseMessage) ==
                CommandStatus.Success)
            {
                if (resultResponseMessage != null && resultResponseMessage.Result.code == (int)SoapResult.Success)
                {
                    profileOrder = resultResponseMessage.Param as ProfileOrder;

                }
            }

            return profileOrder;
        }

        internal bool SetProfileOrder(ProfileOrder profileOrder)
        {
            // Returns true only for CommandStatus.Success.
            return SetParam(ProfileAction.ModifyConfigurationsOrder, profileOrder) == CommandStatus.Success;
        }

        #endregion


        #region Private methods

        void DeletePreconfiguredWwanProfiles()
        {
            
            var oldWwanProfiles = GetProfileList(TechnologyType.Wwan);
            foreach (TechnologyProfile profile in oldWwanProfiles)
            {
                // Only preconfigured profiles are removed; user-created WWAN profiles stay in the
                // cache.
                if (profile.PreConfigured)
                {
                    SMTraceUtility.Info(3, string.Format("[TechnologyProfileController]: Delete preconfigured profile '{0}'.", profile.ID));
                    RemoveProfileFromCache(profile.ID);
                    lock (_locker)
                    {
                        // Each removal lowers the count by one, so a later ProfileCreated
                        // notification can reach 2 again and raise MultiplyDefaultProfilesCreated
                        // again.
                        DefaultProfilesCount--;
                    }
                }
            }
        }

        void OnWwanProfileCreatedBySMManager(WwanTechnologyProfile[] preconfiguredWwanProfiles)
        {
            // The array holds the notification parameters in their received order, including any
            // null entries.
            if (_wwanProfileCreatedBySMManager != null)
                _wwanProfileCreatedBySMManager(this, new GenericEventArgs<WwanTechnologyProfile[]>(preconfiguredWwanProfiles));
        }

        #endregion

        #region Override Methods Definition

        protected override void Close()
        {
        }

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // Handles only ProfileCreated notifications that carry at least one parameter, and
            // wanconnectprompt notifications; every other TypeId is ignored.
            if (notificationMessage.TypeId == "ProfileCreated" &&
               notificationMessage.Params != null &&
               notificationMessage.Params.Count > 0
               )
            {
                SMTraceUtility.Info(3, "TechnologyProfileController;notificationMessage.TypeId == \"ProfileCreated\";"); 

                // The parameter list is copied before the loop, so subscribers to
                // WwanProfileCreatedBySMManager receive every entry in the notification.
                WwanTechnologyProfile[] preconfiguredWwanProfiles = Array.CreateInstance(typeof(WwanTechnologyProfile), notificationMessage.Params.Count) as WwanTechnologyProfile[];
                notificationMessage.Params.CopyTo(preconfiguredWwanProfiles);

                // On non-GOBI devices the old preconfigured profiles are removed first, so a
                // profile with a reused ID counts as new below.
                if (_wwanDeviceController != null && !_wwanDeviceController.IsGOBI)
                {
                    DeletePreconfiguredWwanProfiles();
                }
                SMTraceUtility.Info(3, "TechnologyProfileController;notificationMessage.Params.Count=" + notificationMessage.Params.Count);

               foreach (TechnologyProfile preconfiguredWwanProfile in
                                           notificationMessage.Params)
                {

                    if (preconfiguredWwanProfile != null)
                    {
                        // The previous entry is read before SetCachedData overwrites it; the
                        // change event needs both the old and the new value.
                        TechnologyProfile oldW = GetProfile(preconfiguredWwanProfile.ID);
                        SetCachedData(new List<ParamClass>() {preconfiguredWwanProfile}.ToArray());
                        var e = new EntityChangedEventArgs<TechnologyProfile>(oldW,
                                                                              preconfiguredWwanProfile);


                        if (oldW == null) //only new profiles might be created
                        {
                            
                            lock (_locker)
                            {
                               DefaultProfilesCount++;
                               // The event fires only when the count lands exactly on 2. Example:
                               // starting at 0, three new profiles take it to 1, then 2, which
                               // raises the event, then 3.
                               if (DefaultProfilesCount == 2)
                               {
                                   SMTraceUtility.Info(3,
                                                       "[TechnologyProfileController]; raising multiply default profiles created event");
                                   RaiseMultiplyDefaultProfilesCreated();
                               }
                            }
                        }

                        // Raised for both new and replaced profiles; for a new profile the old
                        // value is null.
                        RaiseProfileChanged(e);
                        SMTraceUtility.Info(3,
                                            "TechnologyProfileController;preconfiguredWwanProfiles; ProfileID=" +
                                            preconfiguredWwanProfile.ID);
                    }
                }
                // Raised once per notification, after every profile has been cached.
                OnWwanProfileCreatedBySMManager(preconfiguredWwanProfiles);
            }
            //WWAN+
            else if (notificationMessage.TypeId == "wanconnectprompt")
            {
                if (_wanConnectPromptEvent != null)
                    _wanConnectPromptEvent(this,
                                           new GenericEventArgs<WANConnectPrompt>(
                                               notificationMessage.Notification as WANConnectPrompt));
            }
            //WWAN-
        }

        private void RaiseMultiplyDefaultProfilesCreated()
        {
            // The field is read once into a local, so a handler removed on another thread between
            // the null check and the call cannot cause a null call.
            System.Action multiplyDefaultProfilesCreatedDelegate = _multiplyDefaultProfilesCreated;
            if (multiplyDefaultProfilesCreatedDelegate != null)
            {
                SMTraceUtility.Info(3, string.Format(
                    "[TechnologyProfileController]:RaiseMultiplyDefaultProfilesCreated starting.."));
                multiplyDefaultProfilesCreatedDelegate();
            }
        }

        protected override List<MessageType> GetSupportedNotifications()
        {
            return new List<MessageType>()
                       {
                           MessageType.Response,// GetTechnologyProfileList
                           MessageType.Notification// add, delete, etc.
                       };
        }

        protected override void OnInitialize()
        {
            // Loads the profile list as soon as the controller is initialized.
            EnsureProfileList(true);
        }

        protected override void SubscribeForEvents()
        {
            if (_wwanDeviceController != null)
            {
                _wwanDeviceController.FirmwareChangeStarted +=
                    _wwanDeviceController_FirmwareChangeStarted;
                _wwanDeviceController.FirmwareAutoChangeStarted +=
                    _wwanDeviceController_FirmwareAutoChangeStarted;
                _wwanDeviceController.PowerProperties.PowerStateChanged +=
                    PowerProperties_PowerStateChanged;
            }

            // Handlers are attached to the devices listed at this moment; devices added later are
            // not covered.
            foreach (INetworkProperties networkDevice in DeviceManager.Instance.NetworkDevices)
            {
                networkDevice.NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;
            }

            //GPS+
            _gpsDeviceController = DeviceManager.Instance.GetDeviceController<GpsDeviceController>();
            // The GPS handler is attached only if the device is present when subscribing.
            if (_gpsDeviceController != null && _gpsDeviceController.Present)
            {
                _gpsDeviceController.DeviceStateChanged += new EventHandler<DeviceStateChangedEventArgs>(_gpsDeviceController_DeviceStateChanged);
            }
            //GPS-
        }

        private void PowerProperties_PowerStateChanged(object sender, GenericEventArgs<PowerState> e)
        {
            // A power state change drops all cached data.
            Cache.Clear();
        }

        //GPS+
        private GpsDeviceController _gpsDeviceController;
        
        private void _gpsDeviceController_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            // Entering Enabled reports Connected and leaving Enabled reports Disconnected; changes
            // that neither enter nor leave Enabled raise nothing.
            if (e.CurrentState.State == PhysicalState.Enabled)
            {
                Raise_ConnectionStateChanged(_gpsDeviceController.DeviceState.Alias, new ConnectionStateChangedEventArgs(ConnectionState.Connected));
            }
            else if (e.PreviousState.State == PhysicalState.Enabled)
            {
                Raise_ConnectionStateChanged(_gpsDeviceController.DeviceState.Alias, new ConnectionStateChangedEventArgs(ConnectionState.Disconnected));
            }
        }
        //GPS-

        private void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // The sender must implement INetworkProperties, otherwise the cast throws; the device
            // alias becomes the profile name in the event.
            string alias = ((INetworkProperties)sender).NetworkProperties.DeviceState.Alias;

            Raise_ConnectionStateChanged(alias, e);
        }

        private void Raise_ConnectionStateChanged(string activeTechnologyProfile, ConnectionStateChangedEventArgs e)
        {
            // Connected and Connecting both go to TechnologyConnected, and Disconnected and
            // Disconnecting both go to TechnologyDisconnected; any other state is dropped.
            switch (e.ConnectionState)
            {
                case ConnectionState.Connected:
                    if (_technologyConnected != null)
                        _technologyConnected(new ProfileStateCommandEventArgs(activeTechnologyProfile, ProfileState.Connected));
                    break;
                case ConnectionState.Connecting:
                    if (_technologyConnected != null)
                        _technologyConnected(new ProfileStateCommandEventArgs(activeTechnologyProfile, ProfileState.Connecting));
                    break;
                case ConnectionState.Disconnected:
                    if (_technologyDisconnected != null)
                        _technologyDisconnected(new ProfileStateCommandEventArgs(activeTechnologyProfile, ProfileState.Disconnected));
                    break;
                case ConnectionState.Disconnecting:
                    if (_technologyDisconnected != null)
                        _technologyDisconnected(new ProfileStateCommandEventArgs(activeTechnologyProfile,
                                                                                 ProfileState.Disconnecting));
                    break;
                default:
                    break;
            }
        }

        protected override void UnscribeFromEvents()
        {
            if (_wwanDeviceController != null)
            {
                _wwanDeviceController.PowerProperties.PowerStateChanged -=
                    PowerProperties_PowerStateChanged;
                _wwanDeviceController.FirmwareChangeStarted -=
                    _wwanDeviceController_FirmwareChangeStarted;
                _wwanDeviceController.FirmwareAutoChangeStarted -=
                    _wwanDeviceController_FirmwareAutoChangeStarted;
            }

            foreach (INetworkProperties networkDevice in DeviceManager.Instance.NetworkDevices)
            {
                networkDevice.NetworkProperties.ConnectionStateChanged -= NetworkProperties_ConnectionStateChanged;
            }
        }

        private WwanDeviceController _wwanDeviceController;

        private void FilterWwanProfiles(SMApplicationMessage message)
        {
            // lets check if wwan profile is allowed on this system
            if (_wwanDeviceController == null || !_wwanDeviceController.CanShowProfile)
            {
                // Assumes every parameter is a TechnologyProfile; the caller checks only the first
                // one.
                message.Params.RemoveAll(p => (p as TechnologyProfile).Type == TechnologyType.Wwan);
            }
        }

        protected override void SetTechnologyProfileOrder(SMApplicationMessage message)
        {
            // A message whose first parameter is not a TechnologyProfile is left untouched.
            if (message.Params.Count > 0 && message.Params[0] is TechnologyProfile)
            {
                FilterWwanProfiles(message);
                // Numbering happens after filtering, so order numbers stay contiguous. Example:
                // with WWAN hidden, [Lan, Wwan, Wlan] becomes Lan=0 and Wlan=1.
                for (int i = 0; i < message.Params.Count; i++)
                {
                    (message.Params[i] as TechnologyProfile).OrderNo = i;
                }
            }
        }

        #endregion
    }
}
