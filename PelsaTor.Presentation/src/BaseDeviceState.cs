namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// State of a device as sent by the service (see SMApplicationMessage.DeviceStates). The device
    /// controllers set members by name (DeviceController.UpdateDeviceStateFields), so State and
    /// StateDesc are public fields.
    /// </summary>
    [Serializable]
    public class BaseDeviceState : ParamClass
    {
        [XmlElement("state")]
        public PhysicalState State;
        [XmlElement("statedesc")]
        public string StateDesc;

        /// <summary>
        /// A copy that later changes to this object do not reach.
        /// </summary>
        public BaseDeviceState Copy()
        {
            return (BaseDeviceState)Clone();
        }

        /// <summary>
        /// Equal when the other object is of the same type and its State and StateDesc match; the
        /// derived states add their own fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            BaseDeviceState other = obj as BaseDeviceState;
            if (ReferenceEquals(other, null) || other.GetType() != GetType()) return false;
            return State == other.State && StateDesc == other.StateDesc;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
