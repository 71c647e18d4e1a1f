/*
 * Controls the wired LAN device by narrowing the base state and info to LAN types, owning a
 * NetworkProperties object and naming LanCState as the statistics type. When a
 * LanConnectionStateChanged notification arrives, its IP address, gateway and DHCP flag are
 * written into the device state in one batched update. Every notification, LAN-specific or not, is
 * then passed to the base handler. OnInitialize creates the state only if none exists and builds
 * the network properties. Close disposes those properties before the base close, so it relies on
 * OnInitialize having run. No events are hooked and no notification list is returned.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Presentation;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public sealed class LanDeviceController : DeviceController, INetworkProperties
    {
        private NetworkProperties _networkProperties;

        internal LanDeviceController() : base(TechnologyType.Lan)
        { }

        public LanDeviceState DeviceState
        {
            get { return (base.DeviceState as LanDeviceState); }
        }

        public LanDeviceInfo DeviceInfo
        {
            get { return (base.DeviceInfo as LanDeviceInfo); }
        }

        #region Network properties

        public NetworkProperties NetworkProperties
        {
            get { return _networkProperties; }
        }

        /// <summary>
        /// Returns the statistics type itself, not an instance of it.
        /// </summary>
        public Type NetworkStatisticsType
        {
            get { return typeof(LanCState); }
        }

        #endregion

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // Any other notification type gives null here and skips the state update.
            LanConnectionStateChanged notifObj = notificationMessage.Notification as LanConnectionStateChanged;
            if (notifObj != null)
            {
                // The state fields are named by string keys and gathered into one dictionary, so
                // all three values go to UpdateDeviceStateFields in a single call.
                var updateFields = new Dictionary<string, object>();
                updateFields.Add("IP", notifObj.IPAddress);
                updateFields.Add("Gateway", notifObj.Gateway);
                updateFields.Add("DHCP", notifObj.DHCPEnabled);
                UpdateDeviceStateFields(updateFields);
            }
            // The base handler runs after the LAN fields are updated, and it runs for every
            // notification.
            base.ProcessServiceNotification(notificationMessage);
        }

        protected override void OnInitialize()
        {
            if (_deviceState == null)
                _deviceState = new LanDeviceState();

            _networkProperties = new NetworkProperties(this);
        }

        protected override void UnscribeFromEvents()
        {
        }

        protected override void SubscribeForEvents()
        {
        }

        protected override void Close()
        {
            // The network properties are disposed before the base close runs.
            _networkProperties.Dispose();
            
            base.Close();
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            return null;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new LanDeviceState();
        }
    }
}
