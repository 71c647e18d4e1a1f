/*
 * Parses the program's command-line switches. Parse folds the arguments into one combined
 * Commands2Run flag value. GetCommandParameter then reads the text after ':' for a single chosen
 * switch. Switches are matched by prefix, so "-page:Settings" and "-pageX" both count as the page
 * switch.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using PelsaTor.Atlantis.UI;

namespace PelsaTor.Presentation
{
    // Defines the console commands that OBRANO will run
    // if launched with the respective command line switch.
    internal static class ConsoleCommands
    {
        private const string _showUcm = "-show";

        private const string _showUcmPage = "-page";

        private const string _showUcmWindow = "-window";

        private const string _location = "-location";

        /// <summary>
        /// Each argument adds at most one flag, tested in the order show, page, window, location.
        /// Unknown arguments are ignored, and an empty array gives None. Repeating a switch sets
        /// the same flag again and has no further effect.
        /// </summary>
        internal static Commands2Run Parse(string[] args)
        {
            Commands2Run resultCommand = Commands2Run.None;
            
            foreach (string arg in args)
            {
                if (arg.StartsWith(_showUcm))
                    resultCommand |= Commands2Run.ShowUcm;
                else if (arg.StartsWith(_showUcmPage))
                    resultCommand |= Commands2Run.ShowUcmPage;
                else if (arg.StartsWith(_showUcmWindow))
                    resultCommand |= Commands2Run.ShowUcmWindow;
                else if (arg.StartsWith(_location))
                    resultCommand |= Commands2Run.Location;
            }

            return resultCommand;
        }

        /// <summary>
        /// Only a single flag maps to a prefix. None, or several flags combined into one value,
        /// match no case and return an empty string.
        /// </summary>
        internal static string GetCommandParameter(Commands2Run command, string[] args)
        {
            string match = string.Empty;

            switch (command)
            {
                case Commands2Run.ShowUcmPage:
                    match = _showUcmPage;
                    break;

                case Commands2Run.ShowUcmWindow:
                    match = _showUcmWindow;
                    break;

                case Commands2Run.ShowUcm:
                    match = _showUcm;
                    break;
                case Commands2Run.Location:
                    match = _location;
                    break;
            }

            if (string.IsNullOrEmpty(match))
                return string.Empty;

            // Only the first argument with the prefix counts. Its value is the text after the
            // first ':': "-page:Settings" gives "Settings", and "-location:C:\x" gives "C:\x".
            // Without a ':' the result is empty.
            foreach (string arg in args)
            {
                if (arg.StartsWith(match))
                {
                    string[] tokens = arg.Split(new[] { ':' }, 2);

                    if (tokens.Length > 1)
                        return tokens[1];
                    else
                        break;
                }
            }

            return string.Empty;
        }
    }
}
