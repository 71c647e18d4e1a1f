/*
 * Keeps a cached device state and hardware-details object for one device technology in step with a
 * device service reached through a communicator. Initialization asks the service for the current
 * state and then the hardware details. Later updates come from service notifications, a re-query
 * after power resume, or subclass calls that set state members by name through reflection. Each
 * accepted change is copied into _deviceState, may refresh hardware details when the physical
 * state moves into a removed or disconnected state, and then raises DeviceStateChanged and, when
 * the physical State differs, the two physical-state events. Subclasses supply the state object
 * type, extra subscriptions, and optional coercion and post-change hooks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PelsaTor.Business.Communication;
using PelsaTor.Common;
using PelsaTor.Presentation;
using Microsoft.Win32;

namespace PelsaTor.Business.Controllers
{
	public abstract class DeviceController : Controller, IDeviceProperties, IDisposable
	{
		#region Private data and methods

		#region Fields

		/// <summary>
		/// Set in the finally block of Dispose(bool), so a second Dispose call does nothing even if
		/// the first one threw.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Picks which device the service requests ask about and which concrete state type
		/// ExtractDeviceState accepts; it stays at its default when the parameterless constructor
		/// is used alone.
		/// </summary>
		private readonly TechnologyType _technology;

		/// <summary>
		/// Cached state; the update paths store copies here, not the caller's object, so later
		/// changes to the caller's instance don't leak in.
		/// </summary>
		protected BaseDeviceState _deviceState;

		private DeviceInfo _deviceInfo;

		/// <summary>
		/// Backs Present and Enabled and is disposed in Close; it is created only by the technology
		/// constructor.
		/// </summary>
		private readonly CommonDeviceProperties _baseFeatures;

		/// <summary>
		/// Guards updates of _deviceState; UpdateDeviceStateFields and UpdateDeviceStateField hold
		/// it while they run hardware refresh and raise events, so handlers run under this lock.
		/// </summary>
		private readonly object _deviceStateLock = new object();
		/// <summary>
		/// Guards reads and writes of _deviceInfo; UpdateHardwareDetails raises DeviceInfoChanged
		/// only after releasing it.
		/// </summary>
		private readonly object _deviceInfoLock = new object();

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Hands the base Controller the communicator from CommunicationManager; all SendRequest
		/// calls in this class go through it.
		/// </summary>
		internal DeviceController() : base(CommunicationManager.GetCommunicator())
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor so the communicator is set before
		/// CommonDeviceProperties is built with this instance.
		/// </summary>
		internal DeviceController(TechnologyType technologyType)
			: this()
		{
			_technology = technologyType;
			_baseFeatures = new CommonDeviceProperties(this);
		}

		~DeviceController()
		{
			// Passes false so Close, and with it the disposal of _baseFeatures, is skipped on the
			// finalizer thread.
			Dispose(false);
		}

		#endregion

		#region Abstract methods that must be implemented by the inheritors

		/// <summary>
		/// Returned list is appended to the two common message types; returning null is allowed and
		/// adds nothing.
		/// </summary>
		protected abstract List<MessageType> SubscribeForNotifications();

		/// <summary>
		/// Used to create the state lazily when the DeviceState getter or a field update finds
		/// _deviceState null.
		/// </summary>
		protected abstract BaseDeviceState CreateNewDeviceStateObject();

		#endregion

		#region Events

		/// <summary>
		/// Protected backing fields let subclasses raise the events directly; the public events
		/// below only add and remove handlers here.
		/// </summary>
		protected EventHandler<DeviceStateChangedEventArgs> _deviceStateChanged;

		protected GenericEventHandler<EventArgs> _physicalStateChanged;

		protected GenericEventHandler<DeviceStateTransitPair> _physicalStateUpdated;

		#endregion

		#region Virtual filed/property access methods

		public virtual DeviceInfo DeviceInfo
		{
			get
			{
				// Locking makes the read wait for an in-progress swap in UpdateHardwareDetails.
				lock (_deviceInfoLock)
				{
					return _deviceInfo;
				}
			}
		}

		#endregion

		#region Other virtual methods

		/// <summary>
		/// State is loaded first; when no state was held before, UpdateDeviceState has no previous
		/// state to compare and never calls UpdateHardwareDetails itself, so the explicit call
		/// follows.
		/// </summary>
		protected override void OnInitialize()
		{
			InitState();
			UpdateHardwareDetails();
		}

		protected override void SubscribeForEvents()
		{
			// SystemEvents is static, so this handler keeps the controller reachable until
			// UnscribeFromEvents removes it.
			SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
		}


		protected override void UnscribeFromEvents()
		{
			SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
		}

		/// <summary>
		/// Sealed so every subclass gets the common service-state and device-state notifications;
		/// it adds only its own through SubscribeForNotifications, and duplicates are not removed.
		/// </summary>
		protected sealed override List<MessageType> GetSupportedNotifications()
		{
			var notificationsList = new List<MessageType>
			                        {
			                        	MessageType.S2App_Notification_ServiceState,
			                        	// Mended: the state notification that ProcessServiceNotification handles was not subscribed.
			                        	MessageType.NetworkDeviceStateNotification
			                        };

			List<MessageType> deviceSpecificSubscriptions = SubscribeForNotifications();
			if (deviceSpecificSubscriptions != null) notificationsList.AddRange(deviceSpecificSubscriptions);

			return notificationsList;
		}

		#endregion

		#region Disposing

		/// <summary>
		/// Performs clean up actions.
		/// </summary>
		public void Dispose()
		{
			// Disposal goes through the shared Dispose(bool) path with disposing true, so Close
			// runs.
			Dispose(true);
		}

		/// <summary>
		/// Performs clean up actions.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// Guard so cleanup runs once; exceptions from Close are traced and rethrown, but the
			// finally block still marks the object disposed.
			if (!_disposed)
			{
				try
				{
					if (disposing)
					{
						Close();
					}
				}
				catch (Exception exception)
				{
					SMTraceUtility.Trace(TraceLevel.Critical, exception);
					throw;
				}
				finally
				{
					// Runs on both paths, so after an explicit Dispose the finalizer is not queued
					// again.
					GC.SuppressFinalize(this);
					_disposed = true;
				}
			}
		}

		protected override void Close()
		{
			_baseFeatures.Dispose();
		}

		#endregion

		#region Device Properties

		/// <summary>
		/// Present and Enabled both read from _baseFeatures rather than from _deviceState.
		/// </summary>
		public virtual bool Present
		{
			get
			{
				return _baseFeatures.Present;
			}
		}

		public virtual bool Enabled
		{
			get
			{
				return _baseFeatures.Enabled;
			}
		}

		public TechnologyType TechnologyType
		{
			get
			{
				return _technology;
			}
		}

		/// <summary>
		/// Gets proper device state (wlanState/wanState/lanState/gpsState or whatever else)
		/// depending of which technology DeviceController class instance was initialized for.
		/// </summary>
		public BaseDeviceState DeviceState
		{
			get
			{
        SMTraceUtility.Info(TraceLevel.Trace, string.Format("[DEVICE STATE] : About to enter lock to get state"));

        {
          // The state is created lazily so callers never receive null, even before the first
          // service reply arrives.
          if (_deviceState == null) _deviceState = CreateNewDeviceStateObject();

          SMTraceUtility.Trace(TraceLevel.Trace, "[DEVICE STATE] : Got Device State - " + _deviceState.StateDesc);
          return _deviceState;
        }
			}
		}

		public void UpdateHardwareDetails()
		{
			SMApplicationMessage reply;
			// Asks the service for hardware details of this technology; any status other than
			// Completed leaves _deviceInfo unchanged.
			CommandStatus disasterStatus = SendRequest(TechnologyType.ToString(), ProfileAction.GetDeviceHardwareDetails, out reply);
			if (disasterStatus != CommandStatus.Completed)
			{
				SMTraceUtility.Info(TraceLevel.Verbose, string.Format("\nDEVICE CONTROLLER\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "Cannot get Device Hardware Details."));
				return;
			}

			if (reply == null)
			{
				SMTraceUtility.Info(TraceLevel.Info, "DeviceContoller;UpdateHardwareDetails;message == null;return");
				return;
			}

			if (reply.Params.Count > 0)
			{
				// Only the first parameter is read; if it is not a DeviceInfo, newInfo becomes
				// null, which clears a non-null _deviceInfo.
				DeviceInfo newInfo = reply.Params[0] as DeviceInfo;


				if (_deviceInfo == null && newInfo == null)
				{
					SMTraceUtility.Info(TraceLevel.Info, "DeviceContoller;UpdateHardwareDetails;_deviceInfo == null && newInfo == null; return");
					return;
				}

				// Cheap check without the lock so an unchanged reply takes no lock; the same test
				// is repeated inside the lock in case another thread stored the new value
				// meanwhile.
				if (_deviceInfo == null && newInfo != null ||
				    _deviceInfo != null && newInfo == null ||
				    !_deviceInfo.Equals(newInfo))
				{
					bool invoke = false;

					lock (_deviceInfoLock)
					{
						if (_deviceInfo == null && newInfo != null ||
						    _deviceInfo != null && newInfo == null ||
						    !_deviceInfo.Equals(newInfo))
						{
							_deviceInfo = newInfo;
							invoke = true;
						}
					}

					// Raised only by the thread that actually swapped the value, so one change
					// produces one event.
					if (invoke && _deviceInfoChanged != null) _deviceInfoChanged(this, EventArgs.Empty);
				}
			}
			else
			{
				SMTraceUtility.Info(TraceLevel.Info, "DeviceContoller;UpdateHardwareDetails;message.Params.Count=0");
			}
		}

    /// <summary>
    /// Handlers receive both the previous and new state; the previous one is null on the first
    /// update.
    /// </summary>
    public event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged
		{
			add
			{
				_deviceStateChanged += value;
			}
			remove
			{
				_deviceStateChanged -= value;
			}
		}


		public event GenericEventHandler<EventArgs> PhysicalStateChanged
		{
			add
			{
				_physicalStateChanged += value;
			}
			remove
			{
				_physicalStateChanged -= value;
			}
		}

		public event GenericEventHandler<DeviceStateTransitPair> PhysicalStateUpdated
		{
			add
			{
				_physicalStateUpdated += value;
			}
			remove
			{
				_physicalStateUpdated -= value;
			}
		}

		#endregion

		#region methods for update state helping

        /// <summary>
        /// Refreshes the device state after the system resumes.
        /// </summary>
		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			// After resume the cached state may be stale, so it is re-queried; a failed query
			// returns null, which UpdateDeviceState ignores.
			if (e.Mode == PowerModes.Resume)
				UpdateDeviceState(GetDeviceStateFromCommunicator());
		}

		/// <summary>
		/// Updates current device state according to the state updated on SM Device Service side for the appropriate technology (see _technology field).
		/// Processes both Device State Notification and Response messages (_technology must be specified in them).
		/// No Power Management.
		/// </summary>
		/// <param name="newState">Device state.</param>
		protected void UpdateDeviceState(BaseDeviceState newState)
		{
			// Serializes whole-state updates with the field-update methods, which take the same
			// lock.
			lock (_deviceStateLock)
			{
				UpdateDeviceState(newState, true);
			}
		}

		private void LogUpdateDeviceState(TraceLevel traceLevel, string notes, BaseDeviceState oldState, BaseDeviceState newState)
		{
			LogUpdateDeviceState(traceLevel, notes, oldState, newState, false);
		}

		/// <summary>
		/// True routes the line through SMTraceUtility.Trace, false through Info; both print
		/// "[Type][notes]: 'old' =&gt; 'new'", with null shown as the word null.
		/// </summary>
		private void LogUpdateDeviceState(TraceLevel traceLevel, string notes, BaseDeviceState oldState, BaseDeviceState newState, bool isIncludingCallStack)
		{
		  if (isIncludingCallStack)
		  {
		    SMTraceUtility.Trace(
          traceLevel,
          string.Format(
            "[{0}][{1}]: '{2}' => '{3}'",
            GetType().Name,
            notes,
            oldState == null ? "null" : oldState.StateDesc,
            newState == null ? "null" : newState.StateDesc));
		  }
		  else
		  {
        SMTraceUtility.Info(
          traceLevel,
          string.Format(
            "[{0}][{1}]: '{2}' => '{3}'",
            GetType().Name,
            notes,
            oldState == null ? "null" : oldState.StateDesc,
            newState == null ? "null" : newState.StateDesc));
		  }

		}

		/// <summary>
		/// Both null gives false, exactly one null gives true, otherwise the State values are
		/// compared; e.g. DevicePresent to DeviceRemoved gives true.
		/// </summary>
		private static bool IsPhysicalStateChanged(BaseDeviceState newState, BaseDeviceState previousState)
		{
			bool isPhysicalStateChanged = false;

		  if (!(newState == null && previousState == null))
		  {
		    if ((newState != null && previousState == null) ||
          (newState == null && previousState != null) ||
          (newState.State != previousState.State))
		    {
		      isPhysicalStateChanged = true;
		    }		    
		  }

		  return isPhysicalStateChanged;
		} 

    /// <summary>
    /// Takes no lock of its own; the one-argument overload wraps it in _deviceStateLock.
    /// </summary>
    protected void UpdateDeviceState(BaseDeviceState newState, bool fireEvent)
		{		  
      if (newState == null)
      {
        return;
      }
      LogUpdateDeviceState(TraceLevel.Info, "Entering", _deviceState, newState);

      // Lets a subclass replace the incoming state through the ref parameter or return false to
      // drop it entirely.
      if (!CoerceDeviceState(ref newState))
		  {
        return;
      }

      LogUpdateDeviceState(TraceLevel.Info, "Coerced", _deviceState, newState);
      
		  BaseDeviceState previousState = null;
			// An incoming state equal to the cached one ends here without events or the
			// OnDeviceStateChanged hook.
			if (_deviceState != null && _deviceState.Equals(newState)) return;

      if (_deviceState != null)
      {
        // Snapshot taken before the overwrite so the events and the hook can report the old state.
        previousState = _deviceState.Copy();
      }
		  
      LogUpdateDeviceState(TraceLevel.Info, "Updating", _deviceState, newState);
			_deviceState = newState.Copy();

      LogUpdateDeviceState(TraceLevel.Info, "Notifying", previousState, newState);
		  if (previousState != null)
		  {				
        // Skipped on the first state, since there is nothing to compare the transition against.
        if (IsHardwareDetailsInvalidated(previousState.State, newState.State)) UpdateHardwareDetails();
      }

			if (fireEvent)
			{
				NotifyAboutDeviceStateChange(newState, previousState);
			}

      LogUpdateDeviceState(TraceLevel.Info, "Calling OnDeviceStateChanged", previousState, newState);
			// Called whether or not fireEvent is set, so subclasses see every accepted change.
			OnDeviceStateChanged(newState, previousState);

      LogUpdateDeviceState(TraceLevel.Info, "Exiting", previousState, newState);
		}

		/// <summary>
		/// Hook run after the state is stored and events are raised; the default does nothing.
		/// </summary>
		protected virtual void OnDeviceStateChanged(BaseDeviceState newState, BaseDeviceState previousState)
		{
		}

		internal void UpdateDeviceStateFields(Dictionary<string, object> fieldValues)
		{
			UpdateDeviceStateFields(fieldValues, true);
		}

		/// <summary>
		/// Each key names a public field or property of the concrete state type; a field is tried
		/// first, then a property, and unknown keys are traced and skipped.
		/// </summary>
		protected void UpdateDeviceStateFields(Dictionary<string, object> fieldValues, bool fireEvent)
		{
			BaseDeviceState previousState = null;
      BaseDeviceState newState = null;
      
      lock (_deviceStateLock)
			{
				if (_deviceState == null)
				{
					_deviceState = CreateNewDeviceStateObject();
				}
				else
				{
					previousState = _deviceState.Copy();
				}

				Type deviceStateObjectType = _deviceState.GetType();

				foreach (KeyValuePair<string, object> pair in fieldValues)
				{
					FieldInfo fi = deviceStateObjectType.GetField(pair.Key);

					if (fi != null)
					{
						// SetValue throws if the value cannot be assigned to the member type,
						// leaving earlier keys applied and the rest not.
						fi.SetValue(_deviceState, pair.Value);

						SMTraceUtility.Info(TraceLevel.Info,
											  string.Format("DeviceContoller;UpdateDeviceStateFields;[DEVICE STATE] : UpdateDeviceStateFields -> set {0} = {1}", pair.Key, pair.Value));
					}
					else
					{
  				  PropertyInfo pi = deviceStateObjectType.GetProperty(pair.Key);

						if (pi == null)
						{
							string message = string.Format(
								"Cannot find field or property '{0}' in the device state type '{1}'", pair.Key,
								deviceStateObjectType);
							SMTraceUtility.Trace(TraceLevel.Verbose, "DeviceContoller;UpdateDeviceStateFields;" + message);
							continue;
						}

            pi.SetValue(_deviceState, pair.Value, null);

            SMTraceUtility.Info(TraceLevel.Info,
                          string.Format("DeviceContoller;UpdateDeviceStateFields;[DEVICE STATE] : UpdateDeviceStateFields -> set {0} = {1}", pair.Key, pair.Value));
					}
				}

				// A copy is handed to handlers so they cannot change the cached state.
				newState = _deviceState.Copy();

				if (previousState != null && IsHardwareDetailsInvalidated(previousState.State, newState.State))
				{
          SMTraceUtility.Info(TraceLevel.Info,
                        string.Format(
                          "DeviceContoller;UpdateDeviceStateFields;Called UpdateHardwareDetails;previousState={0};newState={1}",
                          previousState.State, newState.State));
				  UpdateHardwareDetails();
				}
        else
        {
          SMTraceUtility.Info(TraceLevel.Info,
                        string.Format("DeviceContoller;UpdateDeviceStateFields;does not call UpdateHardwareDetails"));
        }

        // With fireEvent true the notification always fires; with false it fires on the first
        // state or when the previous snapshot differs from the current state.
        if ((previousState == null) || 
        !previousState.Equals(DeviceState) || 
        fireEvent)
					NotifyAboutDeviceStateChange(newState, previousState);
			}
		}

		protected void UpdateDeviceStateField(string fieldName, object value)
		{
			UpdateDeviceStateField(fieldName, value, true);
		}

		/// <summary>
		/// Single-member form of UpdateDeviceStateFields; a name matching neither field nor
		/// property is traced and the state left as it was.
		/// </summary>
		protected void UpdateDeviceStateField(string fieldName, object value, bool fireEvent)
		{
			BaseDeviceState previousState = null;
      BaseDeviceState newState = null;
			lock (_deviceStateLock)
			{
				if (_deviceState == null)
				{
					_deviceState = CreateNewDeviceStateObject();
				}
				else
				{
					previousState = _deviceState.Copy();
				}

				FieldInfo fi = _deviceState.GetType().GetField(fieldName);

			  if (fi != null)
			  {
			    fi.SetValue(_deviceState, value);
			  }
        else
			  {
          PropertyInfo pi = _deviceState.GetType().GetProperty(fieldName);

			    if (pi == null)
			    {
			      SMTraceUtility.Trace(TraceLevel.Verbose,
			                           string.Format("Couldn't find field '{0}' in the device state type '{1}'", fieldName, _deviceState.GetType()));
			    }
			    else
			    {
			      pi.SetValue(_deviceState, value, null);
			    }
			  }
        
				newState = _deviceState.Copy();

				if (previousState != null && newState != null && IsHardwareDetailsInvalidated(previousState.State, newState.State)) UpdateHardwareDetails();
        // Same rule as the multi-field version: fireEvent true always notifies; false notifies
        // only on the first state or an actual change.
        if ((previousState == null) ||
          !previousState.Equals(newState) ||
          fireEvent)
            NotifyAboutDeviceStateChange(newState, previousState);
			}
		}

		#endregion

		#region abstract, virtual, internal
		/// <summary>
		/// Default accepts the incoming state unchanged.
		/// </summary>
		protected virtual bool CoerceDeviceState(ref BaseDeviceState newState)
		{
			return true;
		}

		/// <summary>
		/// Raised for every service notification before it is examined, including types this class
		/// does not handle itself.
		/// </summary>
		internal event EventHandler<ServiceNotificationEventArgs> ServiceNotificationReceived;

    protected EventHandler _deviceInfoChanged;

    public event EventHandler DeviceInfoChanged
		{
			add
			{
				_deviceInfoChanged += value;
			}
			remove
			{
				_deviceInfoChanged -= value;
			}
		}


        /// <summary>
        /// Called when a new message is received from the device service. Processes the message if it represents
        /// a state notification.
        /// </summary>
        /// <param name="notificationMessage">Received state notification.</param>
		protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
		{
		  // Subscribers see the raw message whether or not it carries a device state.
		  if (ServiceNotificationReceived != null) ServiceNotificationReceived(this, new ServiceNotificationEventArgs(notificationMessage));

		  switch (notificationMessage.TypeId)
		  {
			case "NetworkDeviceStateNotification":
					// If no parameter matches this technology's state type, ExtractDeviceState
					// returns null and the update is ignored.
					UpdateDeviceState(ExtractDeviceState(notificationMessage.Params));
					break;
			}
		}

    /// <summary>
    /// True only when the physical state moves into DeviceRemoved, CommunicatorDisconnected or
    /// SMDeviceServiceDisconnected from one of the listed states; e.g. DevicePresent to
    /// DeviceRemoved gives true, DeviceRemoved to DevicePresent gives false, and
    /// CommunicatorDisconnected to SMDeviceServiceDisconnected gives false.
    /// </summary>
    protected bool IsHardwareDetailsInvalidated(PhysicalState initialState, PhysicalState targetState)
		{
		  if (initialState == targetState) return false;
      
		  bool result = false;

		  switch (targetState)
		  {
		    case PhysicalState.DeviceRemoved:
		      switch (initialState)
		      {
		        case PhysicalState.DevicePresent:
		        case PhysicalState.DeviceUnknown:
		        case PhysicalState.CommunicatorDisconnected:
		        case PhysicalState.DeviceDisabled:
		        case PhysicalState.SMDeviceServiceDisconnected:
		          result = true;
		          break;
		      }
		      break;

          case PhysicalState.CommunicatorDisconnected:
          case PhysicalState.SMDeviceServiceDisconnected:
		      switch (initialState)
		      {
            case PhysicalState.DevicePresent:
            case PhysicalState.DeviceUnknown:
            case PhysicalState.DeviceDisabled:
		          result = true;
		          break;
		      }
		      break;
		  }
      return result;
		}

		/// <summary>
		/// Re-queries the service and applies the result under _deviceStateLock; a failed query
		/// leaves the state untouched.
		/// </summary>
		protected void RefreshDeviceState()
		{
      BaseDeviceState newDeviceState = GetDeviceStateFromCommunicator();
      if (newDeviceState != null)
      {
        UpdateDeviceState(newDeviceState);
      }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Maps the technology to its state type and returns the first parameter whose runtime type
		/// is exactly that type; subclasses of it do not match.
		/// </summary>
		private BaseDeviceState ExtractDeviceState(List<ParamClass> list)
		{
			Type wanted = null;
			switch (_technology)
			{
				case TechnologyType.Lan:
					wanted = typeof(LanDeviceState);
					break;
				case TechnologyType.Wan:
					wanted = typeof(WanDeviceState);
					break;
				case TechnologyType.Wlan:
					wanted = typeof(WlanDeviceState);
					break;
				case TechnologyType.Bluetooth:
					wanted = typeof(BluetoothDeviceState);
					break;
                case TechnologyType.Gps:
                    wanted = typeof(GpsDeviceState);
                    break;
			  case TechnologyType.Uwb:
			    wanted = typeof (UWBDeviceState);
                    break;
				case TechnologyType.Wwan:
					wanted = typeof(WwanDeviceState);
					break;
				case TechnologyType.Smartcard:
					wanted = typeof(SmartcardDeviceState);
					break;
			}

			// Technologies with no mapped state type yield null, so their notifications change
			// nothing.
			if (wanted == null) return null;
			
      foreach (ParamClass pc in list)
			{
				// Every parameter must be a BaseDeviceState, because the cast throws otherwise.
				BaseDeviceState state = (BaseDeviceState)pc;
				if (state.GetType().Equals(wanted)) return state;
			}

			return null;
		}

		private void InitState()
		{
		  SMTraceUtility.Info(TraceLevel.Info, string.Format("[{0}] : Initializing device state.", GetType().Name));
		  UpdateDeviceState(GetDeviceStateFromCommunicator());
		}

		/// <summary>
		/// Returns null on a non-Completed status, a missing reply, a nonzero result code or an
		/// empty state list; otherwise it returns the first state in the reply.
		/// </summary>
		private BaseDeviceState GetDeviceStateFromCommunicator()
		{
			try
			{
				string failMessage = "Error in processing request " + ProfileAction.GetDevicesState;
				SMApplicationMessage reply;
				CommandStatus disasterStatus = SendRequest(_technology.ToString(), ProfileAction.GetDevicesState, out reply);
				if (disasterStatus != CommandStatus.Completed)
				{
					SMTraceUtility.Info(TraceLevel.Verbose, string.Format("\nDEVICE MANAGEMENT\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, failMessage + " CommandStatus = " + disasterStatus));
					return null;
				}

				if (reply == null)
				{
					SMTraceUtility.Info(TraceLevel.Verbose, string.Format("\nDEVICE MANAGEMENT\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, failMessage));
					return null;
				}

				if (reply.Result.code != (int)ReturnCode.NoError)
				{
					SMTraceUtility.Info(TraceLevel.Verbose, string.Format("\nDEVICE MANAGEMENT\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, failMessage + " return code = " + reply.Result.code + " return value = " + reply.Result.value));
			  return null;
				}

				if (reply.DeviceStates == null || reply.DeviceStates.Count == 0)
				{
					SMTraceUtility.Info(TraceLevel.Verbose, string.Format("\nDEVICE MANAGEMENT\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, failMessage));
					return null;
				}

				return reply.DeviceStates[0];

			}
			catch (Exception e)
			{
				// Exceptions from the request are traced at Critical level and rethrown to the
				// caller.
				SMTraceUtility.Trace(TraceLevel.Critical, e);
				throw;
			}
		}

		/// <summary>
		/// DeviceStateChanged fires on every call; the physical-state events fire only when exactly
		/// one side is null or the State values differ.
		/// </summary>
		private void NotifyAboutDeviceStateChange(BaseDeviceState newState, BaseDeviceState previousState)
		{
      if (_deviceStateChanged != null)
      {
        SMTraceUtility.Info(TraceLevel.Info, string.Format("{0};NotifyAboutDeviceStateChange;raise _deviceStateChanged; previousState={1}, newState={2}", GetType().Name,
          previousState == null ? null : (object)previousState.State,
          newState == null ? null : (object)newState.State));
			  _deviceStateChanged(this, new DeviceStateChangedEventArgs(previousState, newState));
        }

      bool isPhysicalStateChanged = false;

      if (!(newState == null && previousState == null))
      {
          if ((newState != null && previousState == null) ||
            (newState == null && previousState != null) ||
            (newState.State != previousState.State))
          {
              isPhysicalStateChanged = true;
          }
      }

      if (isPhysicalStateChanged)
			{
                try
                {
                    // When one of the states is null, reading .State throws and the catch logs the
                    // null-state message instead.
                    SMTraceUtility.Info(TraceLevel.Info,
                                        string.Format(
                                            "{0};NotifyAboutDeviceStateChange; Physical state changed; previousState={1}, newState={2}",
                                            GetType().Name, previousState.State, newState.State));
                }
                catch (Exception)
                {
                    SMTraceUtility.Info(TraceLevel.Info,
                                        string.Format(
                                            "{0};NotifyAboutDeviceStateChange;previousState == null or newState == null",
                                            GetType().Name));
                }
                if (_physicalStateChanged != null)
				{
                    if (previousState != null && newState != null)
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("{0};NotifyAboutDeviceStateChange;raise _physicalStateChanged; previousState={1}, newState={2}", GetType().Name, previousState.State, newState.State));
                    else SMTraceUtility.Info(TraceLevel.Info, string.Format("CALLING {0};NotifyAboutDeviceStateChange;raise _physicalStateChanged; previousState={1}, newState={2} (848)", GetType().Name, previousState, newState));
                    _physicalStateChanged(this, new GenericEventArgs<EventArgs>(EventArgs.Empty));
				}
				if (_physicalStateUpdated != null)
				{
                    if (previousState != null && newState != null)
                    SMTraceUtility.Info(TraceLevel.Info, string.Format("{0};NotifyAboutDeviceStateChange;raise _physicalStateUpdated; previousState={1}, newState={2}", GetType().Name, previousState.State , newState.State));
                    else SMTraceUtility.Info(TraceLevel.Info, string.Format("{0};NotifyAboutDeviceStateChange;raise _physicalStateUpdated; previousState={1}, newState={2}", GetType().Name, previousState , newState));
					// The pair carries the previous state first and the new state second; either
					// one may be null.
					_physicalStateUpdated(this, new GenericEventArgs<DeviceStateTransitPair>(new DeviceStateTransitPair(previousState, newState)));
				}
			}
            else
            {
                try
                {
                    // Same pattern as above: a null state makes the detailed log line throw, and
                    // the fallback message is logged instead.
                    SMTraceUtility.Info(TraceLevel.Info,
                                        string.Format(
                                            "{0};NotifyAboutDeviceStateChange; Physical state is not changed; previousState={1}, newState={2}",
                                            GetType().Name, previousState.State, newState.State));
                }
                catch (Exception)
                {
                    SMTraceUtility.Info(TraceLevel.Info,
                                        string.Format(
                                            "{0};NotifyAboutDeviceStateChange;Physical state is not changed;previousState == null or newState == null",
                                            GetType().Name));
                }
            }
		}

		#endregion

		#endregion
	}
}
