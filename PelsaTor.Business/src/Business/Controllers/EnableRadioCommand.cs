/*
 * Radio state command whose CommandMethod returns a delegate that switches the radio on. The
 * delegate ignores its parameter, casts Context to IRadioProperties and calls SwitchRadio(true) on
 * its RadioProperties. The label text comes from the resource strings.
 */
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public class EnableRadioCommand : RadioStateCommand
    {
        public EnableRadioCommand(DeviceController controller) : base(controller) { }

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_EnableRadio_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.EnableRadio; }
        }

        protected override Action CommandMethod
        {
            get
            {
                return (parameter) =>
                {
                    // A Context that does not implement IRadioProperties makes this null; the else
                    // branch then only traces an error and throws nothing.
                    var device = Context as IRadioProperties;

                    if (device != null)
                    {
                        var networkRadio = device.RadioProperties;

                        // A false result from SwitchRadio is traced at information level only,
                        // with no retry and no exception, so callers get no failure signal.
                        if (!networkRadio.SwitchRadio(true))
                        {
                            SMTraceUtility.Info(TraceType.Information, "Failed to enable radio");
                            return;
                        }
                    }
                    else
                    {
                        SMTraceUtility.Trace(TraceType.Error, "Error: object 'Context' must implement interface 'IRadioProperties'");
                    }
                };
            }
        }
    }
}
