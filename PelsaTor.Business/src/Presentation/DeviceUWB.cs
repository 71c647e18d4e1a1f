/*
 * Presents the UWB radio as a device, built with the UWB technology type and exposing UWB-typed
 * state.
 */
#region Usings
using PelsaTor.Common;
using PelsaTor.Communication;
using PelsaTor.Message;
using PelsaTor.ThreadUtils;
#endregion

namespace PelsaTor.Presentation
{
    public sealed class DeviceUWB : SimpleRadioDevice
	{
        public DeviceUWB()
			: base(TechnologyType.UWB)
		{
		}

        #region Operations

        public UWBDeviceState DeviceState
        {
            // The as cast gives null when the inherited state is not a UWBDeviceState.
            get { return base.DeviceState as UWBDeviceState; }
        }

        #endregion
    }
}
