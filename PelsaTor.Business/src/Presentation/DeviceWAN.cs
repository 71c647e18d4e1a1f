/*
 * Models the cellular WAN device: the base is built with the cellular technology type, inherited
 * state is exposed as WAN state, and after SubscribeEvents each WAN change from the application
 * controller updates the connection state.
 */
#region Usings
using PelsaTor.Communication;
using PelsaTor.ThreadUtils;
using PelsaTor.Common;
using PelsaTor.Message;
#endregion
namespace PelsaTor.Presentation
{
	public sealed class DeviceWAN : NetworkDevice3
	{
        #region Constructs
        public DeviceWAN()
			: base(TechnologyType.CELLULAR)
		{
		}
        #endregion
		#region Operations

        public WanDeviceState DeviceState
        {
            get { return base.DeviceState as WanDeviceState; }
        }
		#endregion
        #region Handlers

        private void ApplicationController_WanStateChanged(object sender, ConnectionStateChangedEventArgs<WANConnectionStateChanged> e)
        {
            // Unlike the LAN device, the event's message itself is handed to the base class to
            // update the connection state.
            UpdateConnectionState(e.Message);
        }
        #endregion
        #region IDevice Members

        public override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Base subscriptions come first; each call adds another handler, so repeated calls
            // repeat every update.
            ApplicationController.Instance.WanStateChanged += new ConnectionStateChangedEventHandler<WANConnectionStateChanged>(ApplicationController_WanStateChanged);
        }
        #endregion
    }
}
