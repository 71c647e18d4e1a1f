/*
 * Singleton controller for technology profiles, built on the generic profile controller. It adds
 * filtering of the cached list by technology subclass. As a notification subscriber, it applies
 * connection-state changes to the active list and handles profile-created notifications. For
 * those, preconfigured WWAN profiles are dropped from the cache, the new profiles are cached and
 * announced one by one, and finally the whole batch is announced as WWAN profiles.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Common;
namespace PelsaTor.Presentation
{
    public class TechnologyProfileController : ProfileController<TechnologyProfile>, ISubscriber
    {
        #region Instance creation

        /// <summary>
        /// Created on the first access of Instance and reused afterwards.
        /// </summary>
        private static TechnologyProfileController _instance;

        private TechnologyProfileController() { }

        public static TechnologyProfileController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TechnologyProfileController();
                }

                return _instance;
            }
        }

        #endregion Instance creation

        /// <summary>
        /// UNKNOWN returns every profile. WLAN, WWAN, WAN and GPS keep only profiles of the
        /// matching subclass, and any other type gives an empty array. Results are clones taken
        /// from the base list.
        /// </summary>
        public TechnologyProfile[] GetProfileList(TechnologyType technologyType)
        {
            TechnologyProfile[] allProfiles = this.GetProfileList();
            List<TechnologyProfile> selectedProfiles = new List<TechnologyProfile>();

            foreach (TechnologyProfile profile in allProfiles)
            {
                if ((technologyType == TechnologyType.UNKNOWN) ||
                    ((technologyType == TechnologyType.WLAN) && (profile is WlanTechnologyProfile)) ||
                    ((technologyType == TechnologyType.WWAN) && (profile is WwanTechnologyProfile)) ||
                    ((technologyType == TechnologyType.WAN) && (profile is WanTechnologyProfile)) ||
                    ((technologyType == TechnologyType.GPS) && (profile is GpsTechnologyProfile)))
                {
                    selectedProfiles.Add(profile);
                }
            }

            return selectedProfiles.ToArray();
        }

		#region Events

        /// <summary>
        /// Raised after a profile-created notification, with the notification's profiles passed as
        /// a WWAN array.
        /// </summary>
        public event EventHandler<GenericEventArgs<WwanTechnologyProfile[]>> WwanProfileCreatedBySMManager;

		#endregion Events
		#region  from ISubscriber
        ////notification

        void ISubscriber.Notify(SMApplicationMessage notificationMessage)
        {
            // Receive Connection changed Notification
            ConnectionStateChanged stateNotification = notificationMessage.Notification as ConnectionStateChanged;
            // A connection-state notification only updates the active list. Connected must equal
            // the exact string "true" to count as active.
            if (stateNotification != null)
            {
                this.OnActiveProfileChanged(stateNotification.Alias, stateNotification.Connected == "true");
                return;
            }

            // Needs at least one parameter; other notifications fall through and are ignored.
            if (notificationMessage.TypeId == "ProfileCreated" && notificationMessage.Params != null && notificationMessage.Params.Count > 0)
            {
                // new Profile should overwrite preconfigured
                WwanTechnologyProfile[] preconfiguredWwanProfiles = (WwanTechnologyProfile[])Array.CreateInstance(typeof(WwanTechnologyProfile), notificationMessage.Params.Count);
                // The parameters are copied before any cache change, so the final event gets the
                // batch as received.
                notificationMessage.Params.CopyTo(preconfiguredWwanProfiles);

                // Each removal raises ProfileDeleted for a preconfigured WWAN profile before the
                // new profiles are added.
                this.DeletePreconfiguredWwanProfiles();

                foreach (TechnologyProfile newProfile in notificationMessage.Params)
                {
                    if (newProfile != null)
                    {
                        // Read before caching so the change event carries the earlier version, or
                        // null if none remains after the deletion above.
                        TechnologyProfile oldProfile = this.GetProfile(newProfile.ID);
                        this.SetCachedData(new ParamClass[] { newProfile }, new int[0]);
						EntityChangedEventArgs<TechnologyProfile> eventArgs = new EntityChangedEventArgs<TechnologyProfile>(oldProfile, newProfile);
                        RaiseProfileChanged(eventArgs);
                    }
                }

                // Raised once, after every profile in the batch has been cached and announced.
                this.OnWwanProfileCreatedBySMManager(preconfiguredWwanProfiles);
                
            }
        }

		#endregion  from ISubscriber

        /// <summary>
        /// Works on clones from the filtered list and removes each preconfigured WWAN profile by id
        /// through RemoveProfileFromCache.
        /// </summary>
        public void DeletePreconfiguredWwanProfiles()
        {
            TechnologyProfile[] wwanProfiles = this.GetProfileList(TechnologyType.WWAN);
            foreach (TechnologyProfile profile in wwanProfiles)
            {
                if (profile.PreConfigured)
                {
                    this.RemoveProfileFromCache(profile.ID);
                }
            }
        }

        protected override void OnActiveProfileChanged(string id, bool isActive)
        {

            base.OnActiveProfileChanged(id, isActive);
        }

        private void OnWwanProfileCreatedBySMManager(WwanTechnologyProfile[] preconfiguredWwanProfiles)
        {
			if (WwanProfileCreatedBySMManager != null)
			{
                this.WwanProfileCreatedBySMManager(this, new GenericEventArgs<WwanTechnologyProfile[]>(preconfiguredWwanProfiles));
			}
        }
    }
}
