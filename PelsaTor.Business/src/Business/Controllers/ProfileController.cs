using System;
using System.Collections.Generic;
using System.Globalization;
using PelsaTor.Business.Communication;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// Represents profile controller for specified profile type.
	/// </summary>
	/// <typeparam name="T">
	/// Profile type. <seealso cref="T:PelsaTor.Presentation.ParamClass"/>
	/// </typeparam>
	internal abstract class ProfileController<T> : Controller where T : ParamClass
	{
		#region Fields
		/// <summary>
		/// Fields which indicates that profile list has been retrieved or not.
		/// </summary>
		private bool _profileListRetrieved;


		/// <summary>
		/// Stores reference to the profile changed event handler.
		/// </summary>
		private EventHandler<EntityChangedEventArgs<T>> _profileChanged;


		/// <summary>
		/// Stores reference to the profile deleted event handler.
		/// </summary>
		private EventHandler<ProfileActionEventArgs> _profileDeleted;


		/// <summary>
		/// Stores reference to the profile before disconnect event handler.
		/// </summary>
		private EventHandler<ProfileActionEventArgs> _profileBeforeDisconnect;

		#endregion

		#region Events

		/// <summary>
		/// Raised when profile of specified type changed.
		/// </summary>
		public event EventHandler<EntityChangedEventArgs<T>> ProfileChanged
		{
			add { _profileChanged += value; }
			remove { _profileChanged -= value; }
		}

		/// <summary>
		/// Raised when profile of specified type deleted.
		/// </summary>
		public event EventHandler<ProfileActionEventArgs> ProfileDeleted
		{
			add { _profileDeleted += value; }
			remove { _profileDeleted -= value; }
		}

		/// <summary>
		/// Raised before profile of specified type disconnected.
		/// </summary>
		public event EventHandler<ProfileActionEventArgs> ProfileBeforeDisconnect
		{
			add { _profileBeforeDisconnect += value; }
			remove { _profileBeforeDisconnect -= value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes new instance of the <see cref="ProfileController&lt;T&gt;"/> type.
		/// </summary>
		protected ProfileController()
			: base(CommunicationManager.GetCommunicator())
		{
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Ensures that profile list is retrieved from SmartClient.
		/// </summary>
		/// <param name="forceReread">
		/// Indicates that profile list should be retrieved from SmartClient explicitly, regardless of whether or not profile list has been retrieved.
		/// </param>
		protected void EnsureProfileList(bool forceReread)
		{
			// The list is fetched at most once until forceReread is passed. A null result leaves
			// the flag false, so the next call tries again.
			if (!_profileListRetrieved || forceReread)
			{
				// The cache is cleared before the request, so a failed read leaves it empty
				// instead of keeping the previous list.
				Cache.Clear();

				// For T = LocationProfile the request type is "GetLocationProfileList". The type
				// name of T forms part of every request built this way, so renaming a profile
				// class changes them.
				SMApplicationRequest appRequest = new SMApplicationRequest
				                                  	{
				                                  		TypeId =
				                                  			String.Format(CultureInfo.InvariantCulture, "Get{0}List", typeof (T).Name),
				                                  		Key = "all"
				                                  	};
				ParamClass[] results = ExecuteRead(appRequest, null);

				if (results != null)
				{
					foreach (var result in results)
					{
						SMTraceUtility.Info(TraceLevel.Debugging,string.Format("[ProfileController]: Received profile from service: '{0}'", (result as IProfile).ID));
					}
					// Only a non-null result marks the list as retrieved, and an empty array still
					// counts.
					_profileListRetrieved = true;
				}
				else
				{
					_profileListRetrieved = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets profile by specified key.
		/// </summary>
		/// <param name="hashCode">
		/// Profile key.
		/// </param>
		/// <returns>
		/// Profile of specified type.<seealso cref="T:PelsaTor.Presentation.ParamClass"/>
		/// </returns>
		private T GetProfile(int hashCode)
		{
			// Cache keys are string hash codes of profile IDs. GetProfile(string) and
			// RemoveProfileFromCache derive keys the same way.
			EnsureProfileList(false);
			T profile;

			if (Cache.ContainsKey(hashCode))
			{
				profile = (T)Cache[hashCode];
				// A clone is returned rather than the cached instance, so the cache entry itself
				// is never handed out.
				return (T)profile.Clone();
			}
			else
			{
				// An unknown key yields null, which callers must check.
				profile = default(T);
				return profile;
			}
		}

		/// <summary>
		/// Connect or disconnect profile by specified id.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		/// <param name="Connect">
		/// True to connect; false to disconnect.
		/// </param>
		/// <returns>
		/// True if operation executed successfully; otherwise returns false.
		/// </returns>
		private bool ConnectDisconnectProfile(string id, bool Connect)
		{
			#region Connect/Disconnect of WWAN profile not working with Auth credentials

				// Check if connection profile.
				// Get Technology Profile
				WwanTechnologyProfile wwanTechProfile;
				TechnologyProfile techProfile ;
				bool authenprompt = false;
				SMApplicationRequest techappRequest = new SMApplicationRequest();
				// Empty IDs and IDs containing "gps" skip the technology profile lookup, so they
				// never take the credential path.
				if ( id.Length > 0 && !id.Contains( "gps" ) )
				{
					techProfile =ApplicationManager.ProfileManager.GetTechnologyProfile(id);
					wwanTechProfile = techProfile as WwanTechnologyProfile;
					if(wwanTechProfile == null)
					{
						authenprompt = false;
					}
					else
					{
						if(wwanTechProfile.authenticationprompt)
						{
							authenprompt = true;
						}
						else
						{
							authenprompt = false ;
						}
					}
					
				}
				// Credentials are sent only when connecting a WWAN technology profile whose
				// authenticationprompt is set. Disconnects always use the plain request.
				if(authenprompt && Connect )
				{
					ConnectTPwithUserPwd tpdetail = new ConnectTPwithUserPwd();
					// Get Credentials details.
					WwanDeviceController cont = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
					// Without a WWAN device controller the request is still sent, with tpdetail's
					// fields left unset.
					if(cont != null)
					{
						tpdetail.TPUsername = cont.UseridforAuthentication;
						tpdetail.TPPassword = cont.UserpasswordforAuthentication;
						tpdetail.TechProfileID = id;
					}
					techappRequest.TypeId = "ConnectTPwithUserPwd";
					techappRequest.Params = new List<ParamClass>(1);
					techappRequest.Params.Add(tpdetail);
				}
				else
				{
					// For T = LocationProfile this yields "ConnectLocationProfile" or
					// "DisconnectLocationProfile", keyed by the profile ID.
					techappRequest.TypeId = (Connect ? "Connect" : "Disconnect") + typeof(T).Name;
					techappRequest.Key = id;
				}

				SMApplicationMessage response = ExecuteWrite( techappRequest ); // Let it go ahead and fail if the profile doesn't exist.
				#endregion

			// Success means a response carrying a result with code 0; any other code counts as
			// failure.
			return (response != null && response.Result != null && response.Result.code == (int)SoapResult.Success);
		}

		/// <summary>
		/// Removes profile by specified id from cache.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		protected void RemoveProfileFromCache(string id)
		{
			// A null ID does nothing and raises no event.
			if (id != null)
			{
				int key = id.GetHashCode();

				if (Cache.ContainsKey(key))
				{
					Cache.Remove(key);
				}

				// ProfileDeleted is raised even when the ID was not in the cache.
				if (_profileDeleted != null)
				{
					_profileDeleted(this, new ProfileActionEventArgs(id));
				}
			}
		}

		/// <summary>
		/// Raises profile changed event.
		/// </summary>
		/// <param name="eventArgs">
		/// See <see cref="T:PelsaTor.Business.Controllers.EntityChangedEventArgs`1"/> for more information.
		/// </param>
		protected void RaiseProfileChanged(EntityChangedEventArgs<T> eventArgs)
		{
			if (_profileChanged != null) _profileChanged(this, eventArgs);
		}

		/// <summary>
		/// Connects profile by specified id.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		/// <returns>
		/// True if operation executed successfully; otherwise returns false.
		/// </returns>
		public virtual bool ConnectProfile(string id)
		{
			return ConnectDisconnectProfile(id, true);
		}

		/// <summary>
		/// Disconnects profile by specified id.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		/// <returns>
		/// True if operation executed successfully; otherwise returns false.
		/// </returns>
		public virtual bool DisconnectProfile(string id)
		{
			// Listeners are notified before the request is sent, whether or not the disconnect
			// then succeeds.
			if (_profileBeforeDisconnect != null) _profileBeforeDisconnect(this, new ProfileActionEventArgs(id));

			bool result = ConnectDisconnectProfile(id, false);

			return result;
		}

		/// <summary>
		/// Gets profile list.
		/// </summary>
		/// <param name="foreceReread">
		/// True to retrieve profile list from SmartClient explicitly; otherwise profile list will be retrieved from SmartClient only if <see cref="T:PelsaTor.Business.Controllers.ProfileController`1"/> didn't retrieve it before.
		/// </param>
		/// <returns>
		/// List of profile of specified type.
		/// </returns>
		public T[] GetProfileList(bool foreceReread)
		{
			EnsureProfileList(foreceReread);

			List<ParamClass> paramClasses = new List<ParamClass>();
			foreach (ParamClass value in Cache.Values)
			{
				paramClasses.Add(value.Clone() as ParamClass);
			}

			// Callers get clones, not the cached instances.
			return paramClasses.ConvertAll(SMApplicationMessage.Converter<T>).ToArray();
		}

		/// <summary>
		/// Gets profile by specified id.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		/// <returns>
		/// Profile of specified type
		/// </returns>
		public T GetProfile(string id)
		{
			// Null or empty IDs return null without touching the cache or the service.
			if (string.IsNullOrEmpty(id))
			{
				SMTraceUtility.Info(TraceLevel.Normal, "Empty profile ID");
				return default(T);
			}
			return GetProfile(id.GetHashCode());
		}

		/// <summary>
		/// Sets specified profile.
		/// </summary>
		/// <param name="profile">
		/// Profile to set.
		/// </param>
		/// <returns>
		/// True if operation executed successfully; otherwise returns false.
		/// </returns>
		public bool SetProfile(T profile)
		{
			if (profile == null) return false;
			// The old value is read before the write so the change event carries the prior state.
			// It is null when no cache entry matches the profile's hash code.
			T oldProfile = GetProfile(profile.GetHashCode());
			SMApplicationMessage appRequest = new SMApplicationMessage
			                                  	{
			                                  		TypeId =
			                                  			string.Format(CultureInfo.InvariantCulture, "Set{0}",
			                                  			              typeof (T).Name)
			                                  	};
			appRequest.Params.Add(profile);

			SMApplicationMessage response = ExecuteWrite(appRequest);
			bool result = (response != null) && (response.Result != null) && response.Result.code == (int)SoapResult.Success;

			// ProfileChanged is raised only on success; the cache is not updated here.
			if (result)
			{
				EntityChangedEventArgs<T> eventArgs = new EntityChangedEventArgs<T>(oldProfile, profile);
				RaiseProfileChanged(eventArgs);
			}

			return result;
		}

        /// <summary>
        /// Updates the QuickWeb settings.
        /// </summary>
        /// <param name="profile">
        /// Profile to set.
        /// </param>
        /// <returns>
        /// True if operation executed successfully; otherwise returns false.
        /// </returns>
        public bool ChangeProfile(T profile)
        {
            if (profile == null) return false;
            T oldProfile = GetProfile(profile.GetHashCode());
            // The request type is always "UpdateQuickweb", whatever T is; otherwise this mirrors
            // SetProfile.
            SMApplicationMessage appRequest = new SMApplicationMessage
                                              {
                                                  TypeId = "UpdateQuickweb"
                                              };
            appRequest.Params.Add(profile);

            SMApplicationMessage response = ExecuteWrite(appRequest);
            bool result = (response != null) && (response.Result != null) && response.Result.code == (int)SoapResult.Success;

            if (result)
            {
                EntityChangedEventArgs<T> eventArgs = new EntityChangedEventArgs<T>(oldProfile, profile);
                RaiseProfileChanged(eventArgs);
            }

            return result;
        }
		/// <summary>
		/// Delete profile by specified id.
		/// </summary>
		/// <param name="id">
		/// Profile ID.
		/// </param>
		/// <returns>
		/// True if operation executed successfully; otherwise returns false.
		/// </returns>
		public bool DeleteProfile(string id)
		{
			if (id == null) return false;
			SMApplicationRequest appRequest = new SMApplicationRequest
			                                  	{
			                                  		TypeId = "Delete" + typeof (T).Name,
			                                  		Key = id
			                                  	};

			SMApplicationMessage response = ExecuteWrite(appRequest);
			bool result = (response != null) && (response.Result != null) && response.Result.code == (int)SoapResult.Success;

			// Cache removal and ProfileDeleted happen only after the service confirms the delete.
			if (result)
			{
				RemoveProfileFromCache(id);
			}

			return result;
		}

		/// <summary>
		/// Gets active profiles.
		/// </summary>
		protected List<string> GetActiveProfiles
		{
			get
			{
				List<string> activeProfileList = null;
				// Every read of this property sends a new request; for T = LocationProfile its
				// type is "GetActiveLocationProfiles".
				SMApplicationRequest appRequest = new SMApplicationRequest
				                                  	{
				                                  		TypeId = String.Format(CultureInfo.InvariantCulture, "GetActive{0}s", typeof (T).Name),
				                                  		Key = ""
				                                  	};
				ParamClass[] results = ExecuteRead(appRequest, null);

				// Only the first result is used, and only if it is an ActiveProfileList.
				if ((results != null) && (results.Length != 0))
				{
					ActiveProfileList profileList = results[0] as ActiveProfileList;
					if (profileList != null)
					{
						activeProfileList = profileList.ProfileNames;
					}
				}

				// Never returns null: a failed or empty read yields an empty list.
				if (activeProfileList == null) activeProfileList = new List<string>(0);
				return activeProfileList;
			}
		}

		#region Controller Overrides

		/// <summary>
		/// The base controller handles no notifications; LocationProfileController overrides both
		/// members to receive them.
		/// </summary>
		protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
		{
		}

		protected override List<MessageType> GetSupportedNotifications()
		{
			return null;
		}

		#endregion
	}
}
