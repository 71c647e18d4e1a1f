/*
 * Holds the VPN auto-connect and start-up options shared by VPN client view models, with change
 * notification on the user-facing flags. When built with a window it subscribes to WWAN
 * connection-state events. It keeps Enable_AutoConnectVPN false while the modem is connected,
 * connecting, disconnecting or cancelling, and true otherwise. OnDispose detaches that
 * subscription.
 */
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Interop;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    public abstract class VPNClientViewModelBase : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Set by the window constructor; left null by the parameterless one.
        /// </summary>
        protected readonly System.Windows.Window _window;
        private bool _autoConnectVPNEnabled;
        private bool _autoConnectVPN;
        private bool _startAutomatically;

        public PelsaTor.Interop.VpnWrapper.ClientType ClientType { get; set; }

        /// <summary>
        /// The setter raises no notification; each writer in this class raises
        /// "Enable_AutoConnectVPN" by name right after writing.
        /// </summary>
        public bool Enable_AutoConnectVPN
        {
            get { return _enable_autoconnectvpn; }
            set
            {
                _enable_autoconnectvpn = value;
            }
        }

        /// <summary>
        /// Equal values return without notification. Turning this off also clears AutoConnectVPN,
        /// whose own notification fires first; turning it on leaves AutoConnectVPN unchanged.
        /// </summary>
        public bool AutoConnectVPNEnabled
        {
            get { return _autoConnectVPNEnabled; }
            set
            {
                if (value == _autoConnectVPNEnabled)
                    return;

                _autoConnectVPNEnabled = value;

                if (!value)
                    AutoConnectVPN = false;
                OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.AutoConnectVPNEnabled));
            }
        }

        public bool AutoConnectVPN
        {
            get { return _autoConnectVPN; }
            set
            {
                if (value == _autoConnectVPN)
                    return;

                _autoConnectVPN = value;
                OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.AutoConnectVPN));
            }
        }

        public bool StartAutomatically
        {
            get { return _startAutomatically; }
            set
            {
                if (value == _startAutomatically)
                    return;

                _startAutomatically = value;
                OnPropertyChanged(this.PropertyNameNotifier.PropertyName(c => c.StartAutomatically));
            }
        }

        PelsaTor.Business.Controllers.WwanDeviceController _wwanDevice;

        /// <summary>
        /// This constructor never subscribes to the WWAN controller, so _wwanDevice stays null
        /// for instances built this way.
        /// </summary>
        public VPNClientViewModelBase()
        {
        }

        protected override void OnDispose()
        {
            // Skipping the unsubscribe when _wwanDevice is null covers instances built without a
            // window.
            if (_wwanDevice != null)
                _wwanDevice.NetworkProperties.ConnectionStateChanged -= NetworkProperties_ConnectionStateChanged;
            base.OnDispose();
        }

        private void NetworkProperties_ConnectionStateChanged(object sender, Business.Controllers.ConnectionStateChangedEventArgs e)
        {
            // Any active or transitional state disables auto-connect; only the
            // remaining states enable it.
            if (e.ConnectionState == Business.Controllers.ConnectionState.Connected || e.ConnectionState== Business.Controllers.ConnectionState.Connecting 
                || e.ConnectionState == Business.Controllers.ConnectionState.Disconnecting 
                || e.ConnectionState == Business.Controllers.ConnectionState.CancellingConnect)
            {
                Enable_AutoConnectVPN = false;
                OnPropertyChanged("Enable_AutoConnectVPN");
            }
            else
            {
                Enable_AutoConnectVPN = true;
                OnPropertyChanged("Enable_AutoConnectVPN");
            }
        }

        /// <summary>
        /// Subscribes before reading the initial state. It first forces the flag false with a
        /// notification, then sets it from the current modem state. Unlike the event handler, a
        /// HwTurnedOff device state here also disables auto-connect.
        /// </summary>
        public VPNClientViewModelBase(System.Windows.Window window)
        {
            _window = window;
            _wwanDevice = PelsaTor.Business.Controllers.ApplicationManager.DeviceManager.GetDeviceController<PelsaTor.Business.Controllers.WwanDeviceController>();
            _wwanDevice.NetworkProperties.ConnectionStateChanged += NetworkProperties_ConnectionStateChanged;

            _enable_autoconnectvpn = false;
            OnPropertyChanged("Enable_AutoConnectVPN");
            if (_wwanDevice.NetworkProperties.IsConnected || _wwanDevice.NetworkProperties.IsConnecting || _wwanDevice.NetworkProperties.IsDisconnecting || _wwanDevice.NetworkProperties.IsCancellingConnect || _wwanDevice.NetworkProperties.DeviceState.State == Presentation.PhysicalState.HwTurnedOff)
            {
                Enable_AutoConnectVPN = false;
                OnPropertyChanged("Enable_AutoConnectVPN");
            }
            else
            {
                Enable_AutoConnectVPN = true;
                OnPropertyChanged("Enable_AutoConnectVPN");
            }

        }
        private bool _enable_autoconnectvpn;

        #endregion

    }
}
