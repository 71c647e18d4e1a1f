using PelsaTor.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace PelsaTor.Presentation.ProfileManagement
{
	public sealed class ProfileManager : IEnumerable<ProfileItem>
	{
		private static readonly object _lockObject = new object();
		private static ProfileManager _instance;
		private List<ProfileGroup> _techGroupOrder = new List<ProfileGroup>();
		private readonly List<ProfileItem> _items;
		private string _activeLocationProfileID;
		private readonly List<string> _order;
		private AutoResetEvent _disconnectNotificationWaitHandle;

		#region Events and Event Handlers

		private const int __disconnectNotificationTimeout = 30000;	// 30 second

		public static event ProfileItemEventHandler ProfileAdded;	
		public static event ProfileItemEventHandler ProfileRemoved;
		public static event ProfileItemEventHandler ProfilePropertiesChanged;
		public static event EventHandler ActiveLocationChanged;

		public event TechnologyProfileOrderChangedEventHandler TechnologyProfileOrderChanged;
		public event ProfileManagerWANConnectPromptEventHandler WANConnectPromptEvent;
		public event GenericEventHandler<string> ShowMessage;

		#endregion Events and Event Handlers

		#region Constructor

		private ProfileManager()
		{
			_items = new List<ProfileItem>();

			GetAllTechnologies();

			ApplicationController.Instance.DeviceStateChanged += 
				new GenericEventHandler<DeviceStateListMessage>(Instance_DeviceStateChanged);

			ApplicationController.Instance.WANConnectPromptEvent += 
				new GenericEventHandler<WANConnectPrompt>(Instance_WANConnectPromptEvent);

			// The order is read before the locations are loaded, so _items holds only technology
			// profiles here. This lets GetTechnologyProfileOrder build _techGroupOrder from
			// technology groups alone.
			_order = GetTechnologyProfileOrder();

			// Since Wifi2 will allow users to create multiple WiFi Profiles, 
			// each with different SSIDs, the number of profiles will be variable.
			// This means that a profile order stored in the controller is
			// no longer valid, since the order may not be complete.
			// Therefore, invalidate the profile order and write a new, complete
			// order to the DAL.
			InvalidateOrder();
			
			// Log the new order
			LogOrder();
		
		
			GetAllLocations();

			ApplicationController.Instance.LocationProfileEvent +=
				new GenericEventHandler<LocationProfileEvent>(Instance_LocationProfileEvent);

			DefineConnectedTechnologies();
			// DefineActiveLocation expects the locations to be in _items already, so
			// GetAllLocations has to run first.
			DefineActiveLocation();	// Should be executed after the DefineConnectedTechnologies();

			LocationProfileController.Instance.ProfileChanged +=
				new EventHandler<EntityChangedEventArgs<LocationProfile>>(OnLocationProfileSaved);

			LocationProfileController.Instance.ProfileDeleted +=
				new EventHandler<ProfileActionEventArgs>(Instance_ProfileDeleted);

			TechnologyProfileController.Instance.ProfileChanged +=
				new EventHandler<EntityChangedEventArgs<TechnologyProfile>>(OnTechnologyProfileSaved);

			TechnologyProfileController.Instance.ProfileDeleted +=
				new EventHandler<ProfileActionEventArgs>(Instance_ProfileDeleted);

			// These handlers only log. Subscribing to the static events from the instance ties
			// their lifetime to the singleton.
			ProfileManager.ProfileAdded += new ProfileItemEventHandler(ProfileManager_ProfileAdded);
			ProfileManager.ProfileRemoved += new ProfileItemEventHandler(ProfileManager_ProfileRemoved);

		}

		#endregion Constructor

		#region Public Methods and Properties

		/// <summary>
		/// Returns One and Only instance of the ProfileManager. 
		/// </summary>       
		public static ProfileManager Instance
		{
			// Double-checked creation under _lockObject, so only one instance is ever built. The
			// same lock also serialises location activation and location events.
			get
			{
				if (_instance == null)
				{
					lock (_lockObject)
					{
						if (_instance == null)
							_instance = new ProfileManager();
					}
				}

				return _instance;
			}
		}

		private ProfileItem ActiveLocationProfileItem
		{
			get
			{
				if (String.IsNullOrEmpty(_activeLocationProfileID))
					return null;

				return this[_activeLocationProfileID];
			}
		}

		public LocationProfile ActiveLocationProfile
		{
			get 
			{
				if (ActiveLocationProfileItem == null)
					return null;

				return ActiveLocationProfileItem.Profile as LocationProfile;
			}
		}

		public List<ProfileItem> WanProfileItemList
		{
			get
			{
				if (ActiveLocationProfile != null)
					return _items.FindAll(profileItem => 
						(profileItem.Group == ProfileGroup.Wan) &&
						(ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1));

				// else
				return _items.FindAll(profileItem => 
					(profileItem.Group == ProfileGroup.Wan));
			}
		}


		public List<ProfileItem> WlanProfileItemList
		{
			get
			{
				if (ActiveLocationProfile != null)
					return _items.FindAll(profileItem => 
						(profileItem.Group == ProfileGroup.Wlan) &&
						(ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1));

				// else
				return _items.FindAll(profileItem => 
					(profileItem.Group == ProfileGroup.Wlan));
			}
		}

		public List<ProfileItem> WwanProfileItemList
		{
			get
			{
				if (ActiveLocationProfile != null)
					return _items.FindAll(profileItem =>
						(profileItem.Group == ProfileGroup.Wwan) && 
						(ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1));
				
				// else
				return _items.FindAll(profileItem =>
					(profileItem.Group == ProfileGroup.Wwan));
			}
		}

		public ProfileItem this[string id]
		{
			get
			{
				if (id == null)
					return null;

				// IDs are matched case-insensitively here. The order setter and LogOrder compare
				// with ==, which is case-sensitive.
				return _items.Find(pi => 0 == string.Compare(pi.ID, id, true));
			}
		}

		public string[] TechnologyProfileOrder
		{
			get { return _order.ToArray(); }

			set
			{
				// Validate the new profile order --------------------------------

				// First do a sanity check on the plpassed-in array
				if (value == null)
					return;

				// The new order must be the same size as the current order
				if (value.Length != GetTechnologyProfileItemsCount())
					return;

				bool changed = false;
				int listIndex = 0;
				List<ProfileGroup> profileGroups = new List<ProfileGroup>();
						
				// Every string in the new order must be the ID of some Technology Profile
				for (int i = 0; i < value.Length; i++)
				{
					bool found = true;
					foreach (ProfileItem pi in _items)
					{
						if (pi.Group != ProfileGroup.Location && pi.ID == value[i])
						{
							// Compares each entry with the current order position by position; any
							// difference marks the order as changed. listIndex stays below
							// _order.Count only while _order has as many entries as there are
							// technology items.
							if (value[i] != _order[listIndex++])
								changed = true;

							// Records the groups in their first-seen order, so the new group
							// ranking follows the order the user chose.
							if (!profileGroups.Contains(pi.Group))
								profileGroups.Add(pi.Group);

							found = false;
							break;
						}
					}
							
					// ID was not found in the list of Technology Profiles
					// So, reject the new order
					if (found)
						return;
				}	// loop by new profile order


				// If the order has changed, re-write the list
				if (changed)
				{
					List<string> tmpOrder =  new List<string>();
					tmpOrder.AddRange(value);
					// Local state is replaced only after the service accepts the new order, so a
					// failed send leaves _order and _techGroupOrder as they were.
					if (SetTechnologyProfileOrder(tmpOrder))
					{
						_order.Clear();
						_order.AddRange(value);
						_techGroupOrder.Clear();
						_techGroupOrder.AddRange(profileGroups);
						LogOrder();
						if (TechnologyProfileOrderChanged != null)
							TechnologyProfileOrderChanged(_order);
					}
				}
			}
		}

		public bool ChangeProfileActiveState(ProfileItem targetProfileItem, ChangeProfileStateCommand command)
		{
			if (targetProfileItem == null)
			{
				TraceError("Null value was passed to ChangeProfileActiveState() method by targetProfileItem parameter.");
				return false;
			}

			if (!_items.Contains(targetProfileItem))
			{
				TraceError("ProfileItem object instance, that was passed to ChangeProfileActiveState() method by targetProfileItem parameter, wasn't found in _items list.\nMaybe ProfileItem was previously Deleted. Check UI code!!!");
				return false;
			}
			
			return ChangeItemActiveState(targetProfileItem, command);
		}

		public bool ChangeProfileActiveState(string profileID, ChangeProfileStateCommand command)
		{
			// The whole item list is traced on every call, which includes location items even
			// though the text says technologies only.
			string msg = string.Format("ChangeProfileActiveState() for ProfileID: {0}\n\tCurrent Profile Items List (Technologies only):", string.IsNullOrEmpty(profileID) ? "<ID IS NULL OR EMPTY>" : profileID);
			foreach (ProfileItem item in _items)
			{
				msg += "\n\t\t" + item;
			}
			msg += "\n";
			TraceError(msg);
				
			return ChangeProfileActiveState(this[profileID], command);
		}

		public bool ChangeProfileLockedState(ProfileItem targetProfileItem, bool lockState)
		{
			bool result = true;

			if (targetProfileItem == null)
			{
				TraceError("Null value was passed to ChangeProfileLockedState() method by targetProfileItem parameter.");
				result = false;
			}

			// A null item also fails this check and sets result to false. The switch below is
			// reached only when both checks pass.
			if (!_items.Contains(targetProfileItem))
			{
				TraceError("ProfileItem object instance, that was passed to ChangeProfileLockedState() method " +
					"by targetProfileItem parameter, wasn't found in _items list.\n" + 
					"Maybe ProfileItem was previously Deleted. Check UI code!!!");
				result = false;
			}

			if (result)
			{
				switch (targetProfileItem.Group)
				{
					case ProfileGroup.Location:
						// for Location Profile our logic is simple - 
						// if Location is trying to be locked or unlocked we need to 
						// lock or unlock all these technologies which appropriate Profile IDs 
						// are in the Location Profile. In other case
						// lock state will not be applied to the Device Manger UI
						LocationProfile locationProfile = (LocationProfile)targetProfileItem.Profile;
						// A location is locked by locking each of its technology profiles first.
						// The location's own Lock flag is saved only if every one of them
						// succeeded.
						foreach (string techProfileID in locationProfile.TechnologyProfiles)
						{
							ProfileItem profileItem = this[techProfileID];
							if (profileItem != null)
							{
								if (profileItem.Group == ProfileGroup.Location)
									throw new Exception("Invalid ProfileItem group, should be TechnologyProfile insted Location.");
								result &= ChangeProfileLockedState(profileItem, lockState);
							}
							else
							{
								throw new Exception("Location Profile contains Technology Profiles ID that is not present in a ProfilesItem List.");
							}
						}

						if (result)
						{
							bool oldLock = locationProfile.Lock;
							locationProfile.Lock = lockState;
							// The in-memory flag is rolled back when the save fails, so it always
							// matches what was stored.
							if (!LocationProfileController.Instance.SetProfile(locationProfile))
							{
								locationProfile.Lock = oldLock;
								result = false;
							}
						}
						break;

					case ProfileGroup.Wlan:
					case ProfileGroup.Wwan:
					case ProfileGroup.Wan:
						TechnologyProfile techProfile = (TechnologyProfile)targetProfileItem.Profile;

						bool oldState = techProfile.Lock;
						techProfile.Lock = lockState;

						// On a failed save the Lock value is restored, and listeners are told of
						// the change only on success.
						if (!TechnologyProfileController.Instance.SetProfile(techProfile))
						{
							techProfile.Lock = oldState;
							result = false;
						}
						else
						{
							targetProfileItem.InvokePropertiesChanged(techProfile);
							if (ProfilePropertiesChanged != null)
							{
								ProfilePropertiesChanged(targetProfileItem);
							}
						}
						break;
				}
			}

			return result;
		}

		public bool SaveProfile(ProfileItem profileItem)
		{
			return SaveProfile(profileItem.Profile);
		}

		public bool SaveProfile(ParamClass profile)
		{
			if (profile is LocationProfile)
				return LocationProfileController.Instance.SetProfile((LocationProfile)profile);

			if (profile is TechnologyProfile)
				return TechnologyProfileController.Instance.SetProfile((TechnologyProfile)profile);

			return false;
		}

		public bool RemoveProfile(ProfileItem profileItem)
		{
			// --- Removing Location Profile
			if (profileItem.Group == ProfileGroup.Location)
			{
				return LocationProfileController.Instance.DeleteProfile(profileItem.ID);
			}

			// --- Removing Technology Profile
			
			bool result = true;
			
			// Search for all Location Profiles that containing current Technology Profile ID
			// and delete its links from the Location Profile onject and Save it.
			if (profileItem.Group != ProfileGroup.Location)
			{
				LocationProfile lp;
				foreach (ProfileItem item in _items)
				{
					if (item.Group == ProfileGroup.Location)
					{
						lp = (LocationProfile)item.Profile; 
						if (lp.TechnologyProfiles != null)
							if (lp.TechnologyProfiles.Contains(profileItem.ID))
							{
								lp.TechnologyProfiles.Remove(profileItem.ID);
								result &= SaveProfile(item);
							}	// if tech. prof. has been found
					}	// if profile item is a LocationProfile reffered object
				}	// loop to search for profile item in all location profiles
			}

			if (result)
			{
				result &= TechnologyProfileController.Instance.DeleteProfile(profileItem.ID);
			}

			return result;
		}

		#endregion Public Methods and Properties

		#region Generic Interfaces implementation
		
		IEnumerator<ProfileItem> IEnumerable<ProfileItem>.GetEnumerator()
		{
			for (int i = 0; i < this._items.Count; i++)
				yield return this._items[i];
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return ((IEnumerable<ProfileItem>)this).GetEnumerator();
		}

		#endregion Generic Interfaces implementation


		#region Event Handlers

		private void Instance_LocationProfileEvent(object sender, GenericEventArgs<LocationProfileEvent> e)
		{
			bool notify;
			// Runs under the same lock as location activation in ChangeItemActiveState, so service
			// events and user requests do not interleave on location states.
			lock (_lockObject)
			{
				notify = false;

				PelsaTor.Common.SMTraceUtility.Info((int)UiWidget.ApplicationController,
				   String.Format("##### Location Profile Event {0}", e.Message.EventType));

				switch (e.Message.EventType)
				{
					case LocationProfileEventType.Activated:
					case LocationProfileEventType.ActiveLocationChanged:
						notify = OnLocationActivated(e.Message.LocationId);
						break;

					case LocationProfileEventType.Deactivated:
						notify = OnLocationDeactivated(e.Message.LocationId);
						break;
				}

				if (notify && ActiveLocationChanged != null)
					ActiveLocationChanged(this, EventArgs.Empty);
			}
		}


		private bool OnLocationDeactivated(string locationID)
		{
			bool result = false;

			// Make sure that Previous Location Profile ID matches with current profile
			if (locationID == _activeLocationProfileID)
			{
				// Get profile item that just have been Deactivated
				if (ActiveLocationProfileItem != null)
				{
					// Set its state as Inactive
					ActiveLocationProfileItem.InvokeStateChanged(ProfileState.None);
				}
				else
				{
					if (string.IsNullOrEmpty(_activeLocationProfileID))
					{
						SMTraceUtility.Trace((int)UiWidget.ProfileManager,
							"Cannot find Active Location Profile by ID");
					}
					else
					{
						SMTraceUtility.Trace((int)UiWidget.ProfileManager,
							string.Format("Cannot find Active Location Profile by ID ({0})",
							_activeLocationProfileID));
					}
					return result;
				}
			}
			else
			{
				// Location IDs don't match
				if (string.IsNullOrEmpty(_activeLocationProfileID) || string.IsNullOrEmpty(locationID))
				{
					SMTraceUtility.Trace((int)UiWidget.ProfileManager,
						"Active Location Profile ID mismatch");
				}
				else
				{
					SMTraceUtility.Trace((int)UiWidget.ProfileManager,
							string.Format("Active Location Profile ID mismatch between UI ({0}) and Service ({1})",
							_activeLocationProfileID, locationID));
				}
				return result;
			}

			// Reset active location ID and return success
			_activeLocationProfileID = null;
			result = true;

			return result;
		}

		private bool OnLocationActivated(string locationID)
		{
			bool result = false;
			ProfileItem profileItem = this[locationID];

			if (profileItem == null)
			{
				TraceError("Invalid message was received while trying to Activate Location. " +
					"(maybe Global Location activated).");
				return result;
			}

			// Memorize current Active Profile ID and Set its new state
			_activeLocationProfileID = locationID;
			// Only one location may be Active at a time: every other location is reset to None
			// before the target is marked Active.
			foreach (ProfileItem curChecking in _items)
			{
				if (curChecking.Group == ProfileGroup.Location && !curChecking.Equals(profileItem))
					curChecking.InvokeStateChanged(ProfileState.None);
			}

			profileItem.InvokeStateChanged(ProfileState.Active);

			// Everything is fine
			result = true;

			return result;
		}

		/// <summary>
		/// Received a notification from the DAL that we need to show the WAN connection prompt
		/// (when we don't have "Remember Password" turned ON. This helps in case the WAN connection
		/// was attempted from CMConnect() of for SwitchProfile.)
		/// </summary>        
		private void Instance_WANConnectPromptEvent(object sender, GenericEventArgs<WANConnectPrompt> e)
		{            
			// A prompt request coming from the service is routed through the normal Connect path,
			// which shows the prompt when RememberPassword is off.
			if (e != null && e.Message != null)
			{
				ProfileItem profileItem = this[e.Message.TechnologyID];

				if (profileItem != null)
				{
					if (profileItem.Group == ProfileGroup.Wan)
					{
						ChangeProfileActiveState(profileItem,ChangeProfileStateCommand.Connect);
					}
				}
			}
		}

		private void Instance_DeviceStateChanged(object sender, GenericEventArgs<DeviceStateListMessage> e)
		{           
			foreach(BaseDeviceState currDeviceState in e.Message.DeviceStateList)
			{
				// Dispatches on the runtime type name, so a subclass of these device state types
				// matches no case and is ignored.
				switch (currDeviceState.GetType().Name)
				{
					case "WlanDeviceState":
						WlanDeviceStateChanged(currDeviceState as WlanDeviceState);
						break;
					
					case "WwanDeviceState":
						WwanDeviceStateChanged(currDeviceState as WwanDeviceState);
						break;
					
					case "WanDeviceState":
						WanDeviceStateChanged(currDeviceState as WanDeviceState);
						break;
				};
			}
		}

		private void WwanDeviceStateChanged(WwanDeviceState deviceState)
		{
			RawNetWorkDeviceState rawDeviceSate = 
				(RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), deviceState.State.ToString());
			
			// For mobile broadband a device that is not activated is treated like a disconnected
			// one.
			if (!deviceState.Activated || this.IsDeviceDisconnected(rawDeviceSate))
			{
				SetGroupDisconnected(ProfileGroup.Wwan);
				return;
			}

			// Something happens
			ProfileItem profileItem = this[deviceState.Alias];
			// An alias that matches no profile gives a null item. SetItemState still runs, but
			// with no item it only updates group-wide states.
			if (profileItem != null && profileItem.Group != ProfileGroup.Wwan)
			{
				TraceError("Wrong profile type in DeviceStatusChanged Notification for Wwan Technology.");
				return;
			}

			SetItemState(ProfileGroup.Wwan, rawDeviceSate, profileItem);
		}

		private void WlanDeviceStateChanged(WlanDeviceState deviceState)
		{
			RawNetWorkDeviceState rawDeviceSate = 
				(RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), deviceState.State.ToString());
			
			if (IsDeviceDisconnected(rawDeviceSate))
			{
				SetGroupDisconnected(ProfileGroup.Wlan);
				return;
			}

			// Something happens
			ProfileItem profileItem = this[deviceState.Alias];
			if (profileItem != null && profileItem.Group != ProfileGroup.Wlan)
			{
				TraceError("Wrong profile type in DeviceStatusChanged Notification for Wlan Technology.");
				return;
			}

			SetItemState(ProfileGroup.Wlan, rawDeviceSate, profileItem);
		}

		private void WanDeviceStateChanged(WanDeviceState deviceState)
		{
			RawNetWorkDeviceState rawDeviceSate = 
				(RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), deviceState.State.ToString());
			
			if (IsDeviceDisconnected(rawDeviceSate))
			{
				SetGroupDisconnected(ProfileGroup.Wan);
				return;
			}

			// Something happens
			ProfileItem profileItem = this[deviceState.Alias];
			if (profileItem != null && profileItem.Group != ProfileGroup.Wan)
			{
				TraceError("Wrong profile type in DeviceStatusChanged Notification for Wan Technology.");
				return;
			}

			SetItemState(ProfileGroup.Wan, rawDeviceSate, profileItem);
		}

		#endregion Event Handlers

		#region Other Private Methods

		/// <summary>
		/// Every state that cannot carry a connection counts as disconnected, including
		/// transitional ones such as initializing or activating.
		/// </summary>
		private bool IsDeviceDisconnected(RawNetWorkDeviceState rawState)
		{
			return 
				rawState == RawNetWorkDeviceState.STATE_IDLE ||
				rawState == RawNetWorkDeviceState.STATE_NOTFOUND ||
				rawState == RawNetWorkDeviceState.STATE_DISABLED ||
				rawState == RawNetWorkDeviceState.STATE_INITIALIZING ||
				rawState == RawNetWorkDeviceState.STATE_RELEASED ||
				rawState == RawNetWorkDeviceState.STATE_ACTIVATING ||
				rawState == RawNetWorkDeviceState.STATE_ENABLINGRADIO ||
				rawState == RawNetWorkDeviceState.STATE_LOCKED ||
				rawState == RawNetWorkDeviceState.STATE_LINKOFF ||
				rawState == RawNetWorkDeviceState.STATE_RADIOOFF ||
				rawState == RawNetWorkDeviceState.STATE_PINLOCKED ||
				rawState == RawNetWorkDeviceState.STATE_SIMERROR ||
				rawState == RawNetWorkDeviceState.STATE_SIMNOTFOUND ||
				rawState == RawNetWorkDeviceState.STATE_UNACTIVATED ||
				rawState == RawNetWorkDeviceState.STATE_UNMANAGED ||
				rawState == RawNetWorkDeviceState.STATE_NOFIRMWARE ||
				rawState == RawNetWorkDeviceState.STATE_UNKNOWN;
		}

		private bool ChangeItemActiveState(ProfileItem targetProfileItem, ChangeProfileStateCommand command)
		{
			bool result = false;

			switch (targetProfileItem.Group)
			{
				case ProfileGroup.Location:
					lock (_lockObject)
					{
						// Disable active Location Profile 
						// in case if homogeneous global Profile wants to be activated
						if (command == ChangeProfileStateCommand.Activate)
						{
							// Activation is attempted only from None or Deactivating. The target's
							// state is checked again after the call because a service event
							// handled during the call may already have set it Active.
							if (targetProfileItem.State == ProfileState.None ||
								targetProfileItem.State == ProfileState.Deactivating)
							{
								result = 
									LocationProfileController.Instance.ConnectProfile(targetProfileItem.ID);
								if (targetProfileItem.State != ProfileState.Active)
									if (!result)
									{
										if (targetProfileItem.State != ProfileState.Active)
											targetProfileItem.InvokeStateChanged(ProfileState.None);
									}
									else
									{
										// Once the request is accepted, any other Active or
										// Activating location is shown as Deactivating while the
										// target is shown as Activating.
										foreach (ProfileItem item in _items)
										{
											if (item.Group == ProfileGroup.Location &&
												(item.State == ProfileState.Active || item.State == ProfileState.Activating))
											{
												if (item.ID != targetProfileItem.ID)
													item.InvokeStateChanged(ProfileState.Deactivating);
											}
										}
										targetProfileItem.InvokeStateChanged(ProfileState.Activating);
									}
							}
						}
						else if (command == ChangeProfileStateCommand.DeActivate)
						{
							if (targetProfileItem.State == ProfileState.Active ||
								targetProfileItem.State == ProfileState.Activating)
							{
								result = 
									LocationProfileController.Instance.DisconnectProfile(targetProfileItem.ID);
								if (result)
									targetProfileItem.InvokeStateChanged(ProfileState.Deactivating);
							}
						}
						else
							throw new Exception("Invalid change profile state command for Location profile was passed " +
								"to ChangeProfileActiveState method: " + command);
					}
					break;

				case ProfileGroup.Wlan:
				case ProfileGroup.Wwan:
				case ProfileGroup.Wan:
					switch (command)
					{
						// Technology profiles are connected or disconnected, never activated;
						// Activate is rejected with an exception.
						case ChangeProfileStateCommand.Activate:
							throw new Exception("Invalid change profile state command for Technology profile was passed " +
								"to ChangeProfileActiveState method: " + command);

						case ChangeProfileStateCommand.Connect:
							
							//check if Wifi or Wwan is turned off , then throw a message !
							bool radioOn = false;
							bool moradioOn = false;

							// check for WiFi Radio
							if (targetProfileItem.Group == ProfileGroup.Wlan)
							{
								DeviceController.Instance.GetDeviceRadioEnabled(TechnologyType.WiFi, out radioOn);
								// With the radio off, Connect stops here. The radio-off message is
								// shown only when the Ethernet rule did not already show its own
								// message.
								if (!radioOn)
								{
									// Check of ethernet connected and 
									// wifi priority on, most likely user signed in wifi 
									// but settings will disable it
									bool lanPriority = CheckEthernetPriorityRule(ProfileGroup.Wlan);
									if ((!lanPriority) && ShowMessage != null)
									{
										ShowMessage(this, new GenericEventArgs<string>
												("Global_RadioOff"));												
									}
									break;
								}
							}

							// check for Wwan Radio
							if (targetProfileItem.Group == ProfileGroup.Wwan)
							{
								DeviceController.Instance.GetDeviceRadioEnabled(TechnologyType.Mobile, out moradioOn);
								if (!moradioOn)
								{
									// Check of ethernet connected and 
									// wifi priority on, most likely user signed in wifi 
									// but settings will disable it
									bool lanPriority2 = CheckEthernetPriorityRule(ProfileGroup.Wwan);
									if ((!lanPriority2) && ShowMessage != null)
									{
										ShowMessage(this, new GenericEventArgs<string>
												("Global_RadioOff"));												
									}
									break;
								}
							}

							// Check if can switch
							if (!CheckDeviceStateForSwitching(targetProfileItem.Group))
								break;
							else
							{
								// Do we have a profile being connected or disconnected?
								if (targetProfileItem.State == ProfileState.Disconnected ||
									targetProfileItem.State == ProfileState.Disconnecting)
								{
									if (_disconnectNotificationWaitHandle == null)
										this._disconnectNotificationWaitHandle = new AutoResetEvent(false);

									// if the device is not already in idle state then
									// add event handlers on right profile and wait for
									// time out
									if (CheckDeviceIdleAndSetEventHandlers(targetProfileItem.Group) == false)
									{
										// The service disconnects by group name in lower case (for
										// example "wlan"), not by profile ID.
										bool res = TechnologyProfileController.Instance.DisconnectProfile(targetProfileItem.Group.ToString().ToLower());
										if (res)
										{
											targetProfileItem.InvokeStateChanged(ProfileState.Disconnecting);
											result = true;
										}

										// Wait for a few seconds for the device to get into IDLE state
										bool DisconnectedInTime = _disconnectNotificationWaitHandle.WaitOne(
											__disconnectNotificationTimeout, false);

										// Unsubscribe events
										this.UnsubscribeEvents(targetProfileItem.Group);

										// Notication did not reach within the timeout ! Abort further operation
										if (!DisconnectedInTime)
										{
											SMTraceUtility.Trace((int)UiWidget.ProfileManager, "Swtich failed as the connected device did not disconnect. " + this._disconnectNotificationWaitHandle.ToString());
											break;
										}
									}

									// check if we have a WAN profile and remember password turned off
									if ((targetProfileItem.Group == ProfileGroup.Wan) &&
										(((WanTechnologyProfile)targetProfileItem.Profile).RememberPassword == false))
									{
										// show connect prompt before trying to switch profile
										WANConnectPrompt prompt = new WANConnectPrompt();
										prompt.TechnologyID = targetProfileItem.ID;

										// if call back is registered then trigger event
										// cannot be used with Wait handle as this would block the thread
										// which is trying to send us the event
										if (this.WANConnectPromptEvent != null)
										{
											targetProfileItem.InvokeStateChanged(ProfileState.Connecting);

											// for the user to enter credentials
											if (!this.WANConnectPromptEvent(this, new GenericEventArgs<WANConnectPrompt>(prompt)))
											{
												targetProfileItem.InvokeStateChanged(ProfileState.Disconnected);
												result = true;
											}
										}
										break;
									}

									// After we are done with disconnecting - Get the new Profile connected
									// If Ethernet is connected and user selected disabled those technology profiles set setting
									if (CheckEthernetPriorityRule(targetProfileItem.Group))
										return result;
									// Connect
									else
									{
										if (TechnologyProfileController.Instance.ConnectProfile(targetProfileItem.ID))
										{
											targetProfileItem.InvokeStateChanged(ProfileState.Connecting);
											result = true;
										}
									}
								}
							}// Is device idle and ready
							break;

						case ChangeProfileStateCommand.Disconnect:
							// Disconnect all active profiles, related to the same 
							// profile group
							if (targetProfileItem.State == ProfileState.Connected ||
								targetProfileItem.State == ProfileState.Connecting)
							{
								bool toDisconnect = 
									TechnologyProfileController.Instance.DisconnectProfile
									(targetProfileItem.Group.ToString().ToLower());

								if (toDisconnect)
								{
									targetProfileItem.InvokeStateChanged(ProfileState.Disconnecting);
									result = true;
								}
							}
							break;
					}
					break;
			}

			return result;
		}

		// This event is fired when WAN Device has its state changed.
		// We need to check for the Idle state in this case.
		private void _WanStateChanged(object sender, System.EventArgs e)
		{
			// Only the idle state releases the waiting connect. Other state changes are ignored.
			if (DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE)
			{
				// inform thread about the state chnage so that it can continue
				// with the execution
				this._disconnectNotificationWaitHandle.Set();
			}
		}

		private void _WifiStateChanged(object sender, System.EventArgs e)
		{
			if (DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE)
			{
				// inform thread about the state chnage so that it can continue
				// with the execution
				this._disconnectNotificationWaitHandle.Set();
			}
		}

		private void _WWANStateChanged(object sender, System.EventArgs e)
		{
			if (DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE)
			{
				// inform thread about the state chnage so that it can continue
				// with the execution
				this._disconnectNotificationWaitHandle.Set();
			}
		}

		// Check Ethernet connection .Chk if ethernet wired device connected , 
		// if yes check settings if disable wifi or wwan profiles
		// If no disable wlan option msg, else return false wi it is off in settings
		private bool CheckEthernetPriorityRule(ProfileGroup group)
		{
			bool lanconnectstatus = false;
			// For Wan we don't need to check this
			if (group == ProfileGroup.Wan || group == ProfileGroup.Location)
				return lanconnectstatus;

			if (!DeviceController.Instance.LanDevice.Connected)
				return lanconnectstatus;

			// check the settings for disable WiFi and WWan on ethernet detect
			ProgramSettings _settings = SettingsController.GetProgramSettings();
			if (_settings == null)
				return lanconnectstatus;

			if(group == ProfileGroup.Wlan)
			{
				// check if setting is available
				if(_settings.DisableWifiOnLanDetect)
				{
					if (ShowMessage != null)
					{
						// show message for user if the operation is forced
						ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisableWiFiOption_Message"));
					}
					lanconnectstatus = true;
				}
			}
			else if (group == ProfileGroup.Wwan)
			{
				// check if setting is available
				if (_settings.DisableBroadbandOnLanDetect)
				{
					if (ShowMessage != null)
					{
						// show message for user if the operation is forced
						ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisableMobileBroadbandOption_Message"));
					}
					lanconnectstatus = true;
				}
			}
			return lanconnectstatus;
		}
	

		// Before switching to the new profile, we need to make sure that current profile has
		// been disconnected. 
		// However, check to see there is no device state present (i.e., the device is already clear)
		// Scenario's handled here is like say Device is connecting and user wants to switch to a
		// new profile. or user connected but dev only good for reads.
		private bool CheckDeviceStateForSwitching(ProfileGroup group)
		{
			bool deviceIdle = false;
			switch (group)
			{
				case ProfileGroup.Wan:
					// The device counts as ready when it is idle, connected or connecting; for
					// mobile broadband dormant also counts. Any other state blocks the switch and
					// shows a message.
					deviceIdle = DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE || 
						DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTED || 
						DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTING;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectDialUpDevice_BeforeProfileConnect_Message"));
					}
					break;

				case ProfileGroup.Wlan:
					deviceIdle = DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE || 
						DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTED || 
						DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTING;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectWiFiDevice_BeforeProfileConnect_Message"));
					}
					break;

				case ProfileGroup.Wwan:
					deviceIdle = DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE || 
						DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTED || 
						DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_DORMANT || 
						DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTING;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectMobileBroadbandDevice_BeforeProfileConnect_Message"));
					}
					break;
			}

			return deviceIdle;
		}

		/// <summary>
		/// Stricter than CheckDeviceStateForSwitching: only the idle state counts.
		/// </summary>
		private bool CheckDeviceIdleState(ProfileGroup group)
		{
			bool deviceIdle = false;
			switch (group)
			{
				case ProfileGroup.Wan:
					deviceIdle = DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectDialUpDevice_BeforeProfileConnect_Message"));
					}
					break;

				case ProfileGroup.Wlan:
					deviceIdle = DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectWiFiDevice_BeforeProfileConnect_Message"));
					}
					break;

				case ProfileGroup.Wwan:
					deviceIdle = DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;

					if (!deviceIdle && this.ShowMessage != null)
					{
						// show message for user if the operation is forced
						this.ShowMessage(this, new GenericEventArgs<string>
							("ProfileManager_DisconnectMobileBroadbandDevice_BeforeProfileConnect_Message"));
					}
					break;
			}

			return deviceIdle;
		}


		// Return true if the device is in IDLE state. (we need not wait for the notification
		// this case !)
		private bool CheckDeviceIdleAndSetEventHandlers(ProfileGroup group)
		{
			bool deviceIdle = false;
			switch (group)
			{
				case ProfileGroup.Wan:
					deviceIdle =
						DeviceController.Instance.WanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;
					// The handler is attached only when the device is not idle. UnsubscribeEvents
					// removes it afterwards, and removing a handler that was never added does
					// nothing.
					if (!deviceIdle)
						DeviceController.Instance.WanDevice.ConnectedStatusChanged += new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WanStateChanged);

					break;

				case ProfileGroup.Wlan:
					deviceIdle =
						DeviceController.Instance.WlanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;
					if (!deviceIdle)
						DeviceController.Instance.WlanDevice.ConnectedStatusChanged += new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WifiStateChanged);

					break;

				case ProfileGroup.Wwan:
					deviceIdle =
						DeviceController.Instance.WwanDevice.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE;
					if (!deviceIdle)
						DeviceController.Instance.WwanDevice.ConnectedStatusChanged += new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WWANStateChanged);
					break;
			}
			return deviceIdle;
		}

		private void UnsubscribeEvents(ProfileGroup group)
		{
			// Unsubscribe Events
			switch (group)
			{
				case ProfileGroup.Wan:
					DeviceController.Instance.WanDevice.ConnectedStatusChanged -= new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WanStateChanged);
					break;

				case ProfileGroup.Wlan:
					DeviceController.Instance.WlanDevice.ConnectedStatusChanged -= new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WifiStateChanged);
					break;

				case ProfileGroup.Wwan:
					DeviceController.Instance.WwanDevice.ConnectedStatusChanged -= new ConnectionStateChangedEventHandler<ConnectionStateChanged>(this._WWANStateChanged);
					break;
			}
		}
		

		private void SetItemState(ProfileGroup group, RawNetWorkDeviceState rawDeviceSate, ProfileItem profileItem)
		{
			switch (rawDeviceSate)
			{
				case RawNetWorkDeviceState.STATE_SEARCHING:
				case RawNetWorkDeviceState.STATE_CONNECTING:
					if (profileItem != null)
					{
						// When one profile is connecting, every other profile in the same group is
						// marked Disconnected, so at most one per group shows activity.
						profileItem.InvokeStateChanged(ProfileState.Connecting);
						foreach (ProfileItem curChecking in _items)
						{
							if (curChecking.Group == group && !curChecking.Equals(profileItem))
								curChecking.InvokeStateChanged(ProfileState.Disconnected);
						}
					}
					break;

				case RawNetWorkDeviceState.STATE_DISCONNECTING:
					// Init disconnect process for all profiles related to the same group !
					foreach (ProfileItem curChecking in _items)
					{
						if (curChecking.Group == group)
						{
							if (curChecking.State == ProfileState.Connected ||
								curChecking.State == ProfileState.Connecting)
							{
								curChecking.InvokeStateChanged(ProfileState.Disconnecting);
							}
							else
							{
								curChecking.InvokeStateChanged(ProfileState.Disconnected);
							}
						}
					}
					break;

				case RawNetWorkDeviceState.STATE_CONNECTED:
					// Set the device disconnected if required.
					SetGroupDisconnected(group);

					if (profileItem != null)
					{
						profileItem.InvokeStateChanged(ProfileState.Connected);					
					}
					break;

				// Idle and dormant leave the profile states unchanged.
				case RawNetWorkDeviceState.STATE_IDLE:
				case RawNetWorkDeviceState.STATE_DORMANT:
					// No hardware operation, please ;-)
					break;
			}
		}

		private void SetItemConnectedStateById(string profileID)
		{
			ProfileItem profileItem = this[profileID];
			if (profileItem != null)
			{
				profileItem.InvokeStateChanged(ProfileState.Connected);
			}

			else
			{
				SMTraceUtility.Trace((int)UiWidget.ProfileManager,
				   "Cannot find connected profile for ID: " + profileID);
			}
		}

		private void SetGroupDisconnected(ProfileGroup group)
		{
			if (group == ProfileGroup.Location)
				return;
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].Group == group && _items[i].State != ProfileState.Disconnected)
				{
					_items[i].InvokeStateChanged(ProfileState.Disconnected);
				}
			}
		}

		//Must be invoked when technology profile-s Order is being modified
		private int GetOrderIndexOfLastTechProfileInGroup(ProfileGroup groupType)
		{
			int lastOrderIndexInGroup = int.MinValue;
			for (int i = _order.Count - 1; i > -1; i--)
			{
				// Scans the order from the end to find the last position of this group. IDs with
				// no matching item are skipped.
				if (this[_order[i]]!=null && this[_order[i]].Group == groupType)
				{
					lastOrderIndexInGroup = i;
					break;
				}
			}

			// Fallback when the group has no profile in the order yet: use the group ranking in
			// _techGroupOrder and return the index just before the first profile of a later-ranked
			// group. Example: group order [Wlan, Wwan, Wan], order [w1, w2, d1] where w1, w2 are
			// Wlan and d1 is Wan; a new Wwan profile gets index 1, so it is inserted at 2, between
			// w2 and d1. A return of -1 means it goes at the start.
			if (lastOrderIndexInGroup == int.MinValue 
				&& _techGroupOrder != null 
				&& _techGroupOrder.Count > 0)
			{
				Dictionary<ProfileGroup, int> tmpTechGroupOrder = new Dictionary<ProfileGroup, int>();
				for(int i=0; i < _techGroupOrder.Count; ++i)
				{
					tmpTechGroupOrder.Add(_techGroupOrder[i], i);
				}

				for(int i =0; i < _order.Count; ++i)
				{
					// this[_order[i]] is dereferenced without a null check, so every ID in _order
					// must resolve to an item.
					if ( tmpTechGroupOrder.ContainsKey(groupType) 
						&& tmpTechGroupOrder.ContainsKey(this[_order[i]].Group)
						&& tmpTechGroupOrder[groupType] < tmpTechGroupOrder[this[_order[i]].Group])
					{
						return i - 1;
					}
				}
			}
			// Returns int.MinValue when neither the order nor the group ranking gives a place; the
			// caller then appends to the end.
			return lastOrderIndexInGroup;
		}

		private void OnTechnologyProfileSaved(object sender, EntityChangedEventArgs<TechnologyProfile> e)
		{
			// Means item has been added to database
			if (e.OriginalEntity == null)
			{
				ProfileItem profileItem = new ProfileItem(e.NewEntity);
				if (profileItem.Group == ProfileGroup.Location)
					throw new Exception("Invalid ProfileItem Group was returned by TechnologyProfileController " +
						"during processing OnTechnologyProfileSaved controller event.");

				_items.Add(profileItem);
				if (ProfileAdded != null)
					ProfileAdded(profileItem);

				// PLEASE NOTE THAT ORDER OF PROFILES MATTERS

				// So we have created new profile with a group of technology and 
				// should add it into the ORDER list, next to the other profiles
				// of the same group.
				if (!_order.Contains(profileItem.ID))
				{
					// Here we add new profle in the order list.
					// For inserting index position we call method
					// which returns appropriate index coresponding to 
					// the latest element that has same technology as 
					// newly created one.

					int index = GetOrderIndexOfLastTechProfileInGroup(profileItem.Group);

					// In case if there is no profile that has same technology, 
					// in the order list
					// the place of the new one is depends on value 
					// that is returned from method in previous step

					if (index == int.MinValue)
					{
						// No place was found for the group, so we just add to list

						_order.Add(profileItem.ID);
					}
					else if (index < 0)
					{
						// The group of the new profile goes before all other groups
						// so we add it at the beginning

						_order.Insert(0, profileItem.ID);
					}
					else
					{
						// Just add after the previous group 
						// and before next group which contains different technology.
						_order.Insert(index + 1, profileItem.ID);
					}

					// Commit modifications
					SaveOrder();
					LogOrder();
				}
				else
				{
					string msg = "Duplicate Technology Profile ID in the Order List: " + profileItem.ID;
					SMTraceUtility.Trace((int)UiWidget.ProfileManager, msg);
				}
			}
			// In other case item has been modified
			else // e.OriginalEntity != null
			{
				ProfileItem profileItem = this[e.OriginalEntity.ID];

				if (profileItem == null)
					throw new Exception("ProfileItem Not Found during processing " +
						"OnTechnologyProfileSaved controller event.");
				if (profileItem.Group == ProfileGroup.Location)
					throw new Exception("Wrong target ProfileItem Group (Location) was detected during " +
						"processing OnTechnologyProfileSaved controller event.");

				profileItem.InvokePropertiesChanged(e.NewEntity);
				if (ProfilePropertiesChanged != null)
					ProfilePropertiesChanged(profileItem);
			}
		}

		private void OnLocationProfileSaved(object sender, EntityChangedEventArgs<LocationProfile> e)
		{
			// Means item has been added to database
			if (e.OriginalEntity == null)
			{
				ProfileItem profileItem = new ProfileItem(e.NewEntity);
				if (profileItem.Group != ProfileGroup.Location)
					throw new Exception("Invalid ProfileItem Group was returned by LocationProfileController " +
						"during processing OnProfileSaved controller event.");

				_items.Add(profileItem);
				if (ProfileAdded != null)
					ProfileAdded(profileItem);
			}
			// Item has been modified
			else // e.OriginalEntity != null
			{
				ProfileItem profileItem = this[e.OriginalEntity.ID];

				if (profileItem == null)
					throw new Exception("ProfileItem wasn't found during processing " +
						"OnLocationProfileSaved controller event.");
				if (profileItem.Group != ProfileGroup.Location)
					throw new Exception("Wrong target ProfileItem Group (Technology) was detected during " +
						"processing OnLocationProfileSaved controller event.");

				profileItem.InvokePropertiesChanged(e.NewEntity);
				if (ProfilePropertiesChanged != null)
					ProfilePropertiesChanged(profileItem);
			}
		}

		private void Instance_ProfileDeleted(object sender, ProfileActionEventArgs e)
		{
			// try to find profile in an items list
			ProfileItem profileItem = this[e.ProfileId];
			if (profileItem == null)
			{
				TraceError("ProfileItem was not found during processing OnProfileDeleted controller event.");
				return;
			}

			// remove from the items list
			_items.Remove(profileItem);
			if (ProfileRemoved != null)
				ProfileRemoved(profileItem);

			// skip the rest something in case if profile was location type
			// or no need to try to modify profile order list
			if (profileItem.Group == ProfileGroup.Location)
				return;

			if (_order.Contains(profileItem.ID))
			{
				// Technology IDs are removed from the order and the shortened order is sent back.
				// Location IDs are never in the order list.
				_order.Remove(profileItem.ID);

				// save the new order
				SaveOrder();
			}
			else
				TraceError("Profile ID was not found in TechProfilesOrder list during processing OnProfileDeleted controller event.");
		}

		private List<string> GetTechnologyProfileOrder()
		{
			SMApplicationMessage srvResponse;
			var status = ApplicationController.Instance.SendRequest(string.Empty, ProfileAction.GET_ORDER, out srvResponse);
			// Any failure, or a missing list, yields an empty order. InvalidateOrder then rebuilds
			// it from _items.
			if (status == CommandStatus.SUCCESS && srvResponse != null && srvResponse.Result.code == 0)
			{
				ProfileOrder order = srvResponse.Param as ProfileOrder;

				if (order != null && order.SortedList != null)
				{   
					
					_techGroupOrder.Clear();
					foreach (string techId in order.SortedList)
					{
						// Builds the group ranking from the first appearance of each group in the
						// stored order.
						if((this[techId]!=null) && !_techGroupOrder.Contains(this[techId].Group))
							_techGroupOrder.Add(this[techId].Group);
					}
					return order.SortedList;					
				}
			}
			else
			{
				TraceError("Faild to get TechnologyProfile Order from Service." +
					"\nEmpty List is going to be returned to future TechnologyProfileOrder property callers.");
			}

			return new List<string>(); 
		}

		private bool SetTechnologyProfileOrder(List<string> order)
		{
			// Create param class
			ProfileOrder profileOrder = new ProfileOrder();
			profileOrder.LocationProfile = string.Empty;
			profileOrder.SortedList = order;

			// Send message
			return (ApplicationController.Instance.SetParam(ProfileAction.SET_ORDER, profileOrder) == CommandStatus.SUCCESS);
		}

		private int GetTechnologyProfileItemsCount()
		{
			int count = 0;
			foreach(ProfileItem pi in _items)
				if (pi.Group != ProfileGroup.Location)
					count += 1;

			return count;
		}

		// For common use
		private void SaveOrder()
		{
			if (SetTechnologyProfileOrder(_order))
			{
				if (TechnologyProfileOrderChanged != null)
					TechnologyProfileOrderChanged(_order);
			}
			else
			{
				TraceError("Faild to send TechnologyProfile Order to Service.\nPlease try to fix this stuff! In other case it could cause a lot of INCORRECT FUNCTIONALITY BUGS!");
			}
		}
		
		private void InvalidateOrder()
		{
			bool modified = false;

			// Collect all technology profiles IDs
			foreach (ProfileItem item in _items)
			{
				// First appends every loaded ID that the stored order lacks, then drops IDs with
				// no loaded profile. The result holds exactly the known technology IDs.
				if (!_order.Contains(item.ID))
				{
					_order.Add(item.ID);
					modified = true;
				}
			}

			// Check all profiles from a profile list that must exists
			List<string> unexistProfileList = new List<string>(4);
			foreach (string profileId in _order)
			{
				if (this[profileId] == null)
					unexistProfileList.Add(profileId);
			}

			if (unexistProfileList.Count > 0)
			{
				modified = true;

				// remove all invalid links
				foreach (string profileId in unexistProfileList)
				{
					_order.Remove(profileId);
				}
			}

			if (modified)
			{
				// The result of this send is not checked, so on failure the service keeps its old
				// order while _order holds the rebuilt one.
				SetTechnologyProfileOrder(_order);
			}
		}

		private void GetAllLocations()
		{
			LocationProfileController locCtrl = LocationProfileController.Instance;
			foreach (LocationProfile curProfile in locCtrl.GetProfileList())
			{
				// The "_default_" location is skipped and never gets a ProfileItem.
				if (curProfile.ID == "_default_")
					continue;	// Global location is not user-defined location profile ;-)

				if (!curProfile.Global)
				{
					bool modified = false;

					// Check for obsolete links to technologies
					for (int i = 0; i < curProfile.TechnologyProfiles.Count; i++)
					{
						if (TechnologyProfileController.Instance.GetProfile(curProfile.TechnologyProfiles[i]) == null)
						{
							curProfile.TechnologyProfiles.RemoveAt(i); i--;
							modified = true;
						}
					}

					// if obsolete links were removed - save the profile
					if (modified)
						locCtrl.SetProfile(curProfile);

				}

				_items.Add(new ProfileItem(curProfile));
			}
		}

		private void GetAllTechnologies()
		{
			foreach (TechnologyProfile item in TechnologyProfileController.Instance.GetProfileList())
			{
				switch (item.Type)
				{
					// Only wired (NONE), WiFi and Mobile profiles are loaded; other technology
					// types never get a ProfileItem.
					case TechnologyType.NONE:	// rule for wired
					case TechnologyType.WiFi:
					case TechnologyType.Mobile:
						_items.Add(new ProfileItem(item));
						break;
				}
			}
		}

		private void DefineActiveLocation()
		{
			string[] listActvProf = LocationProfileController.Instance.GetActiveProfileList();

			// The service may report at most one active location; more than one is treated as a
			// fatal inconsistency.
			if (listActvProf.Length > 1)
				throw new Exception("LocationProfileController failed. Active Location Profile wasn't found, " +
					"List is incorrect.");

			else if (listActvProf.Length == 1 && listActvProf[0] != "_default_")
			{
				ProfileItem curProfileItem = this[listActvProf[0]];
				if (curProfileItem == null)
					throw new Exception("LocationProfileController failed. Active Location Profile ID wasn't found " +
						"in Profile Manager items list.");
				
				// Set all Locations to none-selected state
				// except active one which must be marked as activated
				foreach (ProfileItem item in _items)
				{
					if (item.Group == ProfileGroup.Location)
						curProfileItem.InvokeStateChanged(ProfileState.None);
				}

				curProfileItem.InvokeStateChanged(ProfileState.Active);
				_activeLocationProfileID = curProfileItem.ID;
			}
		}
		
		// This call determines whether on a profile is connected when 
		// the service is restarted
		// This helps populate the UI properly at startup
		private void DefineConnectedTechnologies()
		{
			// For each present device with an active alias, the group is cleared and that alias is
			// marked Connected. Mobile broadband also needs signal and an unblocked, unlocked SIM.
			if (DeviceController.Instance.WlanDevice.Present 
				&& DeviceController.Instance.WlanDevice.ActiveProfileAlias != null)
			{
				SetGroupDisconnected(ProfileGroup.Wlan);
				SetItemConnectedStateById(DeviceController.Instance.WlanDevice.ActiveProfileAlias);
			}

			if (DeviceController.Instance.WwanDevice.Present
					&& DeviceController.Instance.WwanDevice.SignalOn
					&& !DeviceController.Instance.WwanDevice.SIMBlocked
					&& !DeviceController.Instance.WwanDevice.SIMLocked
					&& DeviceController.Instance.WwanDevice.ActiveProfileAlias != null)
			{
				SetGroupDisconnected(ProfileGroup.Wwan);
				SetItemConnectedStateById(DeviceController.Instance.WwanDevice.ActiveProfileAlias);
			}

			if (DeviceController.Instance.WanDevice.Present 
				&& DeviceController.Instance.WanDevice.ActiveProfileAlias != null)
			{
				SetGroupDisconnected(ProfileGroup.Wan);
				SetItemConnectedStateById(DeviceController.Instance.WanDevice.ActiveProfileAlias);
			} 
		}

		#endregion Other Private Methods

		#region Logging Methods
		void TraceError(string message)
		{
			SMTraceUtility.Trace((int)UiWidget.ProfileManager, "UI ProfileManager: " + message);
		}

		void ProfileManager_ProfileRemoved(ProfileItem profileItem)
		{
			// The + runs before ??, so the result is never null and the fallback text never
			// appears.
			TraceError("Profile Removed: " + profileItem ?? "<TARGET IS NULL>");
		}

		void ProfileManager_ProfileAdded(ProfileItem profileItem)
		{
			TraceError("Profile Added: " + profileItem ?? "<TARGET IS NULL>");
		}

		void LogOrder()
		{
			// Log the new profile order
			StringBuilder orderList = new StringBuilder();
			foreach (string id in _order)
			{
				foreach (ProfileItem item in _items)
				{
					if (item.ID == id)
					{
						orderList.Append(string.Format("'{0}'({1}),", item.ID, item.Group));
						break;
					}
				}
			}
			PelsaTor.Common.SMTraceUtility.Info((int)UiWidget.ProfileManager,
				string.Format("Profile Order: {0}", orderList));
		}
		#endregion Logging Methods
	}

}
