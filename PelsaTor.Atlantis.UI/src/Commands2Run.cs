using System;

namespace PelsaTor.Atlantis.UI
{
	/// <summary>
	/// The commands the command-line switches ask for (ConsoleCommands.Parse); several may be set.
	/// </summary>
	[Flags]
	public enum Commands2Run
	{
		None = 0,
		ShowUcm = 1,
		ShowUcmPage = 2,
		ShowUcmWindow = 4,
		Location = 8
	}
}
