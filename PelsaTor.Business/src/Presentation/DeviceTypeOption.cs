/*
 * List option pairing display text, returned by ToString, with a DeviceStateDetail. Options sort
 * by comparing their NetworkDeviceType values, not their text.
 */
using System;

namespace PelsaTor.Presentation
{
    public class DeviceTypeOption: IComparable<DeviceTypeOption>
    {
        #region Public Properties

        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private DeviceStateDetail devideStateDetail;
        public DeviceStateDetail DevideStateDetail
        {
            get { return devideStateDetail; }
            set { devideStateDetail = value; }
        }

        #endregion

        #region Overridden Functions
        public override string ToString()
        {
            return text;
        }

        public int CompareTo(DeviceTypeOption other)
        {
            // A null other throws NullReferenceException.
            return devideStateDetail.DeviceType.CompareTo(other.devideStateDetail.DeviceType);
        }
        #endregion
    }
}
