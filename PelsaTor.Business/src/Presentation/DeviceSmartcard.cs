/*
 * Smartcard radio device that passes TechnologyType.Smartcard to SimpleRadioDevice. It exposes the
 * base device state typed as SmartcardDeviceState, and the property yields null when the stored
 * state is of another type.
 */
using PelsaTor.Message;
using PelsaTor.Common;
using System.Windows.Forms;
using PelsaTor.Utilities;
using PelsaTor.Localization;
using PelsaTor.Data;

namespace PelsaTor.Presentation
{
    public sealed class DeviceSmartcard : SimpleRadioDevice
    {
        public DeviceSmartcard()
            : base(TechnologyType.Smartcard)
        {
        }

        #region internal Properties

        public SmartcardDeviceState DeviceState
        {
            get
            {
                return base.DeviceState as SmartcardDeviceState;
            }
        }

        #endregion

    }
}
