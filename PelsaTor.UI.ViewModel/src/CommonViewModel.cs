/*
 * Registers three named window messages through WindowsMessenger and keeps each result both as an
 * IntPtr and as an int, so a window procedure can test a raw message number with IsServiceMessage.
 * The int fields read the IntPtr fields, and reading ServiceMessages from their initializers runs
 * its static initialization first.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Threading;

using PelsaTor.Business;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
namespace PelsaTor.UI.ViewModel
{
    public static class ServiceMessages
    {
        public static readonly IntPtr SHOW_UCM_WINDOW = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_WINDOW");

        public static readonly IntPtr VPN_CONNECTED_MSG = WindowsMessenger.RegisterWindowMessage("VPN_CONNECTED_MESSAGE");
        public static readonly IntPtr VPN_DISCONNECTED_MSG = WindowsMessenger.RegisterWindowMessage("VPN_DISCONNECTED_MESSAGE");
    };

    public static class ServiceMessageValues
    {
        public static readonly int SHOW_UCM_WINDOW = ServiceMessages.SHOW_UCM_WINDOW.ToInt32();

        public static readonly int VPN_CONNECTED_MSG = ServiceMessages.VPN_CONNECTED_MSG.ToInt32();
        public static readonly int VPN_DISCONNECTED_MSG = ServiceMessages.VPN_DISCONNECTED_MSG.ToInt32();

        public static bool IsServiceMessage(int message)
        {
            // A plain equality test against the three ids fixed when the type was initialized; any
            // other number gives false.
            return message == SHOW_UCM_WINDOW || message == VPN_CONNECTED_MSG || message == VPN_DISCONNECTED_MSG;
        }
    };
}
