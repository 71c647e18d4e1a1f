/*
 * Wraps a DeviceInfo for display; DeviceName reads the name from it on every access instead of
 * storing a copy.
 */
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public class DeviceInfoViewModel
    {
        #region Properties
        public string DeviceName
        {
            get { return Info.DeviceName; }
        }

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public DeviceInfo Info { get; private set; }
        #endregion

        #region Constructor and Initialization
        public DeviceInfoViewModel(DeviceInfo info)
        {
            Info = info;
        }
        #endregion
    }
}
