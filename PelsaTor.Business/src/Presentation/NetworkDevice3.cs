/*
 * Adds connection timing and the active profile alias to the NetworkDevice2 notifications.
 * OnConnectedStatusChanged records a Stopwatch timestamp when the device becomes connected and
 * clears it on disconnect. UIObservedConnectionTimeSpan turns that timestamp into days, hours,
 * minutes and seconds. GetConnectedStatus builds the message both notification overrides send, now
 * carrying the alias.
 */
namespace PelsaTor.Presentation {
    using System;
    using System.Diagnostics;
    using PelsaTor.Common;
    using PelsaTor.Presentation.ProfileManagement;

    public abstract class NetworkDevice3 : NetworkDevice2 {

        /// <summary>
        /// Sentinel meaning no connection start is recorded.
        /// </summary>
        private readonly long invalidTimeStamp = -1;
        private long connectionStartTimeStamp;

        /// <summary>
        /// Hides the base event; the overrides in this class raise only this event, not the one
        /// declared in NetworkDevice2.
        /// </summary>
        public new event ConnectionStateChangedEventHandler<ConnectionStateChanged> ConnectedStatusChanged;
        public new event ConnectionStateChangedEventHandler<ConnectionStateChanged> ConnectedStatusBubbleMessage;

        protected NetworkDevice3(TechnologyType technologyType)
            : base(technologyType) {
            this.connectionStartTimeStamp = this.invalidTimeStamp;
        }

        public TimeSpan UIObservedConnectionTimeSpan {
            get {
                if (this.connectionStartTimeStamp != this.invalidTimeStamp) {
                    // The arithmetic below treats elapsed as seconds: 90061.7 gives 1 day,
                    // remainder 3661.7, then 1 hour, 1 minute and 1 second, with the fraction
                    // dropped.
                    Double elapsed = SMStopwatch.ComputeElapsed(this.connectionStartTimeStamp);
                    int days = (int)elapsed / 86400;
                    elapsed = elapsed - (days * 86400);
                    int hours = (int)elapsed / 3600;
                    int min = (int)((elapsed)%3600)/60;
                    int secs = (int)((elapsed%3600))%60;

                    return new TimeSpan(days, hours, min, secs);
                }
                else {                                       
                    // Zero while disconnected or before any connection start was recorded.
                    return new TimeSpan();
                }
            }
        }

        public string ActiveProfileAlias {

            get {
                // Null rather than empty when disconnected or when the alias is empty, so callers
                // need to test only for null.
                if (!this.Connected)
                    return null;
                string alias = this.DeviceState.Alias;
                if (string.IsNullOrEmpty(alias))
                    return null;
                return alias;
            }
        }

        protected override void AfterLoadingDeviceState() {
            base.AfterLoadingDeviceState();
        }

        /// <summary>
        /// Called after detecting the connection status change event.
        /// </summary>
        protected override void OnConnectedStatusChanged() {
            if (ConnectedStatusChanged == null) {
                return;
            }

            if (!IsConnectedStatusChanged()) {
                return;
            }

            if (this.Connected) {
                // Set only after both early returns pass, so the connection timer starts or resets
                // only while a handler is attached to ConnectedStatusChanged.
                this.connectionStartTimeStamp = Stopwatch.GetTimestamp();
            } else {
                this.connectionStartTimeStamp = this.invalidTimeStamp;
            }

            ConnectionStateChangedEventArgs<ConnectionStateChanged> newStateEventArgs = this.GetConnectedStatus();

            BeginInvokeEventHandlers<ConnectionStateChanged>(this, newStateEventArgs, ConnectedStatusChanged);
        }

        protected override void OnConnectedStatusBubbleMessage() {
            if (ConnectedStatusBubbleMessage == null) {
                return;
            }

            if (!ShouldShowConnectedStatusBubbleMessage()) {
                return;
            }

            ConnectionStateChangedEventArgs<ConnectionStateChanged> newStateEventArgs = this.GetConnectedStatus();

            BeginInvokeEventHandlers<ConnectionStateChanged>(this, newStateEventArgs, ConnectedStatusBubbleMessage);
        }

        public virtual ConnectionStateChangedEventArgs<ConnectionStateChanged> GetConnectedStatus() {
            ConnectionStateChangedEventArgs<ConnectionStateChanged> newStateEventArgs =
            new ConnectionStateChangedEventArgs<ConnectionStateChanged>(new ConnectionStateChanged());

            string alias = String.Empty;
            // Alias and ConnectionName both carry the alias when connected and are empty
            // otherwise, while Connected becomes "True" or "False" as in the base class.
            if (this.Connected && ActiveProfileAlias != null) {
                alias = ActiveProfileAlias;
            }
            newStateEventArgs.Message.Alias = newStateEventArgs.Message.ConnectionName = alias;
            newStateEventArgs.Message.Connected = Connected.ToString();
            newStateEventArgs.Message.Device = TechnologyType.ToString();
            return newStateEventArgs;
        }

        /// <summary>
        /// Subscribes to need Device States.
        /// </summary>
        public override void SubscribeEvents() {
            base.SubscribeEvents();
        }

        /// <summary>
        /// Copies the profile's identity and flags into the short form, with its ID as Alias and
        /// its type as text.
        /// </summary>
        private TechProfileShort CreateTechProfileShort(ProfileItem profileItem) {
            TechnologyProfile profile = profileItem.Profile as TechnologyProfile;
            TechProfileShort shortProfile = new TechProfileShort {
                Alias = profile.ID,
                Global = profile.Global,
                Lock = profile.Lock,
                PreConfigured = profile.PreConfigured,
                Type = profile.Type.ToString(),
            };
            return shortProfile;
        }
    }
}
