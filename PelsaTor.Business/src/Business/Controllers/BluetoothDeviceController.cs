/*
 * Controls the Bluetooth device by narrowing the base device state to BluetoothDeviceState and
 * owning a RadioProperties object. OnInitialize creates the state only when none is assigned yet,
 * then builds the radio properties. Close disposes the radio properties before running the base
 * close, so Close expects OnInitialize to have run first. The controller hooks no events and
 * returns null instead of a list of notification types.
 */
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class BluetoothDeviceController : DeviceController, IRadioProperties
    {
        private RadioProperties _radioProperties;

        internal BluetoothDeviceController() : base(TechnologyType.Bluetooth) { }

        public BluetoothDeviceState DeviceState
        {
            // The as-cast yields null when the base state is any other type.
            get { return (base.DeviceState as BluetoothDeviceState); }
        }

        #region Radio properties

        public RadioProperties RadioProperties
        {
            get { return _radioProperties; }
        }
        #endregion

        #region Protected & Private methods
        protected override void SubscribeForEvents()
        {
        }

        protected override void OnInitialize()
        {
            // A state object that is already assigned is kept; only a missing one is replaced with
            // a fresh BluetoothDeviceState.
            if (_deviceState == null)
                _deviceState = new BluetoothDeviceState();

            _radioProperties = new RadioProperties(this);
        }

        protected override void Close()
        {
            // The radio properties are released before the base close runs.
            _radioProperties.Dispose();

            base.Close();
        }

        protected override void UnscribeFromEvents()
        {
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            return null;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new BluetoothDeviceState();
        }
        #endregion
    }
}
