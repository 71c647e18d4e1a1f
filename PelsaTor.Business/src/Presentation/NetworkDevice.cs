/*
 * Tracks the state of one network device as reported by a service. From that state it derives a
 * filtered state and a five-level ordered state, and it tells subscribers when these change. A
 * concrete subclass is built by Create for a technology type and starts in an unknown state. It
 * then receives states through InitializeDeviceState, RefreshState or UpdateDeviceState;
 * UpdateDeviceState saves the previous raw and filtered states under a reader-writer lock, so the
 * query properties can compare before with after. OnDeviceStateChanged then raises the events that
 * fit the subclass's interfaces, each through BeginInvokeEventHandlers, which starts every
 * subscriber asynchronously.
 */
using System;
using System.Security.Permissions;
using System.Management;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using PelsaTor.Common;
using PelsaTor.Message;
namespace PelsaTor.Presentation
{
	/// <summary>
	/// Base for every device kind made by Create. Subclasses opt into radio or connection behaviour
	/// by implementing IRadioDevice or IManageConnection, which OnDeviceStateChanged, SwitchRadio
	/// and Disconnect test for.
	/// </summary>
	public abstract class NetworkDevice
    {
	    /// <summary>
	    /// Guards deviceState and the filtered and previous states. Readers take it with
	    /// readTimeout and UpdateDeviceState takes the writer side with writeTimeout.
	    /// </summary>
	    protected readonly ReaderWriterLock deviceStateReaderWriterLock = new ReaderWriterLock();
	    /// <summary>
	    /// Serialises whole updates in UpdateDeviceState. Saving the previous state, swapping in
	    /// the new one and raising events therefore never interleave between two updating threads.
	    /// </summary>
	    protected object stateUpdateLock = new object();

        public readonly TechnologyType TechnologyType;
        public readonly NetworkDeviceType NetworkDeviceType;        
        
        /// <summary>
        /// Raw state before the latest update; IsRawStateChanged and LogDeviceStateChange compare
        /// against it.
        /// </summary>
        protected RawNetWorkDeviceState previousRawState;
        /// <summary>
        /// Filtered state before the latest update. It is the basis for PreviousOrderedState,
        /// WasSignalOn and WasConnected.
        /// </summary>
        protected RawNetWorkDeviceState previousFilteredRawState;
        /// <summary>
        /// Current state after GetFilteredRawState has collapsed transitional states such as
        /// connecting or disconnecting into stable ones.
        /// </summary>
        protected RawNetWorkDeviceState filteredRawState;
        
        /// <summary>
        /// Never null after construction, because the constructor fills it with an unknown state of
        /// the matching type. The update methods read its State before replacing it.
        /// </summary>
        protected BaseDeviceState deviceState;
        /// <summary>
        /// Both timeouts are in milliseconds and come from application settings in the private
        /// constructor.
        /// </summary>
        protected readonly int readTimeout;
        protected readonly int writeTimeout;

        #region Device State Changed Event Handling
        // no one should directly modify any delegates or use BeginInvoke on handlers
        event EventHandler deviceStateChanged;
        /// <summary>
        /// Subscriptions go into a private delegate so that only this class reads its invocation
        /// list. OnDeviceStateChanged raises it on every update, even when nothing changed.
        /// </summary>
        public event EventHandler DeviceStateChanged
        {
            add
            {
                deviceStateChanged += value;
            }
            remove
            {
                deviceStateChanged -= value;
            }
        }
        #endregion
        #region Radio Status Event Handling
        //no one should directly modify any delegates or invoke the delegates
        event EventHandler radioStatusChanged;
        /// <summary>
        /// Raised only for IRadioDevice subclasses, and only when the signal-on level is crossed;
        /// see IsRadioStatusChanged.
        /// </summary>
        public event EventHandler RadioStatusChanged
        {
            add
            {
                radioStatusChanged += value;
            }
            remove
            {
                radioStatusChanged -= value;
            }
        }
        #endregion
        #region Radio Status Bubble Message Handling
        //no one should directly modify any delegates or invoke the delegates
        event EventHandler radioStatusBubbleMessage;
        /// <summary>
        /// Raised only when ShouldShowRadioStatusBubbleMessage approves the latest radio change.
        /// </summary>
        public event EventHandler RadioStatusBubbleMessage
        {
            add
            {
                radioStatusBubbleMessage += value;
            }
            remove
            {
                radioStatusBubbleMessage -= value;
            }
        }
        #endregion
        #region Raw Device State Changed Event Handling
        // no one should directly modify any delegates or use BeginInvoke on handlers
        event EventHandler rawStateChanged;
        /// <summary>
        /// Raised only for IManageConnection subclasses, and only when the raw state differs from
        /// the previous raw state.
        /// </summary>
        public event EventHandler RawStateChanged
        {
            add
            {
                rawStateChanged += value;
            }
            remove
            {
                rawStateChanged -= value;
            }
        }
        #endregion
        #region Connection Manager Event Handling
        // no one should directly modify any delegates or use BeginInvoke on handlers
        event EventHandler<ConnectionManagerEventArgs> connectionManagerEventRaised;
        /// <summary>
        /// Raised by OnConnectionManagerEvent, after the general state-change events, with the
        /// event ID wrapped in ConnectionManagerEventArgs.
        /// </summary>
        public event EventHandler<ConnectionManagerEventArgs> ConnectionManagerEventRaised
        {
            add
            {
                connectionManagerEventRaised += value;
            }
            remove
            {
                connectionManagerEventRaised -= value;
            }
        }

        #endregion
        
        #region Device State-related Queries

        /// <summary>
        /// Returns the current state object under a reader lock. The reference itself is returned,
        /// so callers see later edits made through UpdateDeviceRawState.
        /// </summary>
        public BaseDeviceState DeviceState
        {
            get
            {
                try
                {
                    // AcquireReaderLock throws ApplicationException when readTimeout runs out,
                    // which sends control to the catch below.
                    deviceStateReaderWriterLock.AcquireReaderLock(this.readTimeout);

                    try
                    {
                        return this.deviceState;
                    }
                    finally
                    {
                        deviceStateReaderWriterLock.ReleaseReaderLock();
                    }
                }

                catch (ApplicationException ex)
                {
                    // When the lock times out, the fault is traced at low level and the field is
                    // returned without the lock, so callers still get a value.
                    SMTraceUtility.Trace(TraceLevel.LOW, ex);
                    return this.deviceState;
                }
            }
        }

        /// <summary>
        /// Converts the device's physical state to the raw enum by its name. Every State name must
        /// therefore also exist in RawNetWorkDeviceState, or Enum.Parse throws.
        /// </summary>
        public virtual RawNetWorkDeviceState RawDeviceState
        {
            get
            {
                return (RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), this.DeviceState.State.ToString());
            }
        }
        /// <summary>
        /// Current filtered state, read with the same lock-and-fallback pattern as DeviceState.
        /// </summary>
        public RawNetWorkDeviceState FilteredRawState
        {
            get
            {
                try
                {
                    deviceStateReaderWriterLock.AcquireReaderLock(this.readTimeout);

                    try
                    {
                        return this.filteredRawState;
                    }
                    finally
                    {
                        deviceStateReaderWriterLock.ReleaseReaderLock();
                    }
                }

                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(TraceLevel.LOW, ex);
                    return this.filteredRawState;
                }
            }
        }

        /// <summary>
        /// Maps the filtered state to its ordered level. A state the map does not know leaves the
        /// level at S0_Absent, since the false result is ignored.
        /// </summary>
        public NetworkDeviceBinaryStateSeries OrderedState
        {
            get
            {
                NetworkDeviceBinaryStateSeries mappedState;
                MapNetworkDeviceState(this.FilteredRawState, out mappedState);
                return mappedState;
            }
        }

        /// <summary>
        /// Filtered state from before the latest update, read with the same lock-and-fallback
        /// pattern.
        /// </summary>
        public RawNetWorkDeviceState PreviousFilteredRawState
        {
            get
            {
                try
                {
                    deviceStateReaderWriterLock.AcquireReaderLock(this.readTimeout);

                    try
                    {
                        return this.previousFilteredRawState;
                    }
                    finally
                    {
                        deviceStateReaderWriterLock.ReleaseReaderLock();
                    }
                }

                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(TraceLevel.LOW, ex);
                    return this.previousFilteredRawState;
                }
            }
        }

        /// <summary>
        /// Ordered level of the previous filtered state, found through MapNetworkDeviceState in the
        /// same way as OrderedState.
        /// </summary>
        public NetworkDeviceBinaryStateSeries PreviousOrderedState
        {
            get
            {
                NetworkDeviceBinaryStateSeries mappedState;
                MapNetworkDeviceState(this.PreviousFilteredRawState, out mappedState);
                return mappedState;
            }
        }

        /// <summary>
        /// Previous raw state, read with the same lock-and-fallback pattern.
        /// </summary>
        public RawNetWorkDeviceState PreviousRawState
        {
            get
            {
                try
                {
                    deviceStateReaderWriterLock.AcquireReaderLock(this.readTimeout);

                    try
                    {
                        return this.previousRawState;
                    }
                    finally
                    {
                        deviceStateReaderWriterLock.ReleaseReaderLock();
                    }
                }

                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(TraceLevel.LOW, ex);
                    return this.previousRawState;
                }
            }
        }

        /// <summary>
        /// True when the current raw state, converted from DeviceState, differs from the raw state
        /// saved before the latest update.
        /// </summary>
        public bool IsRawStateChanged
        {
            get
            {
                return (!(this.RawDeviceState == this.PreviousRawState));
            }
        }

        /// <summary>
        /// Compares filtered states only, so a change between two raw states that filter to the
        /// same value, such as STATE_CONNECTING to STATE_IDLE, reports false.
        /// </summary>
        public bool IsFilteredRawStateChanged
        {
            get
            {
                return (!(this.FilteredRawState == this.PreviousFilteredRawState));
            }
        }

        /// <summary>
        /// The Was and current checks below depend on the ordered series rising from S0_Absent to
        /// S4_Connected, so a level implies all those beneath it.
        /// </summary>
        public bool WasSignalOn
        {
            get
            {
                return (this.PreviousOrderedState >= NetworkDeviceBinaryStateSeries.S3_LinkOn);
            }
        }

        public bool WasConnected
        {
            get 
            {
                return (this.PreviousOrderedState >= NetworkDeviceBinaryStateSeries.S4_Connected);
            }
        }

        /// <summary>
        /// Example: a filtered STATE_RADIOOFF maps to S2_Enabled, so Present and Enabled are true
        /// while SignalOn and Connected are false.
        /// </summary>
        public bool Present
        {
            get
            {
                return (this.OrderedState >= NetworkDeviceBinaryStateSeries.S1_Present);
            }
        }
        
        public bool Enabled
        {
            get
            {
                return (this.OrderedState >= NetworkDeviceBinaryStateSeries.S2_Enabled);
            }
        }

        public bool SignalOn
        {
            get
            {
                return (this.OrderedState >= NetworkDeviceBinaryStateSeries.S3_LinkOn);
            }
        }

        public bool Connected
        {
            get
            {
                return (this.OrderedState >= NetworkDeviceBinaryStateSeries.S4_Connected);
            }
        }

        /// <summary>
        /// Decided by the runtime type, so a subclass becomes a radio device only by implementing
        /// IRadioDevice.
        /// </summary>
        public bool IsRadioDevice
        {
            get
            {
                return ((this) is IRadioDevice);
            }
        }
        
        #endregion
        
        #region World-related Mappings and Queries

        /// <summary>
        /// Sorts each raw state into one of five ordered levels. The method returns false, leaving
        /// S0_Absent, for a raw state none of the cases list, such as STATE_CONNECTING.
        /// </summary>
        public static bool MapNetworkDeviceState(RawNetWorkDeviceState rawDeviceState, 
            out NetworkDeviceBinaryStateSeries mappedState)
        {
            bool returnStatus = true;

            // default the mapped state to S0_Absent
            mappedState = NetworkDeviceBinaryStateSeries.S0_Absent;

            // Grouped by level: connected or dormant means connected; idle, searching and similar
            // mean link on; radio or link off means enabled but no signal; locked, SIM or firmware
            // faults mean present only.
            switch (rawDeviceState)
            {
                case RawNetWorkDeviceState.STATE_CONNECTED:             // coming for the airRadio state
                case RawNetWorkDeviceState.STATE_DORMANT:               // coming for the airRadio state
                    {
                        mappedState = (NetworkDeviceBinaryStateSeries.S4_Connected);
                        break;
                    }
                case RawNetWorkDeviceState.STATE_UNACTIVATED:           // coming for the airRadio state
                case RawNetWorkDeviceState.STATE_SEARCHING:             // coming for the airRadio state
                case RawNetWorkDeviceState.STATE_IDLE:
                case RawNetWorkDeviceState.STATE_ACTIVATING:
                case RawNetWorkDeviceState.STATE_MONITORING:
                    {
                        mappedState = (NetworkDeviceBinaryStateSeries.S3_LinkOn);
                        break;
                    }
                case RawNetWorkDeviceState.STATE_RADIOOFF:             // coming for the airRadio state        
                case RawNetWorkDeviceState.STATE_LINKOFF:               // coming for the airRadio state
                    {
                        mappedState = (NetworkDeviceBinaryStateSeries.S2_Enabled);
                        break;
                    }
                case RawNetWorkDeviceState.STATE_INITIALIZING:          // coming for the airRadio state    
                case RawNetWorkDeviceState.STATE_DISABLED:              // coming for the airRadio state
                case RawNetWorkDeviceState.STATE_LOCKED:
                case RawNetWorkDeviceState.STATE_PINLOCKED:
                case RawNetWorkDeviceState.STATE_SIMNOTFOUND:
                case RawNetWorkDeviceState.STATE_SIMERROR:
                case RawNetWorkDeviceState.STATE_RELEASED:
                case RawNetWorkDeviceState.STATE_NOFIRMWARE:    
                    {
                        mappedState = (NetworkDeviceBinaryStateSeries.S1_Present);
                        break;
                    }
                case RawNetWorkDeviceState.STATE_UNKNOWN:
                case RawNetWorkDeviceState.STATE_NOTFOUND:
                case RawNetWorkDeviceState.STATE_UNMANAGED:
                    {
                        mappedState = (NetworkDeviceBinaryStateSeries.S0_Absent);
                        break;
                    }
                // Unlisted states report false to the caller, but the out value stays at the
                // S0_Absent default, so callers that ignore the result treat them as absent.
                default:
                    {
                        returnStatus = false;
                        break;
                    }
            }

            return returnStatus;
        }
        /// <summary>
        /// Sets a new raw state on the existing state object in place, then refreshes the filtered
        /// state. Returns true when the raw state differs from the one it replaced.
        /// </summary>
        protected bool UpdateDeviceRawState(RawNetWorkDeviceState newRawState)
        {
            // The old raw state must be read before State is overwritten on the next line, or
            // previous and current would always match.
            previousRawState = (RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), this.deviceState.State.ToString());
            deviceState.State = newRawState;
            deviceState.StateDesc = newRawState.ToString();
            // Keeps the filtered and previous filtered states in step with the raw change, so the
            // query properties see both.
            UpdateFilteredRawState(newRawState);
            return (!(newRawState == previousRawState));
        }
        /// <summary>
        /// Moves the current raw and filtered states into the previous slots without changing them,
        /// so after this call no raw or filtered change is reported.
        /// </summary>
        protected bool UpdateDeviceRawState()
        {
            previousRawState = (RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState), this.deviceState.State.ToString());
            UpdateFilteredRawState();
            return false;
        }
        /// <summary>
        /// Saves the old filtered state, then derives the new one. It must save first, because
        /// GetFilteredRawState reads filteredRawState while it is still the old value.
        /// </summary>
        private bool UpdateFilteredRawState(RawNetWorkDeviceState newRawState)
        {
            this.previousFilteredRawState = this.filteredRawState;
            this.filteredRawState = this.GetFilteredRawState(newRawState);
            return (!(this.filteredRawState == this.previousFilteredRawState));
        }
        /// <summary>
        /// Only advances the previous filtered state, so IsFilteredRawStateChanged becomes false.
        /// </summary>
        private bool UpdateFilteredRawState()
        {
            this.previousFilteredRawState = this.filteredRawState;
            return false;
        }
        /// <summary>
        /// Replaces transitional raw states with the stable state they will most likely settle in;
        /// every other state passes through unchanged.
        /// </summary>
        public RawNetWorkDeviceState GetFilteredRawState(RawNetWorkDeviceState newRawState)
        {
            RawNetWorkDeviceState mappedRawState = RawNetWorkDeviceState.STATE_UNKNOWN;
            NetworkDeviceBinaryStateSeries mappedState;

            switch (newRawState)
            {
                // Connecting counts as idle, so a connection attempt does not change the ordered
                // level until the device reports connected.
                case RawNetWorkDeviceState.STATE_CONNECTING:
                    {
                        mappedRawState = RawNetWorkDeviceState.STATE_IDLE;
                        break;
                    }
                // Disconnecting keeps the earlier outcome: if the last filtered state mapped above
                // S3_LinkOn it stays STATE_CONNECTED, otherwise it becomes STATE_IDLE. Example:
                // filtered STATE_CONNECTED then raw STATE_DISCONNECTING gives STATE_CONNECTED
                // again, so no change is reported.
                case RawNetWorkDeviceState.STATE_DISCONNECTING:
                    {
                        MapNetworkDeviceState(this.filteredRawState, out mappedState);
                        if (mappedState > NetworkDeviceBinaryStateSeries.S3_LinkOn)
                        {
                            mappedRawState = RawNetWorkDeviceState.STATE_CONNECTED;
                        }
                        else
                        {
                            mappedRawState = RawNetWorkDeviceState.STATE_IDLE;
                        }
                        break;
                    } 
                // While the radio is being disabled it still counts as link on, and while it is
                // being enabled it still counts as off. The level changes only once the final
                // state arrives.
                case RawNetWorkDeviceState.STATE_DISABLINGRADIO:
                    {
                        mappedRawState = RawNetWorkDeviceState.STATE_IDLE;
                        break;
                    }
                case RawNetWorkDeviceState.STATE_ENABLINGRADIO:
                    {
                        mappedRawState = RawNetWorkDeviceState.STATE_RADIOOFF;
                        break;
                    }
                default:
                    {
                        mappedRawState = newRawState;
                        break;
                    }
            }
            return mappedRawState;
        }

        /// <summary>
        /// Returns the radio type for a technology. Technologies without a case, LAN for example,
        /// yield a Nullable with no value, so callers must check HasValue.
        /// </summary>
        public static Nullable<RadioType> MapToRadioType(TechnologyType technologyType)
        {
            Nullable<RadioType> radioType = new Nullable<RadioType>();
            switch (technologyType)
            {
                case TechnologyType.WLAN:
                    {
                        radioType = new Nullable<RadioType>(RadioType.WLAN_RADIO);
                        break;
                    }
                case TechnologyType.Bluetooth:
                    {
                        radioType = new Nullable<RadioType>(RadioType.BLUETOOTH_RADIO);
                        break;
                    }
                case TechnologyType.GPS:
                    {
                        radioType = new Nullable<RadioType>(RadioType.WWAN_RADIO);
                        break;
                    }
                case TechnologyType.WWAN:
                    {
                        radioType = new Nullable<RadioType>(RadioType.WWAN_RADIO);
                        break;
                    }
                case TechnologyType.UWB:
                    {
                        radioType = new Nullable<RadioType>(RadioType.BLUETOOTH_RADIO);
                        break;
                    }
                case TechnologyType.Smartcard:
                    {
                        radioType = new Nullable<RadioType>(RadioType.UWB_RADIO);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return radioType;
        }

        /// <summary>
        /// Hook run after each new state is stored, outside the writer lock; the base version does
        /// nothing.
        /// </summary>
        protected virtual void AfterLoadingDeviceState()
        {
        }

        /// <summary>
        /// Connection hooks, called from OnDeviceStateChanged only for IManageConnection devices;
        /// empty here.
        /// </summary>
        protected virtual void OnConnectedStatusChanged()
        {
        }

        protected virtual void OnConnectedStatusBubbleMessage()
        {
        }
        
        /// <summary>
        /// Raises RadioStatusChanged only when someone has subscribed and the signal-on level has
        /// actually been crossed.
        /// </summary>
        protected virtual void OnRadioStatusChanged()
		{
			if (radioStatusChanged == null)
			{
				return;
			}
		
			if (!IsRadioStatusChanged())
            {
                return;
            }

			BeginInvokeEventHandlers(this, EventArgs.Empty, radioStatusChanged);
		}
		
        /// <summary>
        /// Raises RadioStatusBubbleMessage only when there are subscribers and
        /// ShouldShowRadioStatusBubbleMessage agrees.
        /// </summary>
        protected virtual void OnRadioStatusBubbleMessage()
        {
            if (radioStatusBubbleMessage == null)
            {
                return;
            }

            if (!ShouldShowRadioStatusBubbleMessage())
            {
                return;
            }
            
            BeginInvokeEventHandlers(this, EventArgs.Empty, radioStatusBubbleMessage);
        }
        
		#endregion
		#region Initialization, Instance Management
        /// <summary>
        /// Pulls this technology's states from the service and applies the first one through
        /// UpdateDeviceState. When the call reports failure, state and events are left untouched.
        /// </summary>
        public virtual void RefreshState()
        {
            List<BaseDeviceState> param;
            if (DeviceController.Instance.GetNetworkDeviceStateListFromService(this.TechnologyType, out param))
            {
                this.UpdateDeviceState(param[0]);
            }
        }

		/// <summary>
		/// Loads a first state without reporting change. Both previous slots are set equal to the
		/// current ones, so every Is…Changed check starts out false.
		/// </summary>
		internal virtual void InitializeDeviceState(BaseDeviceState param, HardwareSettings hardwareSettings)
		{
			try
			{
				this.deviceState = param;
                // Example: an initial raw STATE_IDLE makes previousRawState STATE_IDLE as well, so
                // IsRawStateChanged is false until a different state arrives.
                this.previousRawState = this.RawDeviceState;
                this.UpdateFilteredRawState(RawDeviceState);
                // Overrides the old filtered value that UpdateFilteredRawState just saved, so the
                // previous filtered state equals the new one.
                this.previousFilteredRawState = this.filteredRawState;
				this.AfterLoadingDeviceState();
			}
			catch (ApplicationException ex)
			{
				SMTraceUtility.Trace(TraceLevel.LOW, ex);
			}
		}

        /// <summary>
        /// Writes a high-level trace with both raw and filtered transitions. When neither the raw
        /// state passed in nor the filtered state differs from its previous value, nothing is
        /// written.
        /// </summary>
        protected internal void LogDeviceStateChange(string message, RawNetWorkDeviceState currentRawState)
        {
            if (this.previousRawState == currentRawState && this.previousFilteredRawState == this.filteredRawState)
            {
                return;
            }
            SMTraceUtility.Info(TraceLevel.HIGH, Environment.NewLine + message + Environment.NewLine +
                string.Format("Raw State {0} -> {1}", this.previousRawState.ToString(), currentRawState.ToString())
                + Environment.NewLine + string.Format("Filtered Raw State {0} -> {1}", this.previousFilteredRawState.ToString(), this.filteredRawState.ToString()));
        }

        /// <summary>
        /// Applies a state object from the service. It saves the old raw state, swaps in the new
        /// object and refilters it under the writer lock, then runs the hook and events once the
        /// lock is released.
        /// </summary>
        internal virtual void UpdateDeviceState(BaseDeviceState param)
        {
            // The outer monitor lets one update finish, events included, before the next update
            // saves its previous state, so previous and current values belong to the same
            // transition.
            lock (this.stateUpdateLock)
            {
                try
                {
                    // If the writer lock is not granted within writeTimeout, ApplicationException
                    // skips the update and all events, and the catch traces it.
                    deviceStateReaderWriterLock.AcquireWriterLock(this.writeTimeout);

                    try
                    {
                        // The old raw state must be read from the current object before it is
                        // replaced two lines below.
                        this.previousRawState = (RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState),
                            this.deviceState.State.ToString());
                        this.deviceState = param;
                        RawNetWorkDeviceState newRawState = (RawNetWorkDeviceState)Enum.Parse(typeof(RawNetWorkDeviceState),
                            this.deviceState.State.ToString());
                        UpdateFilteredRawState(newRawState);
                    }
                    finally
                    {
                        deviceStateReaderWriterLock.ReleaseWriterLock();
                    }

                    // The hook and events run after the writer lock is freed, so code they call
                    // can read DeviceState and the other lock-guarded properties.
                    AfterLoadingDeviceState();
                    OnDeviceStateChanged();
                }

                catch (ApplicationException ex)
                {
                    SMTraceUtility.Trace(TraceLevel.LOW, ex);
                }
            }
        }

        /// <summary>
        /// Ignored for devices that do not implement IRadioDevice; otherwise the on or off request
        /// goes to the application's radio controller for this technology.
        /// </summary>
        public void SwitchRadio(bool radioOn)
        {
            if (!this.IsRadioDevice)
            {
                return;
            }

            ApplicationController.Radio.SetRadio(radioOn, this.TechnologyType);
        }

        /// <summary>
        /// A radio change means the filtered state changed and SignalOn differs from WasSignalOn.
        /// Example: filtered STATE_IDLE (S3) to STATE_RADIOOFF (S2) turns the signal off, so the
        /// result is true. STATE_IDLE to STATE_CONNECTED stays above the signal line, so the result
        /// is false.
        /// </summary>
        protected virtual bool IsRadioStatusChanged()
        {
            if (!this.IsRadioDevice || !this.IsFilteredRawStateChanged)
            {
                return false;
            }            

            if ((this.SignalOn == this.WasSignalOn))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a message only for a real radio change that ends in a signal-on state
        /// (unactivated, searching or idle) or in a radio-off or link-off state.
        /// </summary>
        protected virtual bool ShouldShowRadioStatusBubbleMessage()
        {
	            if (!this.IsRadioStatusChanged())
	            {
	                return false;
	            }
	
				switch (this.FilteredRawState)
	            {
                	case RawNetWorkDeviceState.STATE_UNACTIVATED:
		            case RawNetWorkDeviceState.STATE_SEARCHING:
		            case RawNetWorkDeviceState.STATE_IDLE:
		                // A device coming from STATE_UNMANAGED gets no message when it turns on.
		                if (this.PreviousRawState == RawNetWorkDeviceState.STATE_UNMANAGED)
						{
		                    return false;
						}
						return true;
		            case RawNetWorkDeviceState.STATE_RADIOOFF:             // coming from the airRadio state        
		            case RawNetWorkDeviceState.STATE_LINKOFF:              // coming from the airRadio state
		                return true;
	                default:
	                    return false;
            	}
		}

        /// <summary>
        /// Builds the state object that matches the technology, marked unknown, so deviceState is
        /// never null. Technologies without a case throw ApplicationException.
        /// </summary>
        private BaseDeviceState CreateUnknownDeviceState(TechnologyType technologyType)
        {
            BaseDeviceState deviceState;

            switch(technologyType)
            {
                case TechnologyType.WLAN:
                    {
                        deviceState = new WlanDeviceState();
                        break;
                    }

                case TechnologyType.LAN:
                    {
                        deviceState = new LanDeviceState();
                        break;
                    }

                case TechnologyType.WWAN:
                    {
                        deviceState = new WwanDeviceState();
                        break;
                    }

                case TechnologyType.UWB:
                    {
                        deviceState = new UWBDeviceState();
                        break;
                    }

                case TechnologyType.Bluetooth:
                    {
                        deviceState = new BluetoothDeviceState();
                        break;
                    }

                case TechnologyType.Smartcard:
                    {
                        deviceState = new SmartcardDeviceState();
                        break;
                    }

                case TechnologyType.GPS:
                    {
                        deviceState = new GpsDeviceState();
                        break;
                    }

                case TechnologyType.WAN:
                    {
                        deviceState = new WanDeviceState();
                        break;
                    }

                default:
                    {
                        throw new ApplicationException(technologyType + " is not implemented.");
                    }
            }

            deviceState.State = PhysicalState.STATE_UNKNOWN;
            deviceState.StateDesc = RawNetWorkDeviceState.STATE_UNKNOWN.ToString();
            
            return deviceState;
        }

        /// <summary>
        /// Factory that maps each supported technology to its device subclass. It covers the same
        /// eight technologies as CreateUnknownDeviceState; any other throws ApplicationException.
        /// </summary>
        internal static NetworkDevice Create(TechnologyType technologyType)
        {
            switch (technologyType)
            {
                case TechnologyType.WLAN:
                    {
                        return new DeviceWLAN();
                    }

                case TechnologyType.LAN:
                    {
                        return new DeviceLAN();
                    }

                case TechnologyType.WWAN:
                    {
                        return new DeviceWWAN();
                    }

                case TechnologyType.UWB:
                    {
                        return new DeviceUWB();
                    }

                case TechnologyType.Bluetooth:
                    {
                        return new DeviceBluetooth();
                    }

                case TechnologyType.Smartcard:
                    {
                        return new DeviceSmartcard();
                    }

                case TechnologyType.GPS:
                    {
                        return new DeviceGPS();
                    }

                case TechnologyType.WAN:
                    {
                        return new DeviceWAN();
                    }

                default:
                    {
                        throw new ApplicationException(technologyType + " is not implemented.");
                    }
            }
        }
        
        /// <summary>
        /// Chains to the private constructor first, so both timeouts are set before the state
        /// object is created.
        /// </summary>
        protected internal NetworkDevice(TechnologyType technologyType) : this()
        {
			this.TechnologyType = technologyType;
            this.NetworkDeviceType = DeviceController.MapToNetworkDeviceType(technologyType);
			this.deviceState = this.CreateUnknownDeviceState(technologyType);
		}

        private NetworkDevice()
        {
            readTimeout = Properties.Settings.Default.DeviceStateReadTimeoutMSec;
            writeTimeout = Properties.Settings.Default.DeviceStateWriteTimeoutMSec;
        }

		/// <summary>
		/// Always raises DeviceStateChanged, even when nothing changed. Radio devices then get
		/// their radio checks, and connection-managing devices get the raw-state and connection
		/// hooks, in that order.
		/// </summary>
		protected void OnDeviceStateChanged()
		{        
			BeginInvokeEventHandlers(this, EventArgs.Empty, deviceStateChanged);
			
			if (this is IRadioDevice)
		    {
		        OnRadioStatusChanged();
                OnRadioStatusBubbleMessage();
		    }

            if (this is IManageConnection)
            {
                OnRawStateChanged();
                OnConnectedStatusChanged();
                OnConnectedStatusBubbleMessage();
            }
		}

        /// <summary>
        /// Only some device types raise connection manager events
        /// </summary>
        protected void OnConnectionManagerEvent(ConnectionManagerEvent eventID)
        {
            // Runs the full state-change sequence first, so the connection manager event is raised
            // after the state events for the same moment.
            OnDeviceStateChanged();

            BeginInvokeEventHandlers(this, new ConnectionManagerEventArgs(eventID), connectionManagerEventRaised);
        }
		#endregion
		#region Utility
		/// <summary>
		/// Starts each subscriber separately with BeginInvoke, since BeginInvoke on a delegate with
		/// more than one target throws. Handlers run on thread-pool threads, and this method
		/// neither waits for them nor receives their results.
		/// </summary>
		public static void BeginInvokeEventHandlers(object sender, EventArgs e, EventHandler eventHandler)
        {
            if (eventHandler == null)
            {
                return;
            }

            // The invocation list is a snapshot, so subscribers added or removed during the loop
            // do not affect this round.
            Delegate[] allMethods = eventHandler.GetInvocationList();
            if (allMethods == null || allMethods.Length == 0)
            {
                return;
            }
            foreach (Delegate singleMethod in allMethods)
            {
                EventHandler privateEventHandler = (EventHandler)singleMethod;
                if (privateEventHandler != null)
                {
                    privateEventHandler.BeginInvoke(sender, e, null, null);
                }
            }
        }

        /// <summary>
        /// Same per-subscriber asynchronous start as above, for the generic EventHandler type.
        /// </summary>
        public static void BeginInvokeEventHandlers<TEventArgs>(object sender, TEventArgs e, EventHandler<TEventArgs> eventHandler) where TEventArgs : System.EventArgs
        {
            if (eventHandler == null)
            {
                return;
            }

            Delegate[] allMethods = eventHandler.GetInvocationList();
            if (allMethods == null || allMethods.Length == 0)
            {
                return;
            }
            foreach (Delegate singleMethod in allMethods)
            {
                EventHandler<TEventArgs> privateEventHandler = (EventHandler<TEventArgs>)singleMethod;
                if (privateEventHandler != null)
                {
                    privateEventHandler.BeginInvoke(sender, e, null, null);
                }
            }
        }
        
		/// <summary>
		/// Same pattern for GenericEventHandler delegates carrying GenericEventArgs.
		/// </summary>
		public static void BeginInvokeEventHandlers<T>(object sender, GenericEventArgs<T> e, 
            GenericEventHandler<T> eventHandler)
		{
			if (eventHandler == null)
	        {
	            return;
	        }
	
	        Delegate[] allMethods = eventHandler.GetInvocationList();
	        if (allMethods == null || allMethods.Length == 0)
	        {
	            return;
	        }
	        foreach (Delegate singleMethod in allMethods)
	        {
	            GenericEventHandler<T> privateEventHandler = (GenericEventHandler<T>)singleMethod;
	            if (privateEventHandler != null)
	            {
	                privateEventHandler.BeginInvoke(sender, e, null, null);
	            }
	        }
		}

        /// <summary>
        /// Same pattern for ConnectionStateChangedEventHandler delegates.
        /// </summary>
        public static void BeginInvokeEventHandlers<T>(object sender, ConnectionStateChangedEventArgs<T> e, ConnectionStateChangedEventHandler<T> eventHandler)
        {
            if (eventHandler == null)
            {
                return;
            }

            Delegate[] allMethods = eventHandler.GetInvocationList();
            if (allMethods == null || allMethods.Length == 0)
            {
                return;
            }
            foreach (Delegate singleMethod in allMethods)
            {
                ConnectionStateChangedEventHandler<T> privateEventHandler = (ConnectionStateChangedEventHandler<T>)singleMethod;
                if (privateEventHandler != null)
                {
                    privateEventHandler.BeginInvoke(sender, e, null, null);
                }
            }
        }

        /// <summary>
        /// Raises RawStateChanged only when there are subscribers and the converted current raw
        /// state differs from previousRawState.
        /// </summary>
        protected void OnRawStateChanged()
        {
            if (rawStateChanged == null)
            {
                return;
            }

            if (!IsRawStateChanged)
            {
                return;
            }

            BeginInvokeEventHandlers(this, EventArgs.Empty, rawStateChanged);
        }
		#endregion

        /// <summary>
        /// Does nothing for devices that do not implement IManageConnection. Other devices ask the
        /// profile controller to disconnect the profile named by this technology's enum name.
        /// </summary>
        public virtual void Disconnect()
        {
            if (this is IManageConnection)
            { 
                TechnologyProfileController.Instance.DisconnectProfile(this.TechnologyType.ToString());
            }
        }

        /// <summary>
        /// Hook for subclasses to attach their own event sources; empty here.
        /// </summary>
        public virtual void SubscribeEvents()
        { 
        }
    }
}
