using System;
using System.Text;
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// This command can only be used on device controllers that respond to <see cref="INetworkProperties"/> and they are available (<see cref="INetworkProperties.NetworkProperties"/> is not null).
	/// </summary>
	public class DisconnectCommand : StateCommand
	{
		/// <summary>
		/// Creates the command.
		/// </summary>
        /// <param name="context">DeviceController. The argument must supply <see cref="INetworkProperties"/>.</param>
		public DisconnectCommand(DeviceController context)
			: base(context)
		{
			// Fail at construction, so CommandMethod can cast Context without a null check.
			if (!(context is INetworkProperties)) throw new ArgumentException("DisconnectCommand accepts only controllers which implement INetworkProperties");
		}

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_Disconnect_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.Disconnect; }
        }

        protected override Action CommandMethod
        {
            get
            {
                // Assumes NetworkProperties is not null at run time, as the class summary
                // requires.
                if (Context is INetworkProperties)
                    return new Action((object parameter) => (Context as INetworkProperties).NetworkProperties.Disconnect());
                return null;
            }
        }
    }
}
