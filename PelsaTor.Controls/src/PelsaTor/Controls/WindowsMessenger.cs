/*
 * Wraps a hidden native window whose caption is a given title, so that other processes can find it
 * with FindWindow and post messages to it. Each message it receives is first handed to a
 * caller-supplied WndProcDelegate, which can read or change it, and then goes to default
 * processing. On Vista and later, the constructor adds the ServiceMessages ids to the window
 * message filter, so that UIPI does not block them when they come from processes at a lower
 * integrity level. The static SendMessage is the sending side: it looks up a window by title and
 * posts the message without waiting.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PelsaTor.Common;

namespace PelsaTor.Controls
{
    public class WindowsMessenger : NativeWindow, IDisposable
    {
        public const string DCP_MESSAGE_SERVER = "DCP_MESSAGE_SERVER";
        public const string UCM_MESSAGE_SERVER = "UCM_MESSAGE_SERVER";

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage")]
        public static extern IntPtr RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hwnd, IntPtr wMsg, int wParam, int lParam);


        [DllImport("user32.dll", EntryPoint = "ChangeWindowMessageFilter", SetLastError=true)]
        static extern IntPtr ChangeWindowMessageFilter(uint message, uint dwFlag);

        enum MessageFilterFlag
        {
            MSGFLT_ADD = 1,
            MSGFLT_REMOVE = 2
        }

        private WndProcDelegate _wndProcessor;
        private bool disposed = false;

        /// <summary>
        /// The handle is created before the filter and the processor are set, so any message that
        /// arrives before the processor is assigned gets default handling only.
        /// </summary>
        public WindowsMessenger(string ServerWindowTitle, WndProcDelegate Processor)
        {
            CreateParams createParam = new CreateParams();
            createParam.Caption = ServerWindowTitle;
            this.CreateHandle(createParam);


            if (LocalHostNetworkInfo.IsVista())
            {
                try
                {

                    // The flag value 1 is MSGFLT_ADD, which lets each listed message through the
                    // filter. A failure is only traced, and the window stays usable for unfiltered
                    // messages.
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.UCM_SHOW_ME, 1); // MSGFLT_ADD (value is 1)
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.SHOW_DCP_WINDOW, 1);
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.SHOW_UCM_HELP_WINDOW, 1);
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.SHOW_UCM_HELPER_WINDOW, 1);
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.SHOW_UCM_PAGE, 1);
                    ChangeWindowMessageFilter((uint)(IntPtr)ServiceMessages.SHOW_UCM_WINDOW, 1);

                }
                catch (Exception e)
                {
                    SMTraceUtility.Trace(TracingLevel.ERROR, string.Format("Failed to change UIPI filter for {0}. Exception : {1}", ServerWindowTitle, SMTraceUtility.FormatException(e)));
                }
            }
            _wndProcessor = Processor;
        }

        public WndProcDelegate WndProcDelegate
        {
            get
            {
                return _wndProcessor;
            }
            set
            {
                if (_wndProcessor != value)
                {
                    _wndProcessor = value;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is destroyed only once, and only if one exists. The finalizer calls this
        /// method as well, so an undisposed messenger still releases its window.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (!(Handle.Equals(IntPtr.Zero)))
                {
                    DestroyHandle();
                }
            }

            disposed = true;
        }

        ~WindowsMessenger()
        {
            Dispose(false);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (_wndProcessor != null) _wndProcessor(ref m);
            base.WndProc(ref m);
        }

        /// <summary>
        /// PostMessage queues the message and returns at once, so nothing here says whether the
        /// target handled it. If no window has the exact title, the message is dropped and only
        /// traced.
        /// </summary>
        public static void SendMessage(string TargetWindowTitle, IntPtr MessageId, int wParam, int lParam)
        {
            IntPtr hwnd = FindWindow(null, TargetWindowTitle);
            if (!hwnd.Equals(IntPtr.Zero))
            {
                SMTraceUtility.Info(TracingLevel.VERBOSE, string.Format("WindowsMessenger : Sending windows message '{0}' to the window with Handle = {1}, WindowTitle = '{2}'", MessageId, hwnd, TargetWindowTitle));
                PostMessage(hwnd, MessageId, wParam, lParam);
            }
            else
                SMTraceUtility.Info(TracingLevel.VERBOSE, string.Format("WindowsMessenger : Could not find window with WindowTitle = {0}. Message '{1}' was not sent.", TargetWindowTitle, MessageId));
        }
    }
}
