/*
 * Wraps one profile object together with a group derived from its runtime type and a connection
 * state, and raises events when the wrapped profile or the state changes. Location profiles start
 * in None and only accept states up to Active. Wlan, Wwan and Wan profiles start Disconnected and
 * only accept Disconnected or later, based on the ProfileState enum ordering.
 */
using System;
using PelsaTor.Common;

namespace PelsaTor.Presentation.ProfileManagement
{
    public sealed class ProfileItem
    {
        private readonly ProfileGroup _profileGroup;
        private readonly string _profileId;
        private IProfile _profileObject;
        private ProfileState _state;

        public event ProfileStateChangedEventHandler StateChanged;
        public event ProfileItemEventHandler PropertiesChanged;

        public string ID
        {
            get { return _profileId; }
        }

        public ProfileGroup Group
        {
            get { return _profileGroup; }
        }

        public IProfile Profile
        {
            get { return _profileObject; }
        }

        public bool Locked
        {
            // Locked, Global and PreConfigured read through to the current profile object, so they
            // reflect replacements made in InvokePropertiesChanged.
            get { return _profileObject.Lock; }
        }

        public bool Global
        {
            get { return _profileObject.Global; }
        }

        public bool PreConfigured
        {
            get { return _profileObject.PreConfigured; }
        }

        public ProfileState State
        {
            get { return _state; }
        }

        internal ProfileItem(IProfile profileObject)
        {
            _profileObject = profileObject;
            _profileId = _profileObject.ID;

            // Location is checked first and returns early, so location profiles skip the
            // technology checks and start in None.
            if (profileObject is LocationProfile)
            {
                _profileGroup = ProfileGroup.Location;
                _state = ProfileState.None;
                return;
            }
            // Any profile that matches none of these types makes the constructor throw
            // ArgumentException.
            if (profileObject is WlanTechnologyProfile)
                _profileGroup = ProfileGroup.Wlan;
            else if (profileObject is WwanTechnologyProfile)
                _profileGroup = ProfileGroup.Wwan;
				else if (profileObject is WanTechnologyProfile)
					_profileGroup = ProfileGroup.Wan;
            else throw new ArgumentException("Wrong ProfileItem constructor parameter type: " + profileObject.GetType().Name);
            _state = ProfileState.Disconnected;
        }

        internal void InvokePropertiesChanged(IProfile profile)
        {
            if (profile == null)
            {
                throw new NullReferenceException("UI Profile Manager (Item):IProfile is NULL!");
            }
            // Nothing is replaced when the same profile is passed in. A different profile of the
            // wrong group throws. One of the right group replaces the stored one only when its ID
            // matches, and PropertiesChanged is raised in every case that does not throw.
            if (!_profileObject.Equals(profile))
            {
                if (!(_profileGroup == ProfileGroup.Location && profile is LocationProfile ||
                    _profileGroup == ProfileGroup.Wan && profile is WanTechnologyProfile ||
                    _profileGroup == ProfileGroup.Wlan && profile is WlanTechnologyProfile ||
                    _profileGroup == ProfileGroup.Wwan && profile is WwanTechnologyProfile))
                    throw new ArgumentException("UI Profile Manager (Item): Wrong ProfileItem Group: " + profile.ID);

                if (_profileId == profile.ID)
                    _profileObject = profile;
            }
            if (PropertiesChanged != null)
                PropertiesChanged.Invoke(this);
        }

        internal void InvokeStateChanged(ProfileState newState)
        {
            // Location items reject states above Active, and the other groups reject states below
            // Disconnected.
            if(Group == ProfileGroup.Location)
            {
                if(newState > ProfileState.Active)
                    throw new Exception("Wrong state type for this profile group.");
            }
            else
            {
                if(newState < ProfileState.Disconnected)
                    throw new Exception("Wrong state type for this profile group.");
            }
            ProfileState old = _state;
            // The new state is stored even when unchanged; the event and the change trace happen
            // only when it actually differs.
            _state = newState;
            if (StateChanged != null && old != newState)
            {
				SMTraceUtility.Info( 999, String.Format( "##### Apply Profile Item State Change: old {0}, new {1}", old.ToString(), newState.ToString() ) );
                StateChanged.Invoke(this, new EntityChangedEventArgs<ProfileState>(old, newState));
            }
			else
				SMTraceUtility.Info( 999, String.Format( "##### No Profile Item Change: old {0}, new {1}", old.ToString(), newState.ToString() ) );
        }

        public override string ToString()
        {
            return string.Format("ID: {0} \t GROUP: {1}",_profileId, _profileGroup);
        }
    }
}
