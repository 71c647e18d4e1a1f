/*
 * Models the LAN device: the base is built with the LAN technology type, inherited state is
 * exposed as LAN state, and after SubscribeEvents each LAN state change from the application
 * controller triggers a state refresh.
 */
#region Usings
using PelsaTor.Communication;
using PelsaTor.ThreadUtils;
using IApplication = PelsaTor.Common.IApplication;
using PelsaTor.Common;
using PelsaTor.Message;
#endregion

namespace PelsaTor.Presentation
{
	public sealed class DeviceLAN : NetworkDevice2
	{
		public DeviceLAN()
			: base(TechnologyType.LAN)
		{

		}
        #region Operations
        public LanDeviceState DeviceState
        {
            get { return base.DeviceState as LanDeviceState; }
        }
        #endregion

        #region Handlers

        private void ApplicationController_LanStateChanged(object sender, ConnectionStateChangedEventArgs<LanConnectionStateChanged> e)
        {
            // The event's payload is not read; the new state is obtained through the inherited
            // RefreshState.
            RefreshState();
        }

        #endregion

        #region IDevice Members

        public override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // C# events keep every added handler, so each SubscribeEvents call adds one more
            // refresh per LAN change.
            ApplicationController.Instance.LanStateChanged += new ConnectionStateChangedEventHandler<LanConnectionStateChanged>(ApplicationController_LanStateChanged);
        }

        #endregion
    }
}
