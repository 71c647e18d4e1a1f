/*
 * Tracks a WLAN adapter by handling Wi-Fi events from the ApplicationController singleton once
 * SubscribeEvents has run. Each event is mapped to a raw device state under stateUpdateLock and
 * the device-state writer lock. Afterwards the device either refreshes fully or recomputes its
 * state and raises a change notification. Link-quality events write signal level and speed
 * straight into the WlanDeviceState.
 */
using System;
using System.Diagnostics;
using PelsaTor.Common;
using System.Windows.Forms;
using PelsaTor.Utilities;
using PelsaTor.Localization;
using PelsaTor.Data;
using PelsaTor.Message;

namespace PelsaTor.Presentation
{
    public sealed class DeviceWLAN : NetworkDevice3, IRadioDevice
    {
        public DeviceWLAN()
            : base(TechnologyType.WLAN)
        {
        }

        #region internal Properties

        /// <summary>
        /// Null when the base state is not a WlanDeviceState, and SignalLevel and the link-quality
        /// handler then throw.
        /// </summary>
        public WlanDeviceState DeviceState
        {
            get
            {
                return base.DeviceState as WlanDeviceState;
            }
        }

        public int SignalLevel { get { return this.DeviceState.SignalLevel; } }

        #endregion

        /// <summary>
        /// Requires a changed radio status first. Given that, moving to STATE_IDLE from
        /// STATE_UNMANAGED returns false, while moving there from STATE_DISABLED returns true.
        /// States not listed below, such as STATE_CONNECTED, return false.
        /// </summary>
        protected override bool ShouldShowRadioStatusBubbleMessage()
        {
            if (!this.IsRadioStatusChanged())
            {
                return false;
            }

            switch (this.RawDeviceState)
            {
                case RawNetWorkDeviceState.STATE_SEARCHING:
                case RawNetWorkDeviceState.STATE_IDLE:
                    return this.PreviousRawState != RawNetWorkDeviceState.STATE_UNMANAGED;
                case RawNetWorkDeviceState.STATE_DISABLED:
                case RawNetWorkDeviceState.STATE_RADIOOFF:
                case RawNetWorkDeviceState.STATE_LINKOFF:
                    return true;
            }

            return false;
        }


        private void ApplicationController_WiFiMessage(object sender, GenericEventArgs<WIFIEVENT> e)
        {
            // Serializes the handling of whole events, including the refresh or notification after
            // the writer lock is released. Any exception, such as a failed mapping, is traced at
            // Error level and swallowed.
            lock (this.stateUpdateLock)
            {
                try
                {
                    bool stateUpdated = false, doForceRefresh = false;
                    // Maps between the two enums by member name; Enum.Parse throws
                    // ArgumentException when SMWIFI_EVENTS has no member with that name.
                    SMWIFI_EVENTS eventType = (SMWIFI_EVENTS)Enum.Parse(typeof(SMWIFI_EVENTS), e.Message.WIFIEvent.ToString());

                    // Taken before the try, so the finally releases only a lock that was actually
                    // acquired.
                    this.deviceStateReaderWriterLock.AcquireWriterLock(writeTimeout);
                    try
                    {
                        switch (eventType)
                        {
                            case SMWIFI_EVENTS.RADIO_SWITCH_OFF:
                            case SMWIFI_EVENTS.RADIO_OFF:
                                stateUpdated = this.UpdateDeviceRawState(RawNetWorkDeviceState.STATE_DISABLED);
                                break;
                            case SMWIFI_EVENTS.RADIO_ON:
                                stateUpdated = this.UpdateDeviceRawState(RawNetWorkDeviceState.STATE_IDLE);
                                break;
                            case SMWIFI_EVENTS.CURRENT_NETWORK_CHANGED:
                                // Sets no raw state; the full refresh after the lock is released
                                // reloads it.
                                doForceRefresh = true;
                                break;
                            case SMWIFI_EVENTS.DEVICE_CONNECTING:
                                stateUpdated = this.UpdateDeviceRawState(RawNetWorkDeviceState.STATE_CONNECTING);
                                break;
                            case SMWIFI_EVENTS.SCANNING_STOP:
                                stateUpdated = this.UpdateDeviceRawState(RawNetWorkDeviceState.STATE_SEARCHING);
                                break;
                            case SMWIFI_EVENTS.WIFI_EVENT:
                                // Forwarded while the writer lock is still held; null or empty
                                // strings are dropped.
                                if (!string.IsNullOrEmpty(e.Message.WIFIEventStr))
                                {
                                    ApplicationController.Instance.InvokeWiFiDeviceMessageEvent(e.Message);
                                }
                                break;
                            case SMWIFI_EVENTS.DEVICE_INSERTED:
                            case SMWIFI_EVENTS.DEVICE_REMOVED:
                                //Nothing to do here for WLAN.
                                break;
                        }
                    }
                    finally
                    {
                        this.deviceStateReaderWriterLock.ReleaseWriterLock();
                    }

                    // A refresh replaces the notification path. Otherwise AfterLoadingDeviceState
                    // and OnDeviceStateChanged run only when UpdateDeviceRawState returned true.
                    if (doForceRefresh)
                    {
                        this.RefreshState();
                    }
                    else if (stateUpdated)
                    {
                        this.AfterLoadingDeviceState();
                        this.OnDeviceStateChanged();
                    }
                }
                catch (ApplicationException applicationEx)
                {
                    SMTraceUtility.Trace(SMTraceLevel.Error, applicationEx);
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Trace(SMTraceLevel.Error, ex);
                }
            }
        }


        /// <summary>
        /// Base subscriptions come first. Each call adds another pair of handlers to the singleton,
        /// so repeated calls handle every event more than once.
        /// </summary>
        public override void SubscribeEvents()
        {
            base.SubscribeEvents();

            ApplicationController.Instance.WifiEvent += new GenericEventHandler<WIFIEVENT>(this.ApplicationController_WiFiMessage);
            ApplicationController.Instance.WifiStateChanged += new ConnectionStateChangedEventHandler<WifiConnectionStateChanged>(Instance_WifiStateChanged);
        }

        /// <summary>
        /// Writes both values without stateUpdateLock or the writer lock, and raises no change
        /// notification.
        /// </summary>
        void Instance_WifiStateChanged(object sender, ConnectionStateChangedEventArgs<WifiConnectionStateChanged> e)
        {
            this.DeviceState.SignalLevel = e.Message.SignalLevel;
            this.DeviceState.Mbps = e.Message.LinkSpeed;
        }
    }
}
