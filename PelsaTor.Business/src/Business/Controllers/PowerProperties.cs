using System;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Represents set of properties for devices with power.
    /// </summary>
    public class PowerProperties : CommonDeviceProperties
    {
        /// <summary>
        /// Stores reference to the active state command.
        /// </summary>
        private PowerStateCommand _activeStateCommand;

        /// <summary>
        /// Stores reference to the active state command changed event handler.
        /// </summary>
        protected EventHandler _activeStateCommandChanged;

        /// <summary>
        /// Stores reference to the power state changed event handler.
        /// </summary>
        protected GenericEventHandler<PowerState> _powerStateChanged;

        /// <summary>
        /// Initializes new instance of the PowerProperties class.
        /// </summary>
        /// <param name="controller">
        /// Controller for which properties class should be created.
        /// </param>
        internal PowerProperties(DeviceController controller)
            : base(controller)
        {
            // Both handlers are removed in UnsubscribeFromEvents, so any subscription added here
            // needs a matching removal there.
            Controller.PhysicalStateUpdated += Controller_PhysicalStateUpdated;
            Controller.Initialized += Controller_Initialized;
        }

        /// <summary>
        /// Raised when active state command changed.
        /// </summary>
        public event EventHandler ActiveStateCommandChanged
        {
            add { _activeStateCommandChanged += value; }
            remove { _activeStateCommandChanged -= value; }
        }

        /// <summary>
        /// Raised when power state changed.
        /// </summary>
        public event GenericEventHandler<PowerState> PowerStateChanged
        {
            add { _powerStateChanged += value; }
            remove { _powerStateChanged -= value; }
        }

        #region Properties

        /// <summary>
        /// Gets whether device is powered on.
        /// </summary>
        public bool IsPowerOn
        {
            get
            {
                // Requires Controller.DeviceState to be set.
                bool powerOn = GetIsPowerOn(Controller.DeviceState.State);
                SMTraceUtility.Info(TraceLevel.Debugging, "PowerProperties:IsPowerOn Value=" + powerOn);
                return powerOn;
            }
        }

        /// <summary>
        /// Gets whether device is powering on.
        /// </summary>
        public bool IsPoweringOn { get; private set; }

        /// <summary>
        /// Gets whether device is powering off.
        /// </summary>
        public bool IsPoweringOff { get; private set; }

        public static bool GetIsPowerOn(PhysicalState state)
        {
            // Off means absent, DISABLED, LOCATE, NO_SIM or SIM_LOCKED, and everything else counts
            // as on, including POWERING_ON, POWERING_OFF and DISABLING. For example, NO_SIM gives
            // false and POWERING_OFF gives true.
            bool powerOn = !IsAbsent(state) && state != PhysicalState.DISABLED && state != PhysicalState.LOCATE &&
                           state != PhysicalState.NO_SIM && state != PhysicalState.SIM_LOCKED;
            SMTraceUtility.Info(TraceLevel.Debugging,
                                string.Format("[PowerProperties.GetIsPowerOn] : PhysicalState = {0}, isPowerOn = {1}",
                                              state, powerOn));
            return powerOn;
        }

        /// <summary>
        /// Gets or sets power state command.
        /// </summary>
        public PowerStateCommand ActiveStateCommand
        {
            get { return _activeStateCommand; }
            private set
            {
                // Only a change in null-ness or runtime type counts. Replacing one PowerOffCommand
                // with another keeps the old instance and raises no event.
                if (_activeStateCommand == null && value == null) return;
                // The null tests come first, so GetType is called only when both values are set.
                if (((_activeStateCommand != null && value == null)
                     || (_activeStateCommand == null && value != null))
                    || _activeStateCommand.GetType() != value.GetType())
                {
                    _activeStateCommand = value;
                    if (_activeStateCommandChanged != null) _activeStateCommandChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Switches device power.
        /// </summary>
        /// <param name="powerOn">
        /// True to switch power on; false to switch off.
        /// </param>
        /// <returns>
        /// True if executed successfully; otherwise returns false.
        /// </returns>
        public bool SwitchPower(bool powerOn)
        {
            bool result = true;
            DevicePower technologyPower = new DevicePower()
                                              {
                                                  Enable = powerOn,
                                                  TechnologyType = Controller.TechnologyType
                                              };

            SMApplicationMessage appMessage = new SMApplicationMessage()
                                                  {
                                                      Param = technologyPower,
                                                      TypeId = "DevicePower"
                                                  };
            // SubmitCommand takes the message by ref and may replace it, so the result is read
            // from whatever message it leaves behind.
            if ( Controller.SubmitCommand(ref appMessage ) != CommandStatus.Queued)
            {
                result = false;
            }
            // Success needs both a Queued status and a result value of "OK"; either check failing
            // gives false.
            if (appMessage == null || appMessage.Result == null || appMessage.Result.value != "OK")
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Unsubscribes from events.
        /// </summary>
        protected override void UnsubscribeFromEvents()
        {
            Controller.PhysicalStateUpdated -= Controller_PhysicalStateUpdated;
            Controller.Initialized -= Controller_Initialized;
            base.UnsubscribeFromEvents();
        }

        /// <summary>
        /// Coerces device state.
        /// </summary>
        /// <param name="newState">
        /// New device state.
        /// </param>
        /// <returns>
        /// True if state can be changed; otherwise returns false.
        /// </returns>
        internal override bool CoerceDeviceState(BaseDeviceState newState)
        {
            bool result = true;

            SMTraceUtility.Info(TraceLevel.Debugging,
                                String.Format("PowerProperties;newState.State={0},Controller.DeviceState.State={1}",
                                              newState.State, Controller.DeviceState.State));

            // Transitional states are recorded in the flags and rejected (false) instead of being
            // taken as the device state. The flag guard means PowerStateChanged fires once per
            // transition.
            if (newState.State == PhysicalState.POWERING_ON)
            {
                if (!IsPoweringOn)
                {
                    IsPoweringOff = false;
                    IsPoweringOn = true;
                    if (_powerStateChanged != null)
                    {
                        SMTraceUtility.Info(TraceLevel.Debugging,
                                            string.Format("PowerProperties;_powerStateChanged"));
                        _powerStateChanged(Controller, new GenericEventArgs<PowerState>(
                                                           GetPowerState(newState.State)));
                    }
                }
                result = false;
            }
            else if (newState.State == PhysicalState.POWERING_OFF)
            {
                if (!IsPoweringOff)
                {
                    IsPoweringOn = false;
                    IsPoweringOff = true;
                    if (_powerStateChanged != null)
                    {
                        SMTraceUtility.Info(TraceLevel.Debugging,
                                            string.Format("PowerProperties;_powerStateChanged"));
                        _powerStateChanged(Controller, new GenericEventArgs<PowerState>(
                                                           GetPowerState(newState.State)));
                    }
                }
                result = false;
            }
            else
            {
                // A pending transition that ends in the state the controller already holds raises
                // PowerStateChanged here, with On or Off. Listeners thus learn the transition has
                // ended even though the state does not change.
                if ((IsPoweringOn || IsPoweringOff) && (Controller.DeviceState.State == newState.State))
                {
                    if (_powerStateChanged != null)
                    {
                        SMTraceUtility.Info(TraceLevel.Debugging,
                                            string.Format("PowerProperties;_powerStateChanged"));
                        _powerStateChanged(Controller, new GenericEventArgs<PowerState>(
                                                           GetPowerState(newState.State)));
                    }
                }

                // Any non-transitional state clears both flags, which lets CanSwitchPower return
                // true again.
                IsPoweringOff = false;
                IsPoweringOn = false;
            }
            return result;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles Initialized event of the controller.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void Controller_Initialized(object sender, EventArgs e)
        {
            // The initial command is the opposite of the current power state: power off when on,
            // power on when off.
            if (IsPowerOn) ActiveStateCommand = new PowerOffCommand(Controller);
            else ActiveStateCommand = new PowerOnCommand(Controller);
        }

        /// <summary>
        /// Handles PhysicalStateUpdated event of the controller.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void Controller_PhysicalStateUpdated(object sender, GenericEventArgs<DeviceStateTransitPair> e)
        {
            PhysicalState previousState = e.Message.PreviousState.State;
            PhysicalState currentState = e.Message.CurrentState.State;

            SMTraceUtility.Info(TraceLevel.Debugging,
                                string.Format("PowerProperties.Controller_PhysicalStateUpdated: PreviousState={0}, CurrentState={1}",
                                              previousState.ToString(), currentState.ToString()));

            bool powerStateChanged = false;
            // Equal previous and current states never count as a power change.
            if (previousState != currentState)
            {
                powerStateChanged = IsPowerStateChanged(previousState, currentState);
            }
            SMTraceUtility.Info(TraceLevel.Debugging,
                                "PowerProperties.Controller_PhysicalStateUpdated: PowerStateChanged=" +
                                powerStateChanged);

            // In absent or transitional states the current command is kept.
            if (!GetCanSwitchPower(currentState))
            {
                SMTraceUtility.Info(TraceLevel.Debugging,
                                    "PowerProperties.Controller_PhysicalStateUpdated: Cannot Switch Power.");
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Debugging,
                                    "PowerProperties.Controller_PhysicalStateUpdated: Can Switch Power.");

                if (GetIsPowerOn(currentState))
                {
                    ActiveStateCommand = new PowerOffCommand(Controller);
                    SMTraceUtility.Info(TraceLevel.Debugging,
                                        "PowerProperties.Controller_PhysicalStateUpdated: ActiveStateCommand is PowerOffCommand.");
                }
                else
                {
                    ActiveStateCommand = new PowerOnCommand(Controller);
                    SMTraceUtility.Info(TraceLevel.Debugging,
                                        "PowerProperties.Controller_PhysicalStateUpdated: ActiveStateCommand is PowerOnCommand.");
                }
            }

            // PowerStateChanged is raised after ActiveStateCommand is updated, so listeners
            // already see the new command.
            if (powerStateChanged)
            {
                if (_powerStateChanged != null)
                {
                    _powerStateChanged(Controller, new GenericEventArgs<PowerState>(GetPowerState(currentState)));
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets whether device power could be switched for the specified physical state.
        /// </summary>
        /// <param name="physicalState">
        /// Physical state to check.
        /// </param>
        /// <returns>
        /// True if physical state allows to control device power; otherwise returns false.
        /// </returns>
        private bool GetCanSwitchPower(PhysicalState physicalState)
        {
            bool result = false;
            // Absent and transitional states cannot switch power.
            if (IsAbsent(physicalState) || physicalState == PhysicalState.POWERING_ON ||
                physicalState == PhysicalState.POWERING_OFF)
            {
                return result;
            }


            {
                // Past the guard, GetPowerState yields only On or Off, so every remaining state
                // allows switching.
                switch (GetPowerState(physicalState))
                {
                    case PowerState.Off:
                    case PowerState.On:
                        result = true;
                        break;
                }
                return result;
            }
        }


        /// <summary>
        /// Gets whether device power could be switched.
        /// </summary>
        public bool CanSwitchPower
        {
            get
            {
                bool result = false;
                // Present also guarantees DeviceState is non-null for the read below. Unlike
                // GetCanSwitchPower, this check also honours the powering flags set by
                // CoerceDeviceState.
                if (Present)
                {
                    if ((!IsPoweringOn) && (!IsPoweringOff))
                    {
                        switch (GetPowerState(DeviceState.State))
                        {
                            case PowerState.Off:
                            case PowerState.On:
                                result = true;
                                break;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets whether power state changed.
        /// </summary>
        /// <param name="initialState">
        /// Initial state.
        /// </param>
        /// <param name="targetState">
        /// Target state.
        /// </param>
        /// <returns>
        /// True if power state changed; otherwise returns false.
        /// </returns>
        private bool IsPowerStateChanged(PhysicalState initialState, PhysicalState targetState)
        {
            // True when on/off flips or the target is a transitional state. DISABLED to
            // POWERING_ON gives true; NO_SIM to SIM_LOCKED gives false, as both are off.
            return ((GetIsPowerOn(initialState) != GetIsPowerOn(targetState) ||
                     targetState == PhysicalState.POWERING_ON) || (targetState == PhysicalState.POWERING_OFF));
        }

        /// <summary>
        /// Gets PowerState value for specified physical state.
        /// </summary>
        /// <param name="physicalState">
        /// Physical state to check.
        /// </param>
        /// <returns>
        /// PowerState value which corresponds to specified physical state.
        /// </returns>
        private PowerState GetPowerState(PhysicalState physicalState)
        {
            PowerState result;
            // Transitional states map to their own values; all others collapse to On or Off
            // through GetIsPowerOn.
            switch (physicalState)
            {
                case PhysicalState.POWERING_ON:
                    result = PowerState.PoweringOn;
                    break;
                case PhysicalState.POWERING_OFF:
                    result = PowerState.PoweringOff;
                    break;
                default:
                    result = GetIsPowerOn(physicalState) ? PowerState.On : PowerState.Off;
                    break;
            }
            return result;
        }
        #endregion
    }
}
