/*
 * Keeps one process-wide registry of device controllers and tracks which connected network device
 * is in use. Initialize fills the list with a GPS controller and a WWAN controller and picks the
 * in-use device; Start calls Initialize when needed, subscribes to each controller's
 * DeviceStateChanged and starts it. On every state change the in-use device is recomputed as the
 * connected network device with the lowest metric. Handlers of InUseDeviceChanged and
 * DeviceStateChanged are then called asynchronously, one BeginInvoke per subscriber. Stop
 * unsubscribes, stops the controllers and clears the initialized flag, so the next Start rebuilds
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class DeviceManager : Manager
    {
        /// <summary>
        /// Static because it guards creation of the static singleton, separate from
        /// _inUseDeviceLock.
        /// </summary>
        private static readonly Object _locker = new object();
        private readonly object _inUseDeviceLock = new object();

        private DeviceControllerListManager<DeviceController> _deviceListManager;
        private DeviceStateChangedEventHandler _connectedChanged;
        /// <summary>
        /// Set by Initialize and cleared by Stop. Start reads it to decide whether to build a fresh
        /// device list.
        /// </summary>
        private bool _inItialized;

        #region Singleton
        private static DeviceManager _instance;

        private DeviceManager()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from creating two managers.
        /// </summary>
        internal static DeviceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceManager();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion Singleton

        #region public events

        private INetworkProperties _inUseDevice;

        public event EventHandler<InUseDeviceChangedEventArgs> InUseDeviceChanged;

        /// <summary>
        /// Counts controllers that implement INetworkProperties and report IsConnected; other
        /// controllers are skipped. Needs Initialize to have run, since the loop reads
        /// _deviceListManager directly.
        /// </summary>
        public short ConnectedCount
        {
            get
            {
                short cnt = 0;
                INetworkProperties iNetworkProperties;
                foreach (DeviceController c in _deviceListManager)
                {
                    iNetworkProperties = c as INetworkProperties;

                    if (iNetworkProperties != null && iNetworkProperties.NetworkProperties.IsConnected)
                    {
                        cnt++;
                    }
                }
                return cnt;
            }
        }

        public event DeviceStateChangedEventHandler DeviceStateChanged
        {
            add { _connectedChanged += value; }
            remove { _connectedChanged -= value; }
        }

        /// <summary>
        /// Returns null before Initialize; the filtered lists below treat that as empty.
        /// </summary>
        public ObservableCollection<DeviceController> Devices
        {
            get
            {
                if (_deviceListManager != null)
                {
                    return _deviceListManager.All();
                }
                return null;
            }
        }

        public DeviceController this[TechnologyType type]
        {
            get { return _deviceListManager[type]; }
        }

        public INetworkProperties InUseDevice
        {
            get { return _inUseDevice; }
        }

        /// <summary>
        /// Builds a new list on each read, so callers can change it without touching the registry.
        /// </summary>
        public List<DeviceController> PresentDevices
        {
            get
            {
                List<DeviceController> rv = new List<DeviceController>();
                if (Devices != null)
                {
                    foreach (DeviceController ah in Devices)
                    {
                        if (ah.Present)
                        {
                            rv.Add(ah);
                        }
                    }
                }
                return rv;
            }
        }

        public List<DeviceController> RadioDevices
        {
            get
            {
                List<DeviceController> rv = new List<DeviceController>();
                if (Devices != null)
                {
                    foreach (DeviceController ah in Devices)
                    {
                        if (ah is IRadioProperties)
                        {
                            rv.Add(ah);
                        }
                    }
                }
                return rv;
            }
        }

        public List<DeviceController> NetworkDevices
        {
            get
            {
                List<DeviceController> rv = new List<DeviceController>();
                if (Devices != null)
                {
                    foreach (DeviceController ah in Devices)
                    {
                        if (ah is INetworkProperties)
                        {
                            rv.Add(ah);
                        }
                    }
                }
                return rv;
            }
        }
        #endregion public events

        #region private events
        /// <summary>
        /// The in-use device is recomputed before any subscriber runs, so handlers that read
        /// InUseDevice see the updated value.
        /// </summary>
        private void deviceController_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            OnNetworkDeviceStateChanged();

            // raise connected changed event which simply raises a general event
            if (_connectedChanged != null)
            {
                // BeginInvoke on a delegate needs a single target, so the multicast delegate is
                // split and each subscriber is started on its own. The event args are dropped and
                // only the sender is passed on.
                foreach (DeviceStateChangedEventHandler del in _connectedChanged.GetInvocationList())
                {
                    del.BeginInvoke((DeviceController)sender, null, null);
                }
            }
        }

        /// <summary>
        /// InUseDeviceChanged fires only when both the old and the new in-use device are non-null
        /// and differ. A change from none to a device, or from a device to none, raises nothing,
        /// although _inUseDevice is still updated.
        /// </summary>
        private void OnNetworkDeviceStateChanged()
        {
            INetworkProperties lastUsedDevice = _inUseDevice;

            _inUseDevice = GetInUseDevice();

            if (_inUseDevice != null && lastUsedDevice != null)
            {
                if (!_inUseDevice.Equals(lastUsedDevice))
                {
                    InvokeEvent(this, InUseDeviceChanged, new InUseDeviceChangedEventArgs(lastUsedDevice, _inUseDevice));
                }
            }
        }
        #endregion

        #region public methods

        public override void Start()
        {
            if (!_inItialized)
            {
                Initialize();
            }

            // need to subscribe for events here...
            foreach (DeviceController d in _deviceListManager)
            {
                // we want to capture all network status changes, no matter what type.
                d.DeviceStateChanged += new EventHandler<DeviceStateChangedEventArgs>(deviceController_DeviceStateChanged);
                // Handlers are attached before Start, so state changes raised while the controller
                // starts are not missed.
                d.Start();
            }
        }

        public override void Stop()
        {
            if (_deviceListManager != null)
            {
                foreach (DeviceController d in _deviceListManager)
                {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler added in Start.
                    d.DeviceStateChanged -= new EventHandler<DeviceStateChangedEventArgs>(deviceController_DeviceStateChanged);
                    d.Stop();
                }
            }
            // The next Start calls Initialize again, which creates a new list manager and new
            // controllers.
            _inItialized = false;
        }

        public void Initialize()
        {
            // If Initialize is called directly before Start, Start skips its own call.
            _deviceListManager = new DeviceControllerListManager<DeviceController>();
            InitializeDevices();
            _inUseDevice = GetInUseDevice();
            _inItialized = true;
        }
        #endregion public methods

        #region private methods

        private void InitializeDevices()
        {
            _deviceListManager.Clear();

            // Each Add is guarded by the type index, so this adds at most one GPS controller and
            // one WWAN controller.
            if (_deviceListManager[TechnologyType.Gps] == null) _deviceListManager.Add(new GpsDeviceController());
            if (_deviceListManager[TechnologyType.Wwan] == null) _deviceListManager.Add(new WwanDeviceController());

            // init devices...
            foreach (DeviceController device in _deviceListManager)
            {
                // Every controller is initialized here, before Start attaches handlers to it and
                // starts it.
                device.Initialize();
            }
        }

        /// <summary>
        /// Scans the whole list without stopping, so with several matches the last one wins.
        /// Returns null when nothing matches or before Initialize.
        /// </summary>
        public TDeviceController GetDeviceController<TDeviceController>() where TDeviceController : DeviceController
        {
            TDeviceController device = null;
            if (_deviceListManager == null)
                return device;

            foreach (DeviceController d in _deviceListManager)
            {
                if (d is TDeviceController)
                {
                    device = d as TDeviceController;
                }
            }
            return device;
        }

        /// <summary>
        /// Uses the same per-subscriber BeginInvoke as above; the handlers run asynchronously and
        /// this call returns without waiting for them.
        /// </summary>
        private static void InvokeEvent<TEventArgs>(object sender, EventHandler<TEventArgs> eventDelegate, TEventArgs eventArgs) where TEventArgs : EventArgs
        {
            if (eventDelegate != null)
            {
                foreach (EventHandler<TEventArgs> del in eventDelegate.GetInvocationList())
                {
                    del.BeginInvoke(sender, eventArgs, null, null);
                }
            }
        }

        /// <summary>
        /// Picks the connected network device with the smallest DeviceState.Metric, under
        /// _inUseDeviceLock. With connected devices of metric 20 and then 10, the first is taken
        /// and then replaced by the second. On equal metrics the strict comparison keeps the
        /// earlier device. Returns null if none is connected.
        /// </summary>
        private INetworkProperties GetInUseDevice()
        {
            INetworkProperties inUseDevice = null;

            lock (_inUseDeviceLock)
            {
                foreach (DeviceController d in _deviceListManager)
                {
                    if (d is INetworkProperties)
                    {
                        INetworkProperties currentDevice = (INetworkProperties)d;

                        if (!currentDevice.NetworkProperties.IsConnected)
                        {
                            continue;
                        }

                        if (inUseDevice == null)
                        {
                            inUseDevice = currentDevice;
                        }
                        else if (inUseDevice.NetworkProperties.DeviceState.Metric > currentDevice.NetworkProperties.DeviceState.Metric)
                        {
                            inUseDevice = currentDevice;
                        }
                    }
                }
            }

            return inUseDevice;
        }
        #endregion private methods

        #region helpers

        public static bool IsWwanDeviceIdle()
        {
            // Assumes a WwanDeviceController is registered, which Initialize provides. Before
            // that, GetDeviceController returns null and this read throws NullReferenceException.
            return Instance.GetDeviceController<WwanDeviceController>().DeviceState.State == PhysicalState.Idle;
        }

        public static bool IsWwanDeviceUnactivated()
        {
            return Instance.GetDeviceController<WwanDeviceController>().DeviceState.State == PhysicalState.Unactivated;
        }

        #endregion
    }
}
