/*
 * Creates a hidden native window with a caller-chosen title, which receives Windows messages and
 * passes those recognised as service messages to a caller-supplied delegate. A static helper posts
 * messages to other windows found by their title. On Vista the constructor also adds one service
 * message to the UIPI message filter. The window lives from construction until Dispose or the
 * finalizer lets go of its handle, and the delegate can be replaced at any time through the
 * property.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PelsaTor.Common;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Class for any windows message related stuff.
    /// </summary>
    public class WindowsMessenger : NativeWindow, IDisposable
    {
        public const string UCM_MESSAGE_SERVER = "HP_UCM_MESSAGE_SERVER";

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage")]
        public static extern IntPtr RegisterWindowMessage(String lpString);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hwnd, IntPtr wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "ChangeWindowMessageFilter", SetLastError = true)]
        private static extern IntPtr ChangeWindowMessageFilter(uint message, uint dwFlag);

        private enum MessageFilterFlag : int
        {

            MSGFLT_ADD = 1,
            MSGFLT_REMOVE = 2
        }

        bool disposed = false;
        WndProcDelegate _wndProcessor;

        public WindowsMessenger(string ServerWindowTitle, WndProcDelegate Processor)
        {
            // Only the caption is set, so the window uses default creation parameters; this title
            // is what another process passes to SendMessage to find it.
            CreateParams cp = new CreateParams();
            cp.Caption = ServerWindowTitle;
            this.CreateHandle(cp);

            // On Vista, need to added the script to the white list in UI Privilege Isolation (UIPI)
            // Otherwise, the message is blocked by Windows when UCM is in administrator mode but the
            // the script is in normal mode (at least). This allows normal guy communicates to
            // admin guy.
            if (LocalHostNetworkInfo.IsVista())
            {
                // A failure here is only traced, so the window is still created, though a message
                // the filter blocks may never arrive.
                try
                {
                    ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_UCM_WINDOW, (uint)MessageFilterFlag.MSGFLT_ADD);
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Trace(TraceCategories.General, String.Format("Failed to change UIPI filter for {0}. Exception : {1}", ServerWindowTitle, SMTraceUtility.FormatException(ex)));
                }
            }
            // The delegate is assigned after CreateHandle, so messages that arrive while the
            // handle is being created are not forwarded to it.
            this._wndProcessor = Processor;
        }

        /// <summary>
        /// Static and not set anywhere in this class, so one value is shared by every instance.
        /// </summary>
        public static IntPtr WindowHandle
        {
            get;
            set;
        }

        public WndProcDelegate WndProcDelegate
        {
            get
            {
                return this._wndProcessor;
            }
            set
            {
                if (this._wndProcessor != value)
                {
                    this._wndProcessor = value;
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!this.disposed)
            {
                if (!this.Handle.Equals(IntPtr.Zero))
                {
                    // Destroys the window on Dispose; the finalizer thread can only detach from it.
                    if (disposing)
                        this.DestroyHandle();
                    else
                        this.ReleaseHandle();
                }
            }
            this.disposed = true;
        }

        ~WindowsMessenger()
        {
            Dispose(false);
        }

        #endregion

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // A message goes to the delegate only if a delegate is set and the message is a
            // service message; every message still reaches base.WndProc for default handling.
            if (this._wndProcessor != null && ServiceMessageValues.IsServiceMessage(m.Msg))
            {
                this._wndProcessor(ref m);
            }
            base.WndProc(ref m);
        }

        public static void SendMessage(string TargetWindowTitle, IntPtr MessageId, IntPtr wParam, IntPtr lParam)
        {
            // A null class name makes FindWindow match on the title alone, so the lookup depends
            // only on the title given.
            IntPtr targetWindowHandle = FindWindow(null, TargetWindowTitle);
            if (!targetWindowHandle.Equals(IntPtr.Zero))
            {
                SMTraceUtility.Info(TraceCategory.UI, String.Format(
                    "WindowsMessenger : Sending windows message '{0}' to the window with Handle = {1}, WindowTitle = '{2}'",
                    MessageId, targetWindowHandle, TargetWindowTitle));

                // PostMessage queues the message and returns without waiting for the target to
                // handle it.
                PostMessage(targetWindowHandle, MessageId, wParam, lParam);
            }
            else
            {
                // A missing target is not treated as an error; only an info trace is written.
                SMTraceUtility.Info(TraceCategory.UI, String.Format("WindowsMessenger : Could not find window with WindowTitle = {0}. Message '{1}' was not sent.",
                    TargetWindowTitle, MessageId));
            }
        }
    }
}
