/*
 * Drives a radio device's raw state from radio on and off events. SubscribeEvents attaches a
 * handler to ApplicationController's radio-state event, and the handler ignores events for other
 * technologies. UpdateRadioStatus writes the new raw state under the state locks and then runs the
 * load and change notifications.
 */
namespace PelsaTor.Presentation {
    using System;
    using System.Diagnostics;
    using PelsaTor.Common;

    public abstract class SimpleRadioDevice : NetworkDevice, IRadioDevice {

        protected SimpleRadioDevice(TechnologyType technologyType)
            : base(technologyType) {
        }

        #region DevieRaidoStateChangedCallback
        private void ApplicationController_DeviceRadioStateChanged(object sender, GenericEventArgs<DeviceRadio> e) {
            // Events for other technology types are ignored.
            if (e.Message.TechnologyType != this.TechnologyType) {
                return;
            }
            UpdateRadioStatus(e.Message.Enable);
        }
        #endregion
        /// <summary>
        /// Subscribes to need Device States.
        /// </summary>
        public override void SubscribeEvents() {
            base.SubscribeEvents();
            ApplicationController.Instance.DeviceRadioStateChanged += this.ApplicationController_DeviceRadioStateChanged;
        }

        internal virtual void UpdateRadioStatus(Boolean radioOn) {
                lock (stateUpdateLock) {
                try {
                    deviceStateReaderWriterLock.AcquireWriterLock(writeTimeout);
                    try {
                        // Radio on moves to standby initiation and radio off to unactivated; lock
                        // order and timeout handling match UpdateConnectionState in
                        // NetworkDevice2.
                        this.UpdateDeviceRawState(radioOn ? RawNetWorkDeviceState.STATE_STANDBY_INITIATION : RawNetWorkDeviceState.STATE_UNACTIVATED);
                    }
                    finally {
                        deviceStateReaderWriterLock.ReleaseWriterLock();
                    }
                    AfterLoadingDeviceState();
                    OnDeviceStateChanged();
                }
                catch (ApplicationException e) {
                    SMTraceUtility.Trace(TraceLevel.Error, e);
                }
            }
        }
    }
}
