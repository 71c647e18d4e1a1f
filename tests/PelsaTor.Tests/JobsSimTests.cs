/*
 * Drives SIM PIN and PUK handling, the GPS radio, VPN profile lookup, the connection log and
 * diagnostics through ApplicationManager's controllers. The business layer is started once against
 * the shared service host. Each job's callback result is checked alongside the host's recorded
 * state, such as PinEnabled and the retry counters. Async controller calls go through Sim, which
 * waits for the callback and returns the WWANError id it carried. Every SIM test ends with the PIN
 * disabled, so the next test finds an unlocked SIM.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Resources.WPF;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>SIM, GPS, VPN, connection log and diagnostics jobs through the business layer.</summary>
    [Collection("service")]
    public class JobsSimTests
    {
        private readonly WwanDeviceController _wwan;

        /// <summary>
        /// StartBusiness starts the layer only on its first call and returns the same result
        /// afterwards. Asserting it here makes every test fail at once if the service was never
        /// reached.
        /// </summary>
        public JobsSimTests()
        {
            Assert.True(Service.StartBusiness());
            _wwan = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
        }

        /// <summary>
        /// Passes the completion handler to start, waits through JobsTests.Await, and reads the
        /// error id from the callback's sender. The sender must be a WWANError, or the cast throws.
        /// </summary>
        private CM_ERROR Sim(System.Action<GenericEventHandler<OperationResults>> start)
        {
            object sender;
            JobsTests.Await(start, out sender);
            return ((WWANError)sender).ErrorID;
        }

        // The SIM asks for its PIN when the radio comes on, once the PIN is enabled through the client.
        private void LockSim()
        {
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ToggleIsPinEnabledAsync(true, "1234", done)));
            // Switching the radio off and back on makes the SIM ask for its PIN, because the PIN
            // was just enabled.
            Assert.True(_wwan.RadioProperties.SwitchRadio(false));
            Assert.True(Service.Eventually(() => _wwan.DeviceState.State == PhysicalState.STATE_RADIOOFF));
            Assert.True(_wwan.RadioProperties.SwitchRadio(true));
            // Waits until the controller both reports the lock and has made the unlock command its
            // active state command.
            Assert.True(Service.Eventually(() => _wwan.IsSimLocked && _wwan.ActiveStateCommand == UnlockWwanCommand.Command));
        }

        [Fact]
        public void UnlockWithPinAfterAWrongOneThenConnect()
        {
            // The WWAN tab's profile list listens, so the locked SIM drops the profiles until the SIM is ready again.
            ProfileItemEventHandler removed = item => { };
            ApplicationManager.ProfileManager.ProfileRemoved += removed;
            try
            {
                LockSim();
                CM_ERROR wrong = Sim(done => _wwan.UnlockSim("0000", done, false, null));
                Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PIN, wrong);
                // Each error id must map to a non-empty display string through its Global.ToString
                // key.
                Assert.NotEmpty(SR.GetString(Global.ToString(wrong)));
                // The host counts PIN retries down from 3. One wrong PIN leaves 2, and a correct
                // PIN restores 3.
                Assert.Equal(2, Service.Host.State.PinRetries);
                Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.UnlockSim("1234", done, false, null)));
                Assert.Equal(3, Service.Host.State.PinRetries);
                Assert.True(Service.Eventually(() => _wwan.DeviceState.State == PhysicalState.STATE_IDLE));
                JobsTests.ConnectAndDisconnect(_wwan);
            }
            finally
            {
                ApplicationManager.ProfileManager.ProfileRemoved -= removed;
                // Disabling the PIN in finally keeps a failed run from leaving the SIM locked for
                // later tests.
                Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ToggleIsPinEnabledAsync(false, "1234", done)));
            }
        }

        [Fact]
        public void UnblockWithPukOnceThePinRetriesAreUsedUp()
        {
            LockSim();
            Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PIN, Sim(done => _wwan.UnlockSim("1111", done, false, null)));
            Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PIN, Sim(done => _wwan.UnlockSim("2222", done, false, null)));
            // The third wrong PIN uses up the last retry, so the answer is PUK_REQUIRED instead of
            // INCORRECT_PIN.
            Assert.Equal(CM_ERROR.CM_ERROR_PUK_REQUIRED, Sim(done => _wwan.UnlockSim("3333", done, false, null)));
            Assert.True(Service.Eventually(() => _wwan.IsSimBlocked && _wwan.ActiveStateCommand == UnblockWwanCommand.Command));
            // While the SIM is blocked, even the correct PIN is refused with PUK_REQUIRED.
            Assert.Equal(CM_ERROR.CM_ERROR_PUK_REQUIRED, Sim(done => _wwan.UnlockSim("1234", done, false, null)));
            Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PUK, Sim(done => _wwan.UnblockSim("4321", "00000000", done, false, null)));
            // PUK retries count down from 10: one wrong PUK leaves 9, and a successful unblock
            // restores 10.
            Assert.Equal(9, Service.Host.State.PukRetries);
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.UnblockSim("4321", "12345678", done, false, null)));
            Assert.Equal(10, Service.Host.State.PukRetries);
            Assert.True(Service.Eventually(() => _wwan.DeviceState.State == PhysicalState.STATE_IDLE));
            // The unblock set the PIN to 4321, so it is changed back to 1234 before the PIN is
            // disabled.
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ChangePinAsync("4321", "1234", done, false, null)));
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ToggleIsPinEnabledAsync(false, "1234", done)));
        }

        [Fact]
        public void EnableChangeAndDisablePin()
        {
            // Enabling with a wrong PIN fails and leaves PinEnabled unchanged.
            Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PIN, Sim(done => _wwan.ToggleIsPinEnabledAsync(true, "9999", done)));
            Assert.False(Service.Host.State.PinEnabled);
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ToggleIsPinEnabledAsync(true, "1234", done)));
            Assert.True(Service.Host.State.PinEnabled);
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ChangePinAsync("1234", "5678", done, false, null)));
            // After the change, the old PIN 1234 no longer matches.
            Assert.Equal(CM_ERROR.CM_ERROR_INCORRECT_PIN, Sim(done => _wwan.ChangePinAsync("1234", "1111", done, false, null)));
            // The synchronous variant returns a result whose integer code is compared with the
            // enum value.
            Assert.Equal((int)CM_ERROR.CM_ERROR_SUCCESS, _wwan.ChangePin("5678", "1234").code);
            Assert.Equal(CM_ERROR.CM_ERROR_SUCCESS, Sim(done => _wwan.ToggleIsPinEnabledAsync(false, "1234", done)));
            Assert.False(Service.Host.State.PinEnabled);
        }

        [Fact]
        public void GpsRadioOffAndOn()
        {
            GpsDeviceController gps = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();
            Assert.True(gps.RadioProperties.SwitchRadio(false));
            Assert.True(Service.Eventually(() => gps.DeviceState.State == PhysicalState.STATE_RADIOOFF));
            Assert.True(gps.RadioProperties.SwitchRadio(true));
            Assert.True(Service.Eventually(() => gps.DeviceState.State == PhysicalState.STATE_IDLE));
        }

        [Fact]
        public void VpnProfileSettingsAreReadByName()
        {
            Assert.Equal("192.0.2.10", ApplicationManager.VpnController.GetProfile("Office").ServerIP);
            // A profile name the host does not know yields null.
            Assert.Null(ApplicationManager.VpnController.GetProfile("Nowhere"));
        }

        [Fact]
        public void FinishedConnectionIsInTheConnectionLog()
        {
            // The clear call's result code is compared with the host's Ok state as an int.
            Assert.Equal((int)ServiceStandIn.ServiceState.Ok, ApplicationManager.ServiceController.ClearConnectionLog().code);
            Assert.True(ApplicationManager.ProfileManager.Connect("wwan-default"));
            Assert.True(Service.Eventually(() => _wwan.NetworkProperties.IsConnected));
            JobsTests.Disconnect(_wwan);
            // GetConnectionLog returns a file path, and the log entries are read as XML text from
            // that file.
            string log = ApplicationManager.ServiceController.GetConnectionLog();
            Assert.Contains("<connectionType>64</connectionType>", File.ReadAllText(log));
            Assert.Contains("<IP>10.64.0.2</IP>", File.ReadAllText(log));
        }

        [Fact]
        public void DiagnosticsReportEachTest()
        {
            List<DiagnosticsData> results = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Subscribes before Run so that a quick answer is not missed.
            GenericEventHandler<List<DiagnosticsData>> onResult = (s, e) => { results = e.Message; done.Set(); };
            ApplicationManager.ServiceController.DiagnosticsResult += onResult;
            // The selected tests in one request, as the diagnostics tab sends them.
            ServiceController.Diagnotics.Run(new DiagnosticsData { DiagnosticType = DiagnosticsType.WWAN | DiagnosticsType.Connection,
                WWAN = WWANDiagnostic.Adapter | WWANDiagnostic.Radio, Connection = ConnectionDiagnostic.LocalIPAddress });
            Assert.True(done.WaitOne(5000));
            ApplicationManager.ServiceController.DiagnosticsResult -= onResult;
            Assert.Equal(3, results.Count);
            Assert.Equal(DiagnosticsResult.Pass, results.Find(r => r.WWAN == WWANDiagnostic.Radio).DiagnosticsResult);
            // The local IP address check is expected to fail against this host, while the radio
            // check passes.
            Assert.Equal(DiagnosticsResult.Fail, results.Find(r => r.DiagnosticType == DiagnosticsType.Connection).DiagnosticsResult);
        }
    }
}
