/*
 * Defines radio state commands, which work only with controllers that expose IRadioProperties. The
 * base class rejects any other controller at construction. DisableRadioCommand supplies a
 * localized label, its command type and a delegate that switches the radio off.
 */
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    using System;
    using System.Text;

    public abstract class RadioStateCommand : StateCommand
    {
        protected RadioStateCommand(DeviceController controller) : base(controller)
        {
            // Throws ArgumentException at construction time, so no command can exist for a
            // controller without radio properties.
            if (!(controller is IRadioProperties))
                throw new ArgumentException("RadioStateCommand accepts only controllers which implement IRadioProperties");
        }
    }

    public class DisableRadioCommand : RadioStateCommand
    {
        public DisableRadioCommand(DeviceController controller) : base(controller) { }

        public override string CommandText
        {
            get
            {
                return SR_AppController.GetString("StateCommand_DisableRadio_Text");
            }
        }
        public override StateCommandType CommandType
        {
            get
            {
                return StateCommandType.DisableRadio;
            }
        }
        protected override Action CommandMethod
        {
            get
            {
                // The parameter is ignored; the delegate acts on Context.
                return delegate(object parameter)
                {
                    IRadioProperties radio = Context as IRadioProperties;
                    if (radio != null)
                    {
                        // A false result from SwitchRadio is only logged at trace level 2 and
                        // nothing is thrown, so callers are not told of the failure.
                        if (!radio.RadioProperties.SwitchRadio(false))
                            SMTraceUtility.Info(2, "Failed to disable radio");
                    }
                };
            }
        }
    }
}
