/*
 * Wraps one profile object for the UI and fixes its group from the profile's runtime type. The
 * constructor maps location, WLAN, WWAN, WAN and GPS profiles to groups and rejects any other
 * type; location items start in None, the rest in Disconnected. InvokePropertiesChanged can swap
 * in an updated profile of the same group and ID before raising PropertiesChanged.
 * InvokeStateChanged checks the new state against the group, stores it, and raises StateChanged
 * only on a real change.
 */
using System;
using PelsaTor.Presentation;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public sealed class ProfileItem
    {
        #region Private Members
        private readonly ProfileGroup _profileGroup;
        private readonly string _profileId;
        private IProfile _profileObject;
        private ProfileState _state;
        #endregion
        #region Events
        public event ProfileStateChangedEventHandler StateChanged;
        public event ProfileItemEventHandler PropertiesChanged; 
        #endregion
        
        #region Public Members

        public string ID { get { return _profileId; } }
        public ProfileGroup Group { get { return _profileGroup; } }
        public IProfile Profile { get { return _profileObject; } }
        /// <summary>
        /// Locked, Global and PreConfigured read the wrapped profile on every call, so they follow
        /// a profile swapped in by InvokePropertiesChanged.
        /// </summary>
        public bool Locked { get { return _profileObject.Lock; } }
        public bool Global { get { return _profileObject.Global; } }
        public bool PreConfigured { get { return _profileObject.PreConfigured; } }
        public ProfileState State { get { return _state; } }

        #endregion

        #region Constructors
        internal ProfileItem(IProfile profileObject)
        {
            _profileObject = profileObject;
            // The ID is captured once here and stays fixed even when the profile object is later
            // replaced.
            _profileId = _profileObject.ID;
            if (profileObject is LocationProfile)
            {
                _profileGroup = ProfileGroup.Location;
                _state = ProfileState.None;
            }
            else
            {
                // Types are tested in this order, and the first match sets the group.
                if (profileObject is WlanTechnologyProfile) _profileGroup = ProfileGroup.Wlan;
                else if (profileObject is WwanTechnologyProfile) _profileGroup = ProfileGroup.Wwan;
                else if (profileObject is WanTechnologyProfile) _profileGroup = ProfileGroup.Wan;
                else if (profileObject is GpsTechnologyProfile)
                {
                    _profileGroup = ProfileGroup.Gps;
                    SMTraceUtility.Info(3, "[ProfileItem] : Created GPS Profile Item");
                }
                else throw new ArgumentException("Wrong ProfileItem constructor parameter type: " + profileObject.GetType().Name);
                _state = ProfileState.Disconnected;
            }
        }

        #endregion

        #region Functions

        internal void InvokePropertiesChanged(IProfile profile)
        {
            if (profile == null) throw new NullReferenceException("UI Profile Manager (Item):IProfile is NULL!");
            // The replacement must belong to the same group, and it is swapped in only when its ID
            // matches.
            if (!_profileObject.Equals(profile))
            {
                // Each clause is true unless the item's group pairs with the profile's type, so
                // the throw happens only when no pair matches. For example, a Wlan item given a
                // LocationProfile throws.
                if((_profileGroup != ProfileGroup.Location || !(profile is LocationProfile))
                    && (_profileGroup != ProfileGroup.Wan || !(profile is WanTechnologyProfile))
                    && (_profileGroup != ProfileGroup.Wlan || !(profile is WlanTechnologyProfile))
                    && (_profileGroup != ProfileGroup.Wwan || !(profile is WwanTechnologyProfile))
                    && (_profileGroup != ProfileGroup.Gps || !(profile is GpsTechnologyProfile)))
                    throw new ArgumentException("UI Profile Manager (Item): Wrong ProfileItem Group: " + profile.ID);

                // A profile of the right group but a different ID is accepted without error but
                // not stored.
                if (_profileId == profile.ID) _profileObject = profile;
            }
            // PropertiesChanged is raised even when the profile was equal or was not swapped.
            if (PropertiesChanged != null) PropertiesChanged(this);
        }

        internal void InvokeStateChanged(ProfileState newState)
        {
			if(_profileGroup == ProfileGroup.Gps) 
				SMTraceUtility.Trace(3,
					string.Format("[GpsProfile] : Changing state to {0}", newState));
            // The check relies on ProfileState ordering: Location items accept only states up to
            // Error, and other groups accept only states from Query upward.
            if (Group == ProfileGroup.Location)
            {
                if (newState > ProfileState.Error) throw new Exception("Wrong state type for this profile group.");
            }
            else
            {
                if (newState < ProfileState.Query) throw new Exception("Wrong state type for this profile group.");                
            }
            ProfileState old_state = _state;
            _state = newState;
			if(_profileGroup == ProfileGroup.Gps)
				SMTraceUtility.Info(3, 
					string.Format("[GpsProfile] : State changed to {0}", newState));    
            // The state is stored even when it is unchanged, but listeners hear only real changes,
            // with both old and new values.
            if (StateChanged != null && old_state != newState) StateChanged(this, new EntityChangedEventArgs<ProfileState>(old_state, newState));
        }
 
        #endregion

        public override string ToString()
        {
            return String.Format("ID: {0} \t GROUP: {1}", _profileId, _profileGroup);
        }
    }
}
