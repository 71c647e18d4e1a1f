/*
 * Immutable carriers that take device, connection, radio, service and WWAN notifications from
 * whoever raises them to event handlers. Each constructor copies its arguments into readonly
 * fields, and each property only returns them, so every subscriber sees the values as they were at
 * construction. No argument is checked, so null references and any integer or ulong value pass
 * through unchanged.
 */
using System;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Carries the ConnectionState given to the constructor; it cannot be changed afterwards.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        readonly ConnectionState _connectionState;

        public ConnectionStateChangedEventArgs(ConnectionState connectionState)
        {
            _connectionState = connectionState;
        }

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
        }
    }

    /// <summary>
    /// Carries the RadioState given to the constructor.
    /// </summary>
    public class RadioStateChangedEventArgs : EventArgs
    {
        readonly RadioState _state;

        public RadioStateChangedEventArgs(RadioState state)
        {
            _state = state;
        }

        public RadioState RadioState
        {
            get { return _state; }
        }
    }

    /// <summary>
    /// Pairs the state that was left with the state that was entered, so a handler can tell which
    /// transition happened and not only where the device ended up.
    /// </summary>
    public class DeviceStateChangedEventArgs : EventArgs
    {
        readonly BaseDeviceState _previousState;
        readonly BaseDeviceState _currentState;

        public DeviceStateChangedEventArgs(BaseDeviceState previousState, BaseDeviceState currentState)
        {
            _previousState = previousState;
            _currentState = currentState;
        }

        public BaseDeviceState PreviousState
        {
            get { return _previousState; }
        }

        public BaseDeviceState CurrentState
        {
            get { return _currentState; }
        }
    }

    /// <summary>
    /// Holds the same two states as DeviceStateChangedEventArgs but does not derive from EventArgs,
    /// so it is a plain value rather than event data; the two classes cannot be converted into each
    /// other.
    /// </summary>
    public class DeviceStateTransitPair
    {
        readonly BaseDeviceState _previousState;
        readonly BaseDeviceState _currentState;

        public DeviceStateTransitPair(BaseDeviceState previousState, BaseDeviceState currentState)
        {
            _previousState = previousState;
            _currentState = currentState;
        }

        public BaseDeviceState PreviousState
        {
            get { return _previousState; }
        }

        public BaseDeviceState CurrentState
        {
            get { return _currentState; }
        }
    }


    /// <summary>
    /// Wraps one SMApplicationMessage for handlers of service notifications.
    /// </summary>
    public class ServiceNotificationEventArgs : EventArgs
    {
        readonly SMApplicationMessage _message;

        public ServiceNotificationEventArgs(SMApplicationMessage message)
        {
            _message = message;
        }

        public SMApplicationMessage Message
        {
            get { return _message; }
        }
    }

    /// <summary>
    /// Either reference may be null, because the constructor accepts any INetworkProperties value
    /// as given.
    /// </summary>
    public sealed class InUseDeviceChangedEventArgs : EventArgs
    {
        private readonly INetworkProperties _previousInUseDevice;
        private readonly INetworkProperties _newInUseDevice;

        public InUseDeviceChangedEventArgs(INetworkProperties previousInUseDevice, INetworkProperties newInUseDevice)
        {
            _previousInUseDevice = previousInUseDevice;
            _newInUseDevice = newInUseDevice;
        }

        public INetworkProperties Previous
        {
            get { return _previousInUseDevice; }
        }

        public INetworkProperties New
        {
            get { return _newInUseDevice; }
        }

    }

    /// <summary>
    /// Byte totals are unsigned 64-bit, so counts beyond the range of a 32-bit value still fit.
    /// Time is a plain int whose unit is whatever the caller passes.
    /// </summary>
    public sealed class ConnectionStatisticsUpdateEventArgs : EventArgs
    {
        readonly ulong _bytesIn;
        readonly ulong _bytesOut;
        readonly int _time;
        public ConnectionStatisticsUpdateEventArgs(ulong bytesIn, ulong bytesOut, int time)
        {
            _bytesIn = bytesIn;
            _bytesOut = bytesOut;
            _time = time;
        }

        public ulong BytesIn
        {
            get { return _bytesIn; }
        }

        public ulong BytesOut
        {
            get { return _bytesOut; }
        }

        public int Time
        {
            get { return _time; }
        }
    }

    /// <summary>
    /// The level is a raw int; no range is enforced here.
    /// </summary>
    public class SignalLevelChangedEventArgs : EventArgs
    {
        private readonly int _signalLevel;
        public SignalLevelChangedEventArgs(int signalLevel)
        {
            _signalLevel = signalLevel;
        }

        public int SignalLevel
        {
            get { return _signalLevel; }
        }
    }

    /// <summary>
    /// Network carries a WwanRoamingState value, stored exactly as it was given to the constructor.
    /// </summary>
    public class WwanNetworkChangedEventArgs : EventArgs
    {
        private readonly WwanRoamingState _network;
        public WwanNetworkChangedEventArgs(WwanRoamingState network)
        {
            _network = network;
        }

        public WwanRoamingState Network
        {
            get { return _network; }
        }
    }

    /// <summary>
    /// Holds the PinRetries and PukRetries counts as plain ints with no range check. It derives
    /// from EventArgs, so it can be used as event data even though its name lacks the EventArgs
    /// suffix.
    /// </summary>
    public class PinPukRetries : EventArgs
    {
        readonly int _pinRetries;
        readonly int _pukRetries;

        public PinPukRetries(int pinRetries, int pukRetries)
        {
            _pinRetries = pinRetries;
            _pukRetries = pukRetries;
        }

        public int PinRetries
        {
            get { return _pinRetries; }
        }
        public int PukRetries
        {
            get { return _pukRetries; }
        }
    }

    /// <summary>
    /// Carries the WwanTechnology value given to the constructor.
    /// </summary>
    public class WwanServiceProtocolChangedEventArgs : EventArgs
    {
        readonly WwanTechnology _technology;

        public WwanServiceProtocolChangedEventArgs(WwanTechnology technology)
        {
            _technology = technology;
        }

        public WwanTechnology Technology
        {
            get { return _technology; }
        }
    }
}
