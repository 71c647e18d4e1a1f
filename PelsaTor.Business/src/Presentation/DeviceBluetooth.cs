/*
 * Presents the Bluetooth radio as a device, built with the Bluetooth technology type and exposing
 * Bluetooth-typed state.
 */
#region Usings
using PelsaTor.Communication;
using PelsaTor.Common;
using PelsaTor.ThreadUtils;
using PelsaTor.Message;
#endregion

namespace PelsaTor.Presentation
{
	public sealed class DeviceBluetooth : SimpleRadioDevice
	{
        public DeviceBluetooth()
			: base(TechnologyType.BLUETOOTH)
		{
		}

        #region Operations

        public BluetoothDeviceState DeviceState
        {
            // The as cast gives null when the inherited state is not a BluetoothDeviceState.
            get { return base.DeviceState as BluetoothDeviceState; }
        }

        #endregion
	}
}
