/*
 * Gets eight window message ids by registering name strings with
 * WindowsMessenger.RegisterWindowMessage, then keeps the same ids again as ints. The IntPtr fields
 * are set when ServiceMessages first initialises. ServiceMessageValues reads them at its own
 * initialisation, so the ints always match the IntPtrs. IsServiceMessage lets a message loop test
 * an incoming message number against all eight ids.
 */
using System;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Class that represents list of custom messages used by UCC and ATOM respectively
    /// </summary>
    internal static class ServiceMessages
    {
        /// <summary>
        /// Each id comes from the string passed here, so two names that differ register different
        /// messages. The field names do not always match the strings: VPN_CONNECTED_MSG registers
        /// "VPN_CONNECTED_MESSAGE".
        /// </summary>
        public static readonly IntPtr SHOW_UCM_WINDOW           = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_WINDOW");
        public static readonly IntPtr SHOW_DCP_WINDOW           = WindowsMessenger.RegisterWindowMessage("SHOW_DCP_WINDOW");
        public static readonly IntPtr SHOW_UCM_PAGE             = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_PAGE");
        public static readonly IntPtr SHOW_UCM_HELP_WINDOW      = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_HELP_WINDOW");
        public static readonly IntPtr SHOW_UCM_HELPER_WINDOW    = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_HELPER_WINDOW");
        public static readonly IntPtr UCM_SHOW_ME               = WindowsMessenger.RegisterWindowMessage("UCM_SHOW_ME");
        public static readonly IntPtr VPN_CONNECTED_MSG         = WindowsMessenger.RegisterWindowMessage("VPN_CONNECTED_MESSAGE");
        public static readonly IntPtr VPN_DISCONNECTED_MSG      = WindowsMessenger.RegisterWindowMessage("VPN_DISCONNECTED_MESSAGE");
    }

    /// <summary>
    /// Class that contains int values for each custom UCC message
    /// </summary>
    internal static class ServiceMessageValues
    {
        /// <summary>
        /// IntPtr.ToInt32 throws OverflowException if the value does not fit in 32 bits.
        /// </summary>
        public static readonly int SHOW_UCM_WINDOW = ServiceMessages.SHOW_UCM_WINDOW.ToInt32();
        public static readonly int SHOW_DCP_WINDOW = ServiceMessages.SHOW_DCP_WINDOW.ToInt32();
        public static readonly int SHOW_UCM_PAGE = ServiceMessages.SHOW_UCM_PAGE.ToInt32();

        public static readonly int SHOW_UCM_HELP_WINDOW = ServiceMessages.SHOW_UCM_HELP_WINDOW.ToInt32();
        public static readonly int SHOW_UCM_HELPER_WINDOW = ServiceMessages.SHOW_UCM_HELPER_WINDOW.ToInt32();
        public static readonly int UCM_SHOW_ME = ServiceMessages.UCM_SHOW_ME.ToInt32();
        public static readonly int VPN_CONNECTED_MSG = ServiceMessages.VPN_CONNECTED_MSG.ToInt32();
        public static readonly int VPN_DISCONNECTED_MSG = ServiceMessages.VPN_DISCONNECTED_MSG.ToInt32();

        /// <summary>
        /// Method that checks if message is UCC custom one
        /// </summary>
        /// <param name="message">int value of message to check</param>
        /// <returns></returns>
        public static bool IsServiceMessage(int message)
        {
            // Returns true when the value equals any of the eight ids and false for every other
            // number. Each id is compared every time.
            bool isServiceMessage = false;
            if (   message == SHOW_UCM_WINDOW
                || message == SHOW_DCP_WINDOW 
                || message == SHOW_UCM_PAGE   
                || message == SHOW_UCM_HELP_WINDOW
                || message == SHOW_UCM_HELPER_WINDOW
                || message == UCM_SHOW_ME         
                || message == VPN_CONNECTED_MSG    
                || message == VPN_DISCONNECTED_MSG
                )
            {
                isServiceMessage = true;
            }
            return isServiceMessage;
        }
    }
}
