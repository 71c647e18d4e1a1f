/*
 * Value-type view over a NetworkDevice2 that exposes its device type, device state and ordered
 * state by reading them from the wrapped device on each access.
 */
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public struct DeviceStateDetail
    {
        private NetworkDevice2 networkDevice;

        public DeviceStateDetail(NetworkDevice2 networkDevice )
        {
            this.networkDevice = networkDevice;
        }

        public NetworkDeviceType DeviceType
        {
            get { return networkDevice.NetworkDeviceType; }
        }

        public BaseDeviceState DeviceState
        {
            get { return networkDevice.DeviceState; }
        }

        public NetworkDeviceBinaryStateSeries OrderedState
        {
            get { return networkDevice.OrderedState; }
        }
    }
} // End namespace
