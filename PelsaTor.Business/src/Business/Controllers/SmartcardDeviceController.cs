/*
 * Controls the smartcard device by narrowing the base state to SmartcardDeviceState and owning a
 * RadioProperties object. OnInitialize creates the state only when none is assigned, then builds
 * the radio properties. Close disposes those properties before the base close, so Close expects
 * OnInitialize to have run. No events are hooked, and the notification list returned is null.
 */
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class SmartcardDeviceController : DeviceController , IRadioProperties
    {
        private RadioProperties _radioProperties;

        internal SmartcardDeviceController() : base(TechnologyType.Smartcard)
        { }

        public SmartcardDeviceState DeviceState
        {
            // The as-cast returns null if the base state is not a SmartcardDeviceState.
            get { return (base.DeviceState as SmartcardDeviceState); }
        }

        #region Radio properties

        public RadioProperties RadioProperties
        {
            get { return _radioProperties; }
        }
        #endregion

        #region Protected & Private methods

        protected override void OnInitialize()
        {
            // A state object that already exists is kept.
            if (_deviceState == null)
                _deviceState = new SmartcardDeviceState();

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
            // The radio properties are released first, then the base close runs.
            _radioProperties.Dispose();

            base.Close();
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            return null;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new SmartcardDeviceState();
        }
        #endregion
    }
}
