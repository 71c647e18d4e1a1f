/*
 * Generic base for controllers that manage one kind of profile on a remote manager, using request
 * messages whose type ids are built from the profile class name. The full profile list is
 * requested once, and the inherited Cache is then read; the active profile names are fetched
 * lazily into activeProfiles. Reads return clones of cached entries. Writes (set, delete, connect,
 * disconnect) succeed only when the response carries a zero result code, and only then raise
 * ProfileChanged or ProfileDeleted or update the active list. Derived controllers feed
 * notifications back through RaiseProfileChanged, RemoveProfileFromCache and
 * OnActiveProfileChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public abstract class ProfileController<T> : Controller where T : ParamClass
    {
        #region Events

        public event EventHandler<EntityChangedEventArgs<T>> ProfileChanged;
        public event EventHandler<ProfileActionEventArgs> ProfileDeleted;
        public event EventHandler<ProfileActionEventArgs> ProfileBeforeDisconnect;

        #region OnEvent methods

        /// <summary>
        /// Calls subscribers with this controller as sender, and does nothing when nobody is
        /// subscribed.
        /// </summary>
        protected void RaiseProfileChanged(EntityChangedEventArgs<T> eventArgs)
        {
            if (ProfileChanged != null) ProfileChanged(this, eventArgs);
        }

        #endregion Events

        #endregion Events

        #region Instance creation

        /// <summary>
        /// Set after the first list request whatever that request returned, so the full list is
        /// requested at most once per controller instance.
        /// </summary>
        private bool _profileListRetrieved;

        protected ProfileController()
            : base(CommunicationManager.GetCommunicator())
        { }

        #endregion Instance creation

        #region Internals

        private void EnsureProfileList()
        {
            if (this._profileListRetrieved == false)
            {
                SMApplicationRequest request = new SMApplicationRequest();
                // For a T named TechnologyProfile this builds "GetTechnologyProfileList" with key
                // "all". The read's return value is ignored, and callers then read this.Cache.
                request.TypeId = string.Format(CultureInfo.InvariantCulture, "Get{0}List", typeof(T).Name);
                request.Key = "all";
                ExecuteRead(request, null);

                this._profileListRetrieved = true;
            }
        }

        /// <summary>
        /// Names of the currently active profiles. Null means they have not been fetched yet, which
        /// EnsureActiveProfiles uses as its load-once test.
        /// </summary>
        protected List<String> activeProfiles;

        private void EnsureActiveProfiles()
        {
            if (this.activeProfiles == null)
            {
                SMApplicationRequest request = new SMApplicationRequest();
                request.TypeId = string.Format(CultureInfo.InvariantCulture, "GetActive{0}s", typeof(T).Name);
                request.Key = "";
                SMTraceUtility.Info(1, "Ask SM Manager for active location profiles");
                ParamClass[] profiles = ExecuteRead(request, null);
                SMTraceUtility.Info(1, (profiles == null) ? "Response is null" : String.Format("Number of active location profiles {0}", profiles.Length.ToString()));
                // A null or empty response, or a first element that is not an ActiveProfileList,
                // leaves an empty list, so activeProfiles is non-null after this call. Only the
                // first element is examined.
                if (profiles == null || profiles.Length == 0)
                    activeProfiles = new List<string>();
                else
                {
                    ActiveProfileList profilesList = profiles[0] as ActiveProfileList;
                    if (profilesList != null)
                    {
                        activeProfiles = profilesList.ProfileNames;
                    }
                    else
                    {
                        activeProfiles = new List<string>();
                    }
                }
            }
        }


        /// <summary>
        /// Loading the list first means the change is applied on top of the fetched names instead
        /// of being replaced by a later lazy load. The Contains checks keep an id from appearing
        /// twice, and removing an absent id does nothing.
        /// </summary>
        protected virtual void OnActiveProfileChanged(string id, bool isActive)
        {
            SMTraceUtility.Info(1, string.Format("{0} location profile {1}", isActive ? "Activating" : "Deactivating", id));
            this.EnsureActiveProfiles();
            if (isActive)
            {
                if (!this.activeProfiles.Contains(id))
                    this.activeProfiles.Add(id);
            }
            else
            {
                if (this.activeProfiles.Contains(id))
                    this.activeProfiles.Remove(id);
            }
        }

        #endregion Internals

        /// <summary>
        /// Returns clones of every cached profile converted to T, so callers can edit the results
        /// without altering the cache. Their order follows the dictionary's enumeration.
        /// </summary>
        public T[] GetProfileList()
        {
            this.EnsureProfileList();
            List<ParamClass> profiles = new List<ParamClass>();
			Dictionary<int, ParamClass>.ValueCollection values = this.Cache.Values;
            foreach (ParamClass profile in values)
            {
                profiles.Add(profile.Clone() as ParamClass);
            }

            return profiles.ConvertAll<T>(SMApplicationMessage.Converter<T>).ToArray();
        }

        public string[] GetActiveProfileList()
        {
            // The full list is loaded as well, before the active names.
            this.EnsureProfileList();
            this.EnsureActiveProfiles();
            return this.activeProfiles.ToArray();
        }

        /// <summary>
        /// Returns a clone of the cached entry under the given key, or null when no entry has that
        /// key.
        /// </summary>
        private T GetProfile(int hashCode)
        {
            this.EnsureProfileList();
            if (this.Cache.ContainsKey(hashCode))
            {
                T profile = (T)this.Cache[hashCode];
                return (T)profile.Clone();
            }
            return null;
        }

        public T GetProfile(string id)
        {
            // The cache key for a string id is that id's hash code.
            return this.GetProfile(id.GetHashCode());
        }

        public bool SetProfile(T profile)
        {
            if (profile == null)
                return false;

            // Taken before the write so the change event can carry the previous cached version, or
            // null if there is none. The cache itself is not updated here.
            T oldProfile = this.GetProfile(profile.GetHashCode());
            SMApplicationMessage request = new SMApplicationMessage();
            request.TypeId = string.Format(CultureInfo.InvariantCulture, "Set{0}", typeof(T).Name);
            request.Params.Add(profile);
            SMApplicationMessage response = this.ExecuteWrite(request);
            // Success needs a response, a result object and result code zero. Any other outcome
            // returns false and raises no event.
            bool result = response != null && response.Result != null && response.Result.code == 0;
            if (result)
            {
				EntityChangedEventArgs<T> eventArgs = new EntityChangedEventArgs<T>(oldProfile, profile);
                RaiseProfileChanged(eventArgs);
            }
            return result;
        }

        public bool DeleteProfile(string id)
        {
            // A null id returns false without sending a request.
            if (id == null)
                return false;
            SMApplicationRequest request = new SMApplicationRequest();
            request.TypeId = "Delete" + typeof(T).Name;
            request.Key = id;
            SMApplicationMessage response = this.ExecuteWrite(request);
            bool result = response != null && response.Result != null && response.Result.code == 0;
            if (result)
            {
                // Only a confirmed delete drops the entry locally, which also clears it from the
                // active list and raises ProfileDeleted.
                this.RemoveProfileFromCache(id);
            }
            return result;
        }

        /// <summary>
        /// Removes the id from the cache and from the active list if it is present in each.
        /// ProfileDeleted is then raised even when nothing was cached, so subscribers hear of every
        /// call with a non-null id.
        /// </summary>
        public void RemoveProfileFromCache(string id)
        {
            if (id == null)
                return;
            int hashCode = id.GetHashCode();
            if (this.Cache.ContainsKey(hashCode))
                this.Cache.Remove(hashCode);

            // activeProfiles is still null if it was never fetched, and then there is nothing to
            // remove.
            if (this.activeProfiles != null && this.activeProfiles.IndexOf(id) != -1)
            {
                this.activeProfiles.Remove(id);
            }
            if (ProfileDeleted != null)
            {
                this.ProfileDeleted(this, new ProfileActionEventArgs(id));
            }
        }

        #region Connect and disconnect

        private bool ConnectDisconnectProfile(string id, bool connect)
        {
            SMApplicationRequest request = new SMApplicationRequest();
            // Builds for example "ConnectTechnologyProfile" or "DisconnectTechnologyProfile",
            // keyed by the profile id.
            request.TypeId = (connect ? "Connect" : "Disconnect") + typeof(T).Name;
            request.Key = id;
            SMApplicationMessage response = this.ExecuteWrite(request);
            bool result = response != null && response.Result != null && response.Result.code == 0;
            return result;
        }

        public virtual bool ConnectProfile(string id)
        {
            // The active list is not changed here; a connect shows up in it only when
            // OnActiveProfileChanged is called.
            return this.ConnectDisconnectProfile(id, true);
        }

        public virtual bool DisconnectProfile(string id)
        {
            // Subscribers are told before the request is sent, so they hear of it even if the
            // disconnect then fails.
            if (ProfileBeforeDisconnect != null)
            {
                this.ProfileBeforeDisconnect(this, new ProfileActionEventArgs(id));
            }
            bool diconnectResult = this.ConnectDisconnectProfile(id, false);

            if (diconnectResult)
            {
                // Only a confirmed disconnect marks the profile inactive locally.
                this.OnActiveProfileChanged(id, false);
            }
            return diconnectResult;
        }
        #endregion Connect and disconnect
    }
}
