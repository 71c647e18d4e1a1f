/*
 * Defines the power-off command on top of PowerStateCommand. It supplies localized text, the
 * PowerOff type and an action. When the controller context also implements IPowerProperties, the
 * action asks those properties to switch power off and traces whether it worked.
 */
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public class PowerOffCommand : PowerStateCommand
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public PowerOffCommand(DeviceController context)
            : base(context)
        {
        }

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_PowerOff_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.PowerOff; }
        }

        protected override Action CommandMethod
        {
            get 
            {
                return new Action((parameter) =>
                    {
                        SMTraceUtility.Info(2, "Trying to power off");
                        // If the context lacks IPowerProperties, the action only writes the first
                        // trace line and does nothing else.
                        if (Context as IPowerProperties != null)
                        {
                            // A false return from SwitchPower(false) is only traced; nothing is
                            // thrown and there is no retry.
                            if(!(Context as IPowerProperties).PowerProperties.SwitchPower(false))
                                SMTraceUtility.Info(2, "Failed to power off");
                            else
                                SMTraceUtility.Info(2, "Success to power off");

                        }
                    });
            }
        }  
    }
}
