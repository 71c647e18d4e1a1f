/*
 * Singleton profile controller for LocationProfile. Acting as an ISubscriber, it reacts to
 * LocationChangedEvent notifications by clearing the active profiles and activating the profile of
 * the new location ID.
 */
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public class LocationProfileController : ProfileController<LocationProfile>, ISubscriber
    {
        #region Singleton

        private static LocationProfileController _instance;

        public static LocationProfileController Instance
        {
            get
            {
                // Created lazily on first access, without locking.
                if (_instance == null)
                {
                    _instance = new LocationProfileController();
                }
                return _instance;
            }

        }
        #endregion

        #region Public Functions
        #region Profile Stuff
        protected override void OnActiveProfileChanged(string id, bool isActive)
        {
            base.OnActiveProfileChanged(id,isActive);
        }
        #endregion
        #endregion
        #region ISubscriber Members

        void ISubscriber.Notify(SMApplicationMessage notificationMessage)
        {
            LocationChangedEvent locationChangedEvent = notificationMessage.Notification as LocationChangedEvent;
            if (locationChangedEvent != null)
            {
                // Clearing first leaves only the new location active; any other notification type
                // is ignored.
                activeProfiles.Clear();
                OnActiveProfileChanged(locationChangedEvent.LocationID, true);
            }
        }

        #endregion
    } // End class
} // End namespace
