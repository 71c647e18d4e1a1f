/*
 * Device controller for UWB technology that adds radio properties but subscribes to no events.
 * OnInitialize creates a UWB device state if none exists and a new RadioProperties bound to this
 * controller. Close disposes those radio properties before running the base close, so it expects
 * OnInitialize to have run first.
 */
using System.Collections.Generic;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// IA wrapper for UWB modem.
    /// </summary>
    public sealed class UwbDeviceController : DeviceController, IRadioProperties, IDeviceProperties
    {
        #region Private Members

        private RadioProperties _radioProperties;
        internal UwbDeviceController()
            : base(PelsaTor.Common.TechnologyType.UWB)
        { }       
        
        #endregion

        #region Public Members

        public PelsaTor.Presentation.UWBDeviceState DeviceState
        {
            // Returns null if the base state object is not a UWBDeviceState.
            get { return base.DeviceState as PelsaTor.Presentation.UWBDeviceState; }
        }

        public RadioProperties RadioProperties
        {
            get { return _radioProperties; }
        }

		#endregion
		#region Overrided Functions

		protected override void OnInitialize()
		{
            if (_deviceState == null)
                _deviceState = new PelsaTor.Presentation.UWBDeviceState();
			// A new RadioProperties is made on every initialize, replacing any earlier one without
			// disposing it.
			_radioProperties = new RadioProperties(this);		
		}
		protected override void UnscribeFromEvents()
		{
		}
		protected override void SubscribeForEvents()
		{
		}
        protected override void Close()
        {
            _radioProperties.Dispose();
            base.Close();
        }
        protected override List<Common.MessageType> SubscribeForNotifications()
        {
            // Returns null instead of a list of message types to subscribe for.
            return null;
        }
        protected override Presentation.BaseDeviceState CreateNewDeviceStateObject()
        {
            return new Presentation.UWBDeviceState();
        }
		#endregion
	}
}
