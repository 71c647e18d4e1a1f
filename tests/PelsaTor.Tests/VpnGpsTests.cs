using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Interop;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>GPS connect and VPN start/stop through the business layer against the stand-ins.</summary>
    [Collection("service")]
    public class VpnGpsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so StartBusiness runs before every test and
        /// must return true even when the layer is already running.
        /// </summary>
        public VpnGpsTests()
        {
            Assert.True(Service.StartBusiness());
        }

        [Fact]
        public void GpsConnectDeliversFixesUntilDisconnect()
        {
            GpsDeviceController gps = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();
            Assert.True(Service.Eventually(() => gps.DeviceState.State == PhysicalState.STATE_IDLE));
            object sender;
            gps.StartRefreshData();
            // Await hooks the completion callback onto LocationFixed and returns the first fix;
            // the sender is not used.
            GpsLocationFix fix = JobsTests.Await<GpsLocationFix>(done => gps.LocationFixed += done, out sender);
            Assert.Equal(Service.Host.State.Latitude, fix.Lattitude);
            Assert.Equal(Service.Host.State.Satellites, gps.DeviceState.Satellites);
            // The GPS settings are saved as a copy of the GPS profile, which replaces the listed one.
            GpsTechnologyProfile copy = new GpsTechnologyProfile { ID = gps.DefaultProfile.ID, Alias = "GPS copy" };
            Assert.True(ApplicationManager.ProfileManager.SaveProfile(copy));
            Assert.True(ApplicationManager.ProfileManager.Disconnect(gps.DefaultProfile.ID));
            // Disconnecting the GPS profile by its ID should bring the device back to idle.
            Assert.True(Service.Eventually(() => gps.DeviceState.State == PhysicalState.STATE_IDLE));
        }

        [Fact]
        public void VpnStartAndStopReachTheControllerStates()
        {
            VpnController vpn = ApplicationManager.VpnController;
            // The main window's WndProc: the layer's window messages go to the controller.
            System.Action<System.IntPtr, string, int, int> window = (hwnd, message, code, success) =>
            {
                // Only ConnectedMessage means connected; every other posted message is passed on
                // as a disconnect.
                if (message == Module1.ConnectedMessage) vpn.ConnectedEvent(code, success);
                else vpn.DisconnectedEvent(code, success);
            };
            // The handler is removed in finally, so it cannot outlive this test and drive a
            // controller in a later one.
            Module1.MessagePosted += window;
            try
            {
                vpn.Start();
                // Start lists the clients' profiles in the background, which fills InstalledVpns.
                Assert.True(Service.Eventually(() => vpn.InstalledVpns.Contains("Microsoft")));
                object sender;
                Assert.Equal(OperationResults.Success, JobsTests.Await<OperationResults>(done =>
                {
                    vpn.ConnectionOperationFinished += done;
                    // Before a connection, ActionCommand is the start command; it takes the
                    // profile to connect, and ConnectionOperationFinished reports the result.
                    vpn.ActionCommand.Invoke(new VpnProfile(VpnWrapper.ClientType.Microsoft, "Office"));
                }, out sender));
                VpnConnectionEventArgs state;
                Assert.True(vpn.GetVpnConnectionState(out state));
                Assert.Equal(VpnConnectionEventArgs.VpnConnectionState.Connected, state.Connected);
                Assert.IsType<StopVpnCommand>(vpn.ActionCommand);
                // The stop command is invoked without a profile.
                vpn.ActionCommand.Invoke(null);
                // This polls the object returned earlier, so it passes only if the controller
                // updates that same instance when the disconnect arrives.
                Assert.True(Service.Eventually(() => state.Connected == VpnConnectionEventArgs.VpnConnectionState.Disconnected));
                Assert.IsType<StartVpnCommand>(vpn.ActionCommand);
            }
            finally
            {
                Module1.MessagePosted -= window;
            }
        }
    }
}
