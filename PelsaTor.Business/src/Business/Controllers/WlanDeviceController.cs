/*
 * Controls the Wi-Fi device. It owns both network and radio properties and exposes two events that
 * have explicit backing delegates. ProcessServiceNotification routes two kinds of message. A
 * connection-state message updates the signal level and raises SignalLevelChanged only when the
 * level differs, and it forwards traffic statistics every time. A WIFIEVENT goes to
 * ProcessWlanEvent, which maps event codes to physical-state changes, a full refresh, or a
 * forwarded message. Every notification then reaches the base handler. Unlike the other device
 * controllers, OnInitialize runs the base OnInitialize first.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class WlanDeviceController : DeviceController, INetworkProperties, IRadioProperties
    {
        private NetworkProperties _networkProperties;
        private RadioProperties _radioProperties;
        /// <summary>
        /// Backing delegates let the class test for subscribers and invoke them directly from its
        /// notification handlers.
        /// </summary>
        private EventHandler<SignalLevelChangedEventArgs> _signalLevelChanged;
        private GenericEventHandler<WIFIEVENT> _deviceMessage;

        internal WlanDeviceController() : base(TechnologyType.Wlan)
        { }

        #region event declaration

        public event EventHandler<SignalLevelChangedEventArgs> SignalLevelChanged
        {
            // The add and remove accessors only combine delegates into, or remove them from, the
            // private fields.
            add { _signalLevelChanged += value; }
            remove { _signalLevelChanged -= value; }
        }

        public event GenericEventHandler<WIFIEVENT> DeviceMessage
        {
            add { _deviceMessage += value; }
            remove { _deviceMessage -= value; }
        }

        #endregion

        public WlanDeviceState DeviceState
        {
            get { return (base.DeviceState as WlanDeviceState); }
        }

        public WlanDeviceInfo DeviceInfo
        {
            get { return (base.DeviceInfo as WlanDeviceInfo); }
        }

        #region Network properties

        public NetworkProperties NetworkProperties
        {
            get { return _networkProperties; }
        }

        public Type NetworkStatisticsType
        {
            get { return typeof(WlanCState); }
        }

        #endregion

        #region Radio properties

        public RadioProperties RadioProperties
        {
            get { return _radioProperties; }
        }

        #endregion

        #region Protected & Private methods

        protected override void OnInitialize()
        {
            // The base initialization runs before the WLAN state and the property objects are
            // created.
            base.OnInitialize();
            // An existing state object is kept; only a missing one is replaced.
            if (_deviceState == null)
                _deviceState = new WlanDeviceState();

            _networkProperties = new NetworkProperties(this);
            _radioProperties = new RadioProperties(this);
        }

        protected override void UnscribeFromEvents()
        {
        }

        protected override void SubscribeForEvents()
        {
        }

        protected override void Close()
        {
            // Both property objects are disposed, network first and then radio, before the base
            // close.
            _networkProperties.Dispose();
            _radioProperties.Dispose();

            base.Close();
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            return null;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new WlanDeviceState();
        }

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // For any other notification type the as-cast gives null, and control moves on to the
            // WIFIEVENT check.
            WifiConnectionStateChanged notifObj = notificationMessage.Notification as WifiConnectionStateChanged;
            if (notifObj != null)
            {
                // DeviceState is null when the base state is not a WlanDeviceState. In that case
                // both the signal update and the statistics event are skipped.
                if (DeviceState != null)
                {
                    // Signal Level can be checked here also...
                    if (!(notifObj.SignalLevel == DeviceState.SignalLevel))
                    {
                        // The new level is stored before the event is raised, so handlers reading
                        // DeviceState.SignalLevel see it. For example, with a stored level of 3, a
                        // notification of 4 updates the field and raises the event with 4, while a
                        // second notification of 4 does neither.
                        UpdateDeviceStateField("SignalLevel", notifObj.SignalLevel, false);

                        // A null delegate means no one has subscribed.
                        if (_signalLevelChanged != null)
                            _signalLevelChanged(this, new SignalLevelChangedEventArgs((notifObj.SignalLevel)));
                    }

                    // Statistics are forwarded on every connection-state notification, even when
                    // the signal level has not changed.
                    _networkProperties.RaiseConnectionStatisticsUpdateEvent(new ConnectionStatisticsUpdateEventArgs(
                        notifObj.BytesReceived,
                        notifObj.BytesSent,
                        notifObj.SessionTime));
                }
            }

            else if (notificationMessage.Notification is WIFIEVENT)
            {
                ProcessWlanEvent(notificationMessage.Notification as WIFIEVENT);
            }

            // The base handler runs for every notification, whichever branch above was taken.
            base.ProcessServiceNotification(notificationMessage);
        }
        private void ProcessWlanEvent(WIFIEVENT wifiEvent)
        {
            // The event value is turned into SMWIFI_EVENTS through its string form. A string that
            // is neither a member name nor a number makes Enum.Parse throw ArgumentException. A
            // numeric string with no matching case passes through the switch with no effect.
            switch ((SMWIFI_EVENTS)Enum.Parse(typeof(SMWIFI_EVENTS), wifiEvent.WIFIEvent.ToString()))
            {
                // Both disconnect reasons, a bad password or a lost connection, set the state back
                // to Enabled.
                case SMWIFI_EVENTS.WIFIEVENT_DISCONNECT_BAD_PASSWORD:
                case SMWIFI_EVENTS.WIFIEVENT_DISCONNECT_CONNECTION_LOST:
                    UpdateDeviceStateField("State", PhysicalState.Enabled);
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_CONNECTING:
                    UpdateDeviceStateField("State", PhysicalState.Connecting);
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_CONNECTED:
                    // A completed connection triggers a full state refresh instead of a single
                    // field update.
                    RefreshDeviceState();
                    break;
                // Cases that contain only a break are recognized but leave the device state
                // unchanged.
                case SMWIFI_EVENTS.WIFIEVENT_ROAMING_CONNECTED:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_INTERFACE_CONNECTED:
                    // A connected interface moves the state to Probing.
                    UpdateDeviceStateField("State", PhysicalState.Probing);
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_READY_TO_ASSOCIATE:
                case SMWIFI_EVENTS.WIFIEVENT_ROAMING_START:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_READY_TO_ROAM:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_ENABLE_FAILED_HWRFENABLED:
                case SMWIFI_EVENTS.WIFIEVENT_ROAMING_AP_LOST:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_ENABLE_FAILED_HWNOTFOUND:
                    // Missing hardware during enable sets the state to NotFound.
                    UpdateDeviceStateField("State", PhysicalState.NotFound);
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_DEBUG:
                case SMWIFI_EVENTS.WIFIEVENT_SIGNAL_LEVEL_CHANGE:
                case SMWIFI_EVENTS.WIFIEVENT_UNKNOWN_ERROR:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_CREDENTIALS_REQUIRED:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_CREDENTIALS_MIGRATED:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_RADIO_REQUEST:
                case SMWIFI_EVENTS.WIFIEVENT_ROAM_NETWORK_AUTH_SUCCESS:
                case SMWIFI_EVENTS.WIFIEVENT_ROAM_NETWORK_AUTH_FAILURE:
                case SMWIFI_EVENTS.WIFIEVENT_ROAM_VPN_NOT_SUPPORTED:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_ROAM_QUERY_MAC_ADDRESS:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_VPN_ROAM_QUALITY_PROBE_STATUS:
                    break;
                case SMWIFI_EVENTS.WIFIEVENT_VPN_ROAM_TIME_DIRECTION:
                    // The event is forwarded to DeviceMessage subscribers only when its string is
                    // non-empty and at least one handler is attached.
                    if (!string.IsNullOrEmpty(wifiEvent.WIFIEventStr))
                        if (_deviceMessage != null)
                            _deviceMessage(this, new GenericEventArgs<WIFIEVENT>(wifiEvent));
                    break;
            }
        }
        #endregion
    }
}
