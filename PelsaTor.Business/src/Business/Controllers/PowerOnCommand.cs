/*
 * Power state command whose CommandMethod returns a delegate that turns the device on. When
 * Context implements IPowerProperties, the delegate calls SwitchPower(true) on its PowerProperties
 * and traces whether it worked. The label text comes from the resource strings, and the delegate's
 * parameter is ignored.
 */
using System;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public class PowerOnCommand : PowerStateCommand
    {
        public PowerOnCommand(DeviceController context) : base(context) { }

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_PowerOn_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.PowerOn; }
        }

        protected override Action CommandMethod
        {
            get
            {
                return (parameter) =>
                {
                    SMTraceUtility.Info(TraceType.Information, "Trying to power on");
                    // A null Context, or one without IPowerProperties, leaves only the opening
                    // trace; nothing is logged as an error.
                    if (Context != null && Context is IPowerProperties)
                    {
                        var power = (Context as IPowerProperties).PowerProperties;

                        // On failure the delegate traces and returns without throwing, so the
                        // caller cannot tell failure from success.
                        if (!power.SwitchPower(true))
                        {
                            SMTraceUtility.Info(TraceType.Information, "Failed to power on");
                            return;
                        }                        
                        SMTraceUtility.Info(TraceType.Information, "Success to power on");                        
                    }
                };
            }
        }
    }
}
