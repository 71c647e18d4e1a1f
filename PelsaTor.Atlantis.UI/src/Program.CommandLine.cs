using System;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.Atlantis.UI
{
	public partial class Program
	{
		/// <summary>
		/// Carries out the command-line switches once the business layer, the main window and its
		/// message window are up: "-location:&lt;id&gt;" activates that location profile; "-show",
		/// "-page" and "-window" post SHOW_UCM_WINDOW, which the message window answers by showing
		/// the main window, as it does for a second launch.
		/// </summary>
		private static void RunCommandLine(string[] args)
		{
			Commands2Run commands = ConsoleCommands.Parse(args);
			ucmCommands2Run |= commands;

			if ((commands & Commands2Run.Location) != 0
				&& !ApplicationManager.ProfileManager.Activate(ConsoleCommands.GetCommandParameter(Commands2Run.Location, args)))
			{
				SMTraceUtility.Trace(TraceLevel.Warning, "The location profile of the -location switch was not activated");
			}
			if ((commands & ~Commands2Run.Location) != Commands2Run.None)
			{
				WindowsMessenger.SendMessage(WindowsMessenger.UCM_MESSAGE_SERVER, ServiceMessages.SHOW_UCM_WINDOW, IntPtr.Zero, IntPtr.Zero);
			}
		}
	}
}
