/*
 * Runs the program's business jobs end to end through ApplicationManager and the WWAN device
 * controller, as the view models would, against the local service host. The jobs are start-up
 * data, saving and removing a profile, sending and receiving SMS, connecting with statistics, the
 * conditions for connecting, activation and its reminder, and a power cycle. Await turns
 * callback-style calls into blocking ones. MoveWwan pushes state changes the way the service
 * reports them. Service.Eventually polls for effects that arrive as notifications. Each test puts
 * the radio, power, modem state and profiles back as it found them, because every test shares one
 * host and one started business layer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>
    /// The main program's business-level jobs, driven through the business layer as the view models
    /// drive it, against the service stand-in. Each test leaves the stand-in as it found it.
    /// </summary>
    [Collection("service")]
    public class JobsTests
    {
        /// <summary>
        /// Fetched anew for each test instance from the device manager that StartBusiness brought
        /// up.
        /// </summary>
        private readonly WwanDeviceController _wwan;

        public JobsTests()
        {
            Assert.True(Service.StartBusiness());
            _wwan = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
        }

        // Runs an asynchronous business call and waits for its onFinished.
        internal static T Await<T>(Action<GenericEventHandler<T>> start, out object sender)
        {
            // The callback may run on another thread, so the result and sender are captured in
            // locals and the event signals when they are set; after 40 s the test fails with "no
            // onFinished".
            T result = default(T);
            object from = null;
            ManualResetEvent done = new ManualResetEvent(false);
            start((s, e) => { from = s; result = e.Message; done.Set(); });
            Assert.True(done.WaitOne(40000), "no onFinished");
            sender = from;
            return result;
        }

        /// <summary>
        /// Current physical state of the WWAN modem, read fresh on every access.
        /// </summary>
        private PhysicalState WwanState { get { return _wwan.DeviceState.State; } }

        [Fact]
        public void StartUpReadsDevicesProfilesAndSim()
        {
            // Device info arrives asynchronously after start-up, so it is polled before any field
            // is read.
            Assert.True(Service.Eventually(() => _wwan.DeviceInfo != null));
            Assert.Equal("350000000000001", ((WwanDeviceInfo)_wwan.DeviceInfo).IMEI);
            Assert.Equal(PhysicalState.STATE_IDLE, WwanState);
            Assert.True(((WwanDeviceState)_wwan.DeviceState).Activated);
            GpsDeviceController gps = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();
            Assert.Equal("Stand-in GPS", gps.DeviceInfo.DeviceName);
            Assert.Equal("internet", ((WwanTechnologyProfile)ApplicationManager.ProfileManager.GetTechnologyProfile("wwan-default")).APN);
            Assert.NotNull(ApplicationManager.ProfileManager.GetLocationProfile("_default_"));
            object sender;
            // The lambda hands Await's callback to the call as its onFinished argument, and the
            // call's reply comes back as sim.
            BroadbandSIMStatus sim = Await<BroadbandSIMStatus>(done => _wwan.GetSimStatus(true, done, false, null), out sender);
            Assert.Equal(WwanSimStatus.SIM_STATUS_OK, sim.Status);
            PinPukRetries retries = Await<PinPukRetries>(done => _wwan.GetPinPukRetries(true, done, false, null), out sender);
            // The retry counts must match what the host reports.
            Assert.Equal(3, retries.PinRetries);
            Assert.Equal(10, retries.PukRetries);
        }

        [Fact]
        public void SavedProfileIsListedUntilDeleted()
        {
            WwanTechnologyProfile profile = new WwanTechnologyProfile { ID = "job-profile", Alias = "Job", APN = "job.apn" };
            // Saving stores the profile on the host with its APN and lists it in the WWAN group.
            Assert.True(ApplicationManager.ProfileManager.SaveProfile(profile));
            Assert.Contains(ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false), p => p.ID == "job-profile");
            Assert.Equal("job.apn", ((WwanTechnologyProfile)Service.Host.State.TechnologyProfiles.Find(p => p.ID == "job-profile")).APN);
            ProfileItem item = ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false).Find(p => p.ID == "job-profile");
            Assert.True(ApplicationManager.ProfileManager.RemoveProfile(item));
            Assert.Null(Service.Host.State.TechnologyProfiles.Find(p => p.ID == "job-profile"));
            // A second removal of the same item returns false, because the host no longer has it.
            Assert.False(ApplicationManager.ProfileManager.RemoveProfile(item));
        }

        [Fact]
        public void SmsListSendReadStatusAndDelete()
        {
            ISmsController sms = _wwan.SMS;
            // SMS availability is reported asynchronously, so it is polled first.
            Assert.True(Service.Eventually(() => sms.IsSmsWorking), "sms working");
            object sender;
            BroadbandSendSMSResponse sent = Await<BroadbandSendSMSResponse>(done =>
                sms.SendSms(new List<string> { "5550199" }, "job text", SMSSendPriority.Normal, null, done, null, 1), out sender);
            // A NetworkErrorCode of 0 marks a successful send; the bad-number test expects
            // non-zero.
            Assert.Equal(0, sent.NetworkErrorCode);
            SmsMessage message = null;
            // The failure message includes the message count and the host's SMS database to help
            // diagnose a miss.
            Assert.True(Service.Eventually(() => (message = sms.Messages.Find(m => m.Text == "job text")) != null), sms.Messages.Count + " " + Service.Host.State.SmsDatabase);
            Assert.Equal("5550199", message.DestinationMDNs[0]);

            // Receive builds the notification for an incoming message, and Notify pushes it to the
            // business layer as the service would.
            Service.Host.Notify(Service.Host.State.Receive("5550123", "job inbox"));
            SmsMessage received = null;
            Assert.True(Service.Eventually(() => (received = sms.Messages.Find(m => m.Text == "job inbox")) != null), "received");
            Assert.Equal(PelsaTor.Presentation.SmsMessageStatus.RECEIVED_UNREAD, received.MessageStatus);
            // Marking as read moves the message from RECEIVED_UNREAD to RECEIVED_READ in the
            // controller's list; the status is then set back to Unread.
            Assert.True(sms.SetSmsAsRead(received), "read");
            Assert.Equal(PelsaTor.Presentation.SmsMessageStatus.RECEIVED_READ, sms.Messages.Find(m => m.Text == "job inbox").MessageStatus);
            Assert.True(sms.SetSmsStatus(received, SMSMessageStatus.Unread), "status");

            // Both messages are deleted so the list holds neither afterwards.
            Assert.True(sms.DeleteSms(message));
            Assert.True(sms.DeleteSms(received));
            Assert.DoesNotContain(sms.Messages, m => m.Text == "job text" || m.Text == "job inbox");
        }

        [Fact]
        public void SmsToABadNumberOrWithoutNetworkFails()
        {
            object sender;
            BroadbandSendSMSResponse sent = Await<BroadbandSendSMSResponse>(done =>
                _wwan.SMS.SendSms(new List<string> { "555-CALL" }, "bad", SMSSendPriority.Normal, null, done, null, 1), out sender);
            Assert.NotEqual(0, sent.NetworkErrorCode);
            // Changing the status of a message ID the host doesn't hold returns false.
            Assert.False(_wwan.SMS.SetSmsStatus(new SmsMessage { MessageID = 99999 }, SMSMessageStatus.Read));
        }

        [Fact]
        public void ConnectWithProfileCountsStatisticsAndDisconnects()
        {
            // Connecting by profile ID makes the host record wwan-default as the active profile,
            // and the profile's state turns Connected.
            Assert.True(ApplicationManager.ProfileManager.Connect("wwan-default"));
            Assert.True(Service.Eventually(() => _wwan.NetworkProperties.IsConnected));
            Assert.Equal("wwan-default", Service.Host.State.ActiveTechnologyProfiles.ProfileNames[0]);
            Assert.True(Service.Eventually(() => ApplicationManager.ProfileManager["wwan-default"].State == ProfileState.Connected), "profile connected");
            // No branding file was read, so there is no provider.
            Assert.Null(BroadbandBranding.Provider);
            // Once connected, the modem's default command becomes Disconnect.
            Assert.True(Service.Eventually(() => _wwan.ActiveStateCommand is DisconnectCommand), "default command");
            // The connection panel shows the network's technology and its signal, not "No service".
            Assert.Equal(WwanTechnologyType.HSDPA, _wwan.DeviceState.WwanTechnologyType);
            Assert.Equal(73, _wwan.DeviceState.SignalRSSI);
            ManualResetEvent counted = new ManualResetEvent(false);
            ulong bytesIn = 0;
            // The handler keeps the latest BytesIn and signals; with a 200 ms period at least one
            // update must arrive within 5 s and count some bytes in.
            EventHandler<ConnectionStatisticsUpdateEventArgs> onStatistics = (s, e) => { bytesIn = e.BytesIn; counted.Set(); };
            _wwan.NetworkProperties.ConnectionStatisticsUpdate += onStatistics;
            _wwan.NetworkProperties.ConnectionStatisticsUpdatePeriod = 200;
            Assert.True(counted.WaitOne(5000), "statistics");
            Assert.True(bytesIn > 0, "bytes " + bytesIn);
            // The handler is removed and the period set to 0 before disconnecting.
            _wwan.NetworkProperties.ConnectionStatisticsUpdate -= onStatistics;
            _wwan.NetworkProperties.ConnectionStatisticsUpdatePeriod = 0;

            Disconnect(_wwan);
            Assert.False(_wwan.NetworkProperties.IsConnected);
        }

        [Fact]
        public void ConnectNeedsAKnownProfileAndAnIdleDevice()
        {
            // An unknown profile ID is refused.
            Assert.False(ApplicationManager.ProfileManager.Connect("no-such-profile"));
            // With the radio off, connecting the known profile is also refused; the radio is then
            // switched back on and the test waits for idle, so later tests start from there.
            Assert.True(_wwan.RadioProperties.SwitchRadio(false));
            Assert.True(Service.Eventually(() => WwanState == PhysicalState.STATE_RADIOOFF));
            Assert.False(ApplicationManager.ProfileManager.Connect("wwan-default"));
            Assert.True(_wwan.RadioProperties.SwitchRadio(true));
            Assert.True(Service.Eventually(() => WwanState == PhysicalState.STATE_IDLE));
        }

        [Fact]
        public void UnactivatedDeviceOffersActivationAndItsReminderCanBePutOff()
        {
            WWanActivationModel model = WWanActivationModel.Instance;
            // Its finalizer writes to the console, which the runner has closed by the time the test domain unloads.
            GC.SuppressFinalize(model);
            ManualResetEvent reminded = new ManualResetEvent(false);
            GenericEventHandler<BroadbandActivationInfo> onReminder = (s, e) => reminded.Set();
            _wwan.ActivationReminder += onReminder;
            try
            {
                // Unactivated is a state no request reaches, so it is pushed as a service
                // notification, after which the modem's command becomes Activate.
                MoveWwan(PhysicalState.STATE_UNACTIVATED);
                Assert.True(Service.Eventually(() => _wwan.ActiveStateCommand is ActivateWwanCommand), "activate offered");
                // With no provider file named by the activation, the one the device state names is taken.
                lock (Service.Host.State)
                    Service.Host.State.Activation.ProviderXml = string.Empty;
                _wwan.Activation.ProviderXml = null;
                _wwan.DeviceState.ProviderXML = "carrier.xml";
                model.RefreshActivationData();
                Assert.Equal("carrier.xml", model.CurrentCarrier);
                // The wizard starts on its activation page and, with no provider, ends with activation by phone.
                Assert.True(model.IsReadyToActivate());
                Assert.False(model.CanActivateByWizard());
                // A device that is no Gobi has no carrier images to list.
                Assert.Empty(model.GetNonTierFirmwares());
                // A forced reminder runs the activation agent, which has nothing to run without a provider.
                model.ActivateAutomatically();
                // A reminder notification pushed to the business layer raises ActivationReminder,
                // which signals reminded.
                Service.Host.Notify(ServiceStandIn.ServiceState.Notification(MessageType.BroadbandActivationReminder, new BroadbandActivationInfo(), null));
                Assert.True(reminded.WaitOne(5000), "reminder");
                // Putting the reminder off for 30 days makes the host record 30.
                model.SetReminder(TimeSpan.FromDays(30));
                Assert.Equal(30, Service.Host.State.ReminderSuppressed);
            }
            finally
            {
                // Whatever happened above, the handler is removed, the host's provider file name
                // is restored and the modem is moved back to idle.
                _wwan.ActivationReminder -= onReminder;
                lock (Service.Host.State)
                    Service.Host.State.Activation.ProviderXml = WWanActivationModel.DefaultProviderFileName;
                MoveWwan(PhysicalState.STATE_IDLE);
                Assert.True(Service.Eventually(() => WwanState == PhysicalState.STATE_IDLE));
            }
        }

        // Moves the stand-in's modem to a state that no request reaches, as the service reports it.
        private static void MoveWwan(PhysicalState state)
        {
            // SetState changes the host's state under its lock and collects the notifications the
            // change produces; they are sent only after the lock is released.
            List<SMApplicationMessage> notifications = new List<SMApplicationMessage>();
            lock (Service.Host.State)
                Service.Host.State.SetState(TechnologyType.wwan, state, notifications);
            notifications.ForEach(Service.Host.Notify);
        }

        // Connects wwan-default once the profile list holds it again, then disconnects.
        internal static void ConnectAndDisconnect(WwanDeviceController wwan)
        {
            // After a power cycle the profile list fills again asynchronously, so the profile is
            // waited for before connecting.
            Assert.True(Service.Eventually(() => ApplicationManager.ProfileManager["wwan-default"] != null), "profile listed");
            Assert.True(ApplicationManager.ProfileManager.Connect("wwan-default"));
            Assert.True(Service.Eventually(() => wwan.NetworkProperties.IsConnected), "connected");
            Disconnect(wwan);
        }

        // Disconnects, then waits until the modem is idle and the profile list holds no connected WWAN profile.
        internal static void Disconnect(WwanDeviceController wwan)
        {
            // Disconnect must be accepted; the wait then needs both an idle modem and no connected
            // WWAN profile in the list.
            Assert.True(wwan.NetworkProperties.Disconnect());
            Assert.True(Service.Eventually(() => wwan.DeviceState.State == PhysicalState.STATE_IDLE
                && !ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false).Exists(p => p.State == ProfileState.Connected)), "idle");
        }

        [Fact]
        public void PowerOffAndOnAgainThenConnect()
        {
            // The WWAN tab's profile list listens, so power off drops the profiles until the device is ready again.
            ProfileItemEventHandler removed = item => { };
            // The empty handler is subscribed only so the profile list has a listener, and the
            // finally block always removes it.
            ApplicationManager.ProfileManager.ProfileRemoved += removed;
            try
            {
                // Powering off drops wwan-default from the list, and the radio can't be switched
                // on while the power is off.
                Assert.True(_wwan.PowerProperties.SwitchPower(false));
                Assert.True(Service.Eventually(() => WwanState == PhysicalState.STATE_POWEROFF));
                // The power button then offers Power on.
                Assert.True(Service.Eventually(() => _wwan.PowerProperties.ActiveStateCommand is PowerOnCommand), "power on offered");
                Assert.Null(ApplicationManager.ProfileManager["wwan-default"]);
                Assert.False(_wwan.RadioProperties.SwitchRadio(true));
                // Powering on returns the modem to idle and the command to Power off, and
                // connecting then works again.
                Assert.True(_wwan.PowerProperties.SwitchPower(true));
                Assert.True(Service.Eventually(() => WwanState == PhysicalState.STATE_IDLE));
                Assert.True(Service.Eventually(() => _wwan.PowerProperties.ActiveStateCommand is PowerOffCommand), "power off offered");
                ConnectAndDisconnect(_wwan);
            }
            finally
            {
                ApplicationManager.ProfileManager.ProfileRemoved -= removed;
            }
        }
    }
}
