/*
 * Declares user32 bindings to install a Windows hook with a callback, pass each hook call on with
 * CallNextHookEx, and remove the hook with UnhookWindowsHookEx. It also defines the hook type ids
 * that SetWindowsHookEx takes.
 */
using System.Runtime.InteropServices;

namespace PelsaTor.Common
{
    public static class WindowsHookAPI
    {
        /// <summary>
        /// The delegate instance passed to SetWindowsHookEx must stay referenced until unhooking,
        /// or the garbage collector may collect it while native code still calls it.
        /// </summary>
        public delegate int WindowsHookMessageHandler(int nCode, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, EntryPoint = "SetWindowsHookEx", SetLastError = true)]
        public static extern int SetWindowsHookEx(int idHook, WindowsHookMessageHandler lpfn, int hMod, int dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern int UnhookWindowsHookEx(int idHook);
    }

    public static class WindowsHookConstants
    {
        /// <summary>
        /// These values match the Win32 WH_* hook ids; the _LL ids are low-level hooks.
        /// </summary>
        public const int WH_KEYBOARD = 2;
        public const int WH_MOUSE = 7;
        public const int WH_KEYBOARD_LL = 13;
        public const int WH_MOUSE_LL = 14;
    }
}
