/*
 * A state command for a WWAN device controller that connects a profile through the application's
 * profile manager. With no parameter it connects the controller's default profile; with a
 * parameter it connects the profile whose ID the parameter holds.
 */
using System;
using System.Text;
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// This class implements a command available for <see cref="WwanDeviceController"/> to connect to it's Default Profile.
	/// </summary>
	public class ConnectTechnologyProfileCommand : StateCommand
	{
		public ConnectTechnologyProfileCommand(WwanDeviceController context) : base(context) { }

		public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_Connect_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.ConnectDefaultWwanProfile; }
        }

        /// <summary>
        /// Null when the base context is not a WwanDeviceController. In that case a parameterless
        /// call does nothing.
        /// </summary>
        public WwanDeviceController Context { get { return base.Context as WwanDeviceController; } }

        protected override Action CommandMethod
        {
            get {
                return new Action((object parameter) =>
                {
                    // A null parameter or one whose text is empty means "use the default profile".
                    // A non-empty parameter must be a string, because it is cast and not
                    // converted.
                    if (parameter == null || parameter.ToString() == string.Empty)
                    {
                        if (Context != null && Context.DefaultProfile != null)
                            ApplicationManager.ProfileManager.Connect(Context.DefaultProfile.ID);
                    }
                    else
                        ApplicationManager.ProfileManager.Connect((string)parameter);
                } );
            }
        }
    }
}
