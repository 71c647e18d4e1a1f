/*
 * Controller for the WAN technology type that exposes NetworkProperties plus WAN-typed state and
 * info, and turns RAS notifications from the service into connection events.
 * ProcessServiceNotification sends WANRAS payloads with a nonzero error code to ProcessRasError
 * and the rest to ProcessRasEvent. It raises ConnectPrompt for wanconnectprompt messages and then
 * always passes the message to the base. OnInitialize must run before Close, since it creates the
 * NetworkProperties that Close disposes.
 */
using System;
using System.Collections.Generic;

using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class WanDeviceController : DeviceController, INetworkProperties, IDeviceProperties
    {
        private NetworkProperties _networkProperties;

        internal WanDeviceController() : base(TechnologyType.Wan)
        {
        }

        #region INetworkProperties Members

        public NetworkProperties NetworkProperties
        {
            get { return _networkProperties; }
        }

        #endregion INetworkProperties Members

        /// <summary>
        /// Always typeof(WanCState), whatever the connection.
        /// </summary>
        public System.Type NetworkStatisticsType
        {
            get { return typeof(WanCState); }
        }

        #region IDeviceProperties Members

        /// <summary>
        /// Hides the base property and returns null when the base state object is not a
        /// WanDeviceState.
        /// </summary>
        public new WanDeviceState DeviceState
        {
            get { return base.DeviceState as WanDeviceState; }
        }

        public new WanDeviceInfo DeviceInfo
        {
            get { return base.DeviceInfo as WanDeviceInfo; }
        }

        #endregion IDeviceProperties Members

        #region Events
        /// <summary>
        /// These backing fields are raised synchronously from the RAS handlers below; with no
        /// subscribers nothing happens.
        /// </summary>
        private EventHandler _noDialToneError;

        public event EventHandler NoDialToneError
        {
            add { _noDialToneError += value; }
            remove { _noDialToneError -= value; }
        }

        private EventHandler _dialing;

        public event EventHandler Dialing
        {
            add { _dialing += value; }
            remove { _dialing -= value; }
        }

        private EventHandler _authenticating;

        public event EventHandler Authenticating
        {
            add { _authenticating += value; }
            remove { _authenticating -= value; }
        }

        private EventHandler _authenticated;

        public event EventHandler Authenticated
        {
            add { _authenticated += value; }
            remove { _authenticated -= value; }
        }

        private GenericEventHandler<WANConnectPrompt> _connectPrompt;

        public event GenericEventHandler<WANConnectPrompt> ConnectPrompt
        {
            add { _connectPrompt += value; }
            remove { _connectPrompt -= value; }
        }

        #endregion Events

        protected override void OnInitialize()
        {
            // The base runs first, and a WanDeviceState is created only if no state object exists
            // afterwards.
            base.OnInitialize();
            if (_deviceState == null)
                _deviceState = new WanDeviceState();

            // A new NetworkProperties, owned by this controller, is built on every OnInitialize
            // call.
            _networkProperties = new NetworkProperties(this);
        }

        protected override void UnscribeFromEvents()
        {
        }

        protected override void Close()
        {
            _networkProperties.Dispose();
            base.Close();
        }

        protected override void SubscribeForEvents()
        {
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            return null;
        }


        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new WanDeviceState();
        }

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // The payload type is tested before the type id, so a WANRAS notification never
            // reaches the connect-prompt branch.
            if (notificationMessage.Notification is WANRAS)
            {
                WANRAS rasEvent = notificationMessage.Notification as WANRAS;
                // A nonzero error code takes only the error path; the state carried with it is not
                // processed.
                if (rasEvent.ErrorCode != 0)
                    ProcessRasError(rasEvent.ErrorCode);
                else
                    ProcessRasEvent(rasEvent);
            }
            else if (notificationMessage.TypeId == "wanconnectprompt")
            {
                if (_connectPrompt != null)
                    _connectPrompt(this, new GenericEventArgs<WANConnectPrompt>(notificationMessage.Notification as WANConnectPrompt));
            }
            // Base processing runs for every notification, after the WAN-specific handling.
            base.ProcessServiceNotification(notificationMessage);
        }

        private void ProcessRasError(int errorCode)
        {
            switch (errorCode)
            {
                // Only the no-dial-tone error raises an event; every other code is dropped.
                case RasController.ERROR_NO_DIALTONE:
                    if (_noDialToneError != null)
                        _noDialToneError(this, EventArgs.Empty);
                    break;

                default:
                    break;
            }
        }

        private void ProcessRasEvent(WANRAS rasEvent)
        {
            // Enum.Parse maps the text form of RasConnState onto RASCONNSTATE. A name that
            // RASCONNSTATE lacks makes it throw ArgumentException.
            RASCONNSTATE cState = (RASCONNSTATE)Enum.Parse(typeof(RASCONNSTATE), rasEvent.RasConnState.ToString());

            switch (cState)
            {
                case RASCONNSTATE.RASCS_OpenPort:
                    {
                        // Connecting is raised only when the state derived from DeviceState.State
                        // is not already Connecting, so a repeated open-port step does not raise
                        // it twice. With no device state, nothing is raised.
                        if (DeviceState != null && NetworkProperties.GetConnectionState(DeviceState.State) != ConnectionState.Connecting)
                        {
                            _networkProperties.RaiseConnectionStateChangedEvent(ConnectionState.Connecting);
                        }
                    }
                    break;

                case RASCONNSTATE.RASCS_PortOpened:
                    break;

                case RASCONNSTATE.RASCS_ConnectDevice:
                    {
                        if (_dialing != null)
                            _dialing(this, EventArgs.Empty);
                    }
                    break;

                // All three authentication steps raise the same Authenticating event.
                case RASCONNSTATE.RASCS_Authenticate:
                case RASCONNSTATE.RASCS_ReAuthenticate:
                case RASCONNSTATE.RASCS_RetryAuthentication:
                    if (_authenticating != null)
                        _authenticating(this, EventArgs.Empty);
                    break;

                case RASCONNSTATE.RASCS_Authenticated:
                    if (_authenticated != null)
                        _authenticated(this, EventArgs.Empty);
                    break;
                default:
                    break;
            }
        }
    }
}
