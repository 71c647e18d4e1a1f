/*
 * Mutable value type that bundles a list of device states with a FromUI flag, both assigned
 * together by its constructor.
 */
using System.Collections.Generic;
using PelsaTor.Common;

namespace PelsaTor.Presentation {
    public struct DeviceStateListMessage {
        public bool FromUI;
        public List<BaseDeviceState> DeviceStateList;

        public DeviceStateListMessage(bool fromUI, List<BaseDeviceState> deviceStateList) {
            this.FromUI = fromUI;
            this.DeviceStateList = deviceStateList;
        }
    }
}
