/*
 * Network properties that report a fixed state: always connected, never connecting or
 * disconnecting, with no active profile, zero duration and no limited connection. The base
 * constructor reads the virtual IsConnected, so this override's true is already used there.
 */
using System;
using PelsaTor.Presentation;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public sealed class MockNetworkProperties : NetworkProperties
    {
        internal MockNetworkProperties(DeviceController controller) : base(controller) { }
        public override DeviceState DeviceState
        {
            get { return new DeviceState(); }
        }

        public override bool IsConnected
        {
            get { return true; }
        }

        public override bool IsConnecting
        {
            get { return false; }
        }

        public override bool IsDisconnecting
        {
            get { return false; }
        }

        public override string ActiveProfile
        {
            get { return null; }
        }

        public override TimeSpan ConnectionDuration
        {
            get { return new TimeSpan(); }
        }

        public override bool IsLimitedConnection
        {
            get { return false; }
        }

        public override int ConnectionStatisticsUpdatePeriod
        {
            // Always 5; assigned values are discarded and no request reaches the controller.
            get { return 5; }
            set { }
        }
    }
}
