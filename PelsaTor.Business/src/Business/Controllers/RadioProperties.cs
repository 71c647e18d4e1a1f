/*
 * Tracks a device controller's radio on/off state, derived from its PhysicalState, and exposes the
 * matching enable or disable command. The constructor subscribes to the controller's Initialized
 * and DeviceStateChanged events. Each handler picks an EnableRadioCommand or DisableRadioCommand
 * through the private ActiveStateCommand setter, which raises ActiveStateCommandChanged only when
 * the command's type changes. CoerceDeviceState turns the transitional RadioEnabling and
 * RadioDisabling states into the IsEnabling and IsDisabling flags and reports them through
 * RadioStateChanged, while the DeviceStateChanged handler reports moves between on and off.
 * SwitchRadio sends the on/off request to the device through the controller.
 */
using System;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public class RadioProperties : CommonDeviceProperties
    {
        internal RadioProperties(DeviceController controller) : base(controller)
        {
            Controller.DeviceStateChanged += new EventHandler<DeviceStateChangedEventArgs>(Controller_DeviceStateChanged);
            Controller.Initialized += new EventHandler(Controller_Initialized);
        }

        /// <summary>
        /// Picks the first command once the controller is initialized: a radio that is on gets the
        /// disable command, one that is off gets the enable command.
        /// </summary>
        void Controller_Initialized(object sender, EventArgs e)
        {
            if (RadioOn)
                ActiveStateCommand = new DisableRadioCommand(Controller);
            else
                ActiveStateCommand = new EnableRadioCommand(Controller);
        }

        /// <summary>
        /// Computed from the controller's current state on every read, so there is no cached value
        /// to go stale.
        /// </summary>
        public virtual bool RadioOn
        {
            get { return IsRadioOn(Controller.DeviceState.State); }
        }

        /// <summary>
        /// Set by CoerceDeviceState when RadioEnabling arrives and cleared when a settled state
        /// arrives. Setting one flag clears the other, so at most one of the two is true.
        /// </summary>
        bool _isEnabling;
        public virtual bool IsEnabling
        {
            get { return _isEnabling; }
            private set { _isEnabling = value; }
        }

        bool _isDisabling;
        public virtual bool IsDisabling
        {
            get { return _isDisabling; }
            private set { _isDisabling = value; }
        }

        RadioStateCommand _activeStateCommand;
        public virtual RadioStateCommand ActiveStateCommand
        {
            get { return _activeStateCommand; }
            // Compares command types, not instances. Assigning a new DisableRadioCommand over an
            // existing one keeps the old object and raises nothing. Going from null to a command,
            // from a command to null, or from Enable to Disable stores the value and raises
            // ActiveStateCommandChanged. The short-circuit order means GetType is called only when
            // both are non-null.
            private set
            {
                if (_activeStateCommand == null && value == null)
                    return;
                if (_activeStateCommand != null && value == null
                    || _activeStateCommand == null && value != null
                    || (_activeStateCommand.GetType() != value.GetType()))
                {
                    _activeStateCommand = value;
                    if (_activeStateCommandChanged != null)
                        _activeStateCommandChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Protected backing delegates let derived classes raise or test these events directly; the
        /// explicit accessors only forward to them.
        /// </summary>
        protected EventHandler<RadioStateChangedEventArgs> _radioStateChanged;
        public event EventHandler<RadioStateChangedEventArgs> RadioStateChanged
        {
            add { _radioStateChanged += value; }
            remove { _radioStateChanged -= value; }
        }

        protected EventHandler _activeStateCommandChanged;
        public event EventHandler ActiveStateCommandChanged
        {
            add { _activeStateCommandChanged += value; }
            remove { _activeStateCommandChanged -= value; }
        }

        /// <summary>
        /// Ignores events whose previous and current states are equal. For a radio-related change,
        /// the command is refreshed only while CanSwitchRadio holds, so during Enabling or
        /// Disabling the old command stays. RadioStateChanged is raised either way, with the
        /// controller as sender and the new state mapped through GetRadioState.
        /// </summary>
        void Controller_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            if (e.PreviousState.State == e.CurrentState.State)
                return;
            if (IsRadioStateChanged(e.PreviousState.State, e.CurrentState.State))
            {
                if (CanSwitchRadio)
                {
                    if (RadioOn)
                        ActiveStateCommand = new DisableRadioCommand(Controller);
                    else
                        ActiveStateCommand = new EnableRadioCommand(Controller);
                }
                if (_radioStateChanged != null)
                {
                    _radioStateChanged(Controller, new RadioStateChangedEventArgs(GetRadioState(e.CurrentState.State)));
                }
            }
        }

        /// <summary>
        /// True only when the device is Enabled and its radio state is settled On or Off; Enabling
        /// or Disabling gives false.
        /// </summary>
        public virtual bool CanSwitchRadio
        {
            get
            {
                bool enable = false;
                if (Enabled)
                {
                    switch (GetRadioState(DeviceState.State))
                    {
                        case RadioState.Off:
                        case RadioState.On:
                            enable = true;
                            break;
                        default:
                            break;
                    }
                }
                return enable;
            }
        }

        /// <summary>
        /// Returns true only when the controller reports the command as Forwarded and the result in
        /// smsg has the value "OK". Both checks always run, so a forwarded command that has no
        /// result still returns false.
        /// </summary>
        public bool SwitchRadio(bool radioOn)
        {
            bool ret = true;
            DeviceRadio msg = new DeviceRadio()
            {
                Enable=radioOn,
                //Should use the radio this property belongs to,
                //not always the wwan controller
                TechnologyType=Controller.TechnologyType
            };
            SMApplicationMessage smsg = new SMApplicationMessage()
            {
                Param=msg,
                TypeId=nameof(DeviceRadio)
            };
            // smsg is passed by ref, and its Result is read only after this call returns.
            if (Controller.SubmitCommand(ref smsg) != CommandStatus.Forwarded)
            {
                //Relay command to device failed
                ret = false;
            }
            if (smsg.Result==null 
                || smsg.Result.value != "OK")
            {
                //Device returned failure
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Called with each incoming state; the comments below say what returning false does.
        /// Example: with the device Registered, RadioDisabling sets IsDisabling and raises
        /// RadioStateChanged with Disabling; a repeated RadioDisabling raises nothing; a later
        /// RadioOff clears both flags.
        /// </summary>
        internal override bool CoerceDeviceState(BaseDeviceState newState)
        {
            bool ret = true;
            if (newState.State == PhysicalState.RadioEnabling)
            {
                // To radioOn state
                if (!IsEnabling)
                {
                    IsDisabling = false;
                    IsEnabling = true;
                    if (_radioStateChanged != null)
                    {
                        _radioStateChanged(Controller, new RadioStateChangedEventArgs(GetRadioState(newState.State)));
                    }
                }

                // Coerce to hide radioEnabling state from DeviceState
                ret = false;
            }
            else if (newState.State == PhysicalState.RadioDisabling)
            {
                // To radioOff state
                if (!IsDisabling)
                {
                    IsEnabling = false;
                    IsDisabling = true;
                    if (_radioStateChanged != null)
                    {
                        _radioStateChanged(Controller, new RadioStateChangedEventArgs(GetRadioState(newState.State)));
                    }
                }

                // Coerce to hide radioDisabling state from DeviceState
                ret = false;
            }
            else
            {
                // If a transition was under way and the new state equals the controller's current
                // one, listeners get the settled state here, because Controller_DeviceStateChanged
                // drops a pair of equal states.
                if ((IsEnabling || IsDisabling) && Controller.DeviceState.State == newState.State)
                {
                    if (_radioStateChanged != null)
                    {
                        _radioStateChanged(Controller, new RadioStateChangedEventArgs(GetRadioState(newState.State)));
                    }
                }

                IsDisabling = false;
                IsEnabling = false;
            }

            return ret;
        }

        /// <summary>
        /// Detaches this class's handlers before the base class detaches its own.
        /// </summary>
        protected override void UnsubscribeFromEvents()
        {
            Controller.DeviceStateChanged -= Controller_DeviceStateChanged;
            Controller.Initialized -= Controller_Initialized;
            
            base.UnsubscribeFromEvents();
        }
	
        /// <summary>
        /// True when an on radio goes off or starts a transition, or when an off radio turns on,
        /// starts a transition or heads to ShuttingDown. For example, Connected to Disconnected is
        /// false when both count as on, Registered to RadioDisabling is true, and RadioOff to
        /// ShuttingDown is true.
        /// </summary>
        bool IsRadioStateChanged(PhysicalState initialState, PhysicalState targetState)
        {
            bool ret = false;

            if (IsRadioOn(initialState) && (!IsRadioOn(targetState) || targetState == PhysicalState.RadioEnabling || targetState == PhysicalState.RadioDisabling))
                ret = true;
            if (!IsRadioOn(initialState) && (IsRadioOn(targetState) || targetState == PhysicalState.RadioEnabling || targetState == PhysicalState.RadioDisabling || (targetState==PhysicalState.ShuttingDown)))
                ret = true;

            return ret;
        }
	
        /// <summary>
        /// A state counts as on only if IsEnabled accepts it and it is one of the ten listed;
        /// states such as Searching, RadioOff and the two transitional ones count as off.
        /// </summary>
        bool IsRadioOn(PhysicalState physicalState)
        {
            bool ret = false;

            if (IsEnabled(physicalState))
            {
                switch (physicalState)
                {
                    case PhysicalState.Connected:
                    case PhysicalState.Connecting:
                    case PhysicalState.Registering:
                    case PhysicalState.Registered:
                    case PhysicalState.Attaching:
                    case PhysicalState.Attached:
                    case PhysicalState.Disconnecting:
                    case PhysicalState.Disconnected:
                    case PhysicalState.Detached:
                    case PhysicalState.Unregistered:
                        ret = true;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// The two transitional states map directly; every other state becomes On or Off through
        /// IsRadioOn.
        /// </summary>
        RadioState GetRadioState(PhysicalState physicalState)
        {
            RadioState ret;

            switch (physicalState)
            {
                case PhysicalState.RadioEnabling:
                    ret = RadioState.Enabling;
                    break;
                case PhysicalState.RadioDisabling:
                    ret = RadioState.Disabling;
                    break;
                default:
                    if (IsRadioOn(physicalState))
                        ret = RadioState.On;
                    else
                        ret = RadioState.Off;
                    break;
            }

            return ret;
        }
    }

    /// <summary>
    /// Reports fixed values: the radio is always on, never in transition, and always switchable.
    /// Only the getters are overridden, so the base event handlers still run and raise events,
    /// while each read of ActiveStateCommand returns a new EnableRadioCommand.
    /// </summary>
    public sealed class MockRadioProperties : RadioProperties
    {
        internal MockRadioProperties(DeviceController controller) : base(controller)
        { }

        public override bool RadioOn
        {
            get { return true; }
        }

        public override bool IsEnabling
        {
            get { return false; }
        }

        public override bool IsDisabling
        {
            get { return false; }
        }

        public override RadioStateCommand ActiveStateCommand
        {
            get { return new EnableRadioCommand(Controller); }
        }

        public override bool CanSwitchRadio
        {
            get { return true; }
        }
    }
}
