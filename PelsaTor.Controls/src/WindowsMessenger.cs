/*Version change history
1.0.0.0 - Baseline
*/
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	/// <summary>
	/// Provides a simple wrapper to the FindWindow Native Win32 API call, as well as 
	/// the PostMessage Native Win32 API call.
	/// </summary>
	internal class WindowsMessenger : NativeWindow, IDisposable
	{
		/// <summary>
		/// These strings are window captions. SendMessage finds its target by caption alone, so
		/// sender and receiver must use exactly the same string.
		/// </summary>
		public const string DCP_MESSAGE_SERVER = "DCP_MESSAGE_SERVER";
		public const string UCM_MESSAGE_SERVER = "UCM_MESSAGE_SERVER";

		#region Unmanaged Declarations

		/// <summary>Win32 API function for registering a window message.</summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern IntPtr RegisterWindowMessage(string lpString);

		/// <summary>Win32 API function for testing the existence of a window, returning the Handle.</summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>Win32 API function for sending a Window Message off to the OS.</summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern IntPtr PostMessage(IntPtr hwnd, IntPtr wMsg, int wParam, int lParam);


        /// <summary>
        /// Allows the specified message to be received by a window whose integrity level is
        /// lower than that of the process.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="dwFlag"></param>
        /// <returns></returns>
        [DllImport("user32.dll",SetLastError=true)]
        static extern IntPtr ChangeWindowMessageFilter(uint message,uint dwFlag);
        
        private enum MessageFilterFlag : int
        {
	        /// <summary>
	        /// Adds the messages to the process message filter, and therefore
            /// allows them to be received by the current process. 
            /// </summary>
	        MSGFLT_ADD       = 1,

	        /// <summary>
	        /// Removes the messages from the process message filter. 
            /// </summary>
	        MSGFLT_REMOVE    = 2
        }
        #endregion

        #region Constructor, Finalizer, and Dispose()

        /// <summary>
		/// Class Constructor.
		/// Creates a Handle as denoted by its Window Title.
		/// </summary>
        
		public WindowsMessenger(
			string ServerWindowTitle,
			WndProcDelegate Processor
			)
		{
			// Only a caption is set, and the style has no visible flag, so the window exists only
			// to receive messages.
			CreateParams cp = new CreateParams();
			cp.Caption = ServerWindowTitle;
			CreateHandle(cp);

			/*
			 * As per http://blogs.msdn.com/tims/archive/2007/02/20/pinvoke-and-changewindowmessagefilter.aspx
			 * Instead of defining Magic numbers for MSGFLT_ADD/MSGFLT_REMOVE, we use an enum.
			 * 
			 * The PInvoke DllImport signature should be ( uint message, uint dwflag).
			 * 
			 *Affects:
			 *http://www.pinvoke.net/default.aspx/user32.ChangeWindowMessageFilter
			 */
			// Added this for Vista support.
			if( LocalHostNetworkInfo.IsVista() )
			{
				// Each call lets lower-integrity processes post that message to this process.
				// Return values are not checked. An exception skips the remaining calls and is
				// only traced, so construction still succeeds.
				try
				{
					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.UCM_SHOW_ME,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.

					// Also Added these for Vista support.         
					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.SHOW_DCP_WINDOW,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.

					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.SHOW_UCM_HELP_WINDOW,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.
					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.SHOW_UCM_HELPER_WINDOW,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.
					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.SHOW_UCM_PAGE,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.
					ChangeWindowMessageFilter(
						(uint)(int)ServiceMessages.SHOW_UCM_WINDOW,
						(uint)MessageFilterFlag.MSGFLT_ADD); // Allow.
				}	// try
				catch (Exception ex)
				{
					PelsaTor.Common.SMTraceUtility.Trace(1,
						string.Format("Failed to change UIPI filter for {0}. Exception : {1}",
						            ServerWindowTitle, PelsaTor.Common.SMTraceUtility.FormatException(ex)));

				}
			}

			// Set after CreateHandle, so messages during window creation reach only base.WndProc;
			// the null check in WndProc covers that gap.
			_wndProcessor = Processor;

		}
		
		/// <summary>
		/// Gets or sets the window message processor.
		/// </summary>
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

		/// <summary>
		/// Public Implementation of <see cref="System.IDisposable.Dispose"/> method.
		/// </summary>
		public void Dispose()
		{
			// After an explicit Dispose the finalizer is not needed.
			this.Dispose(true);
			// so that composite implementations don't call the finalizer,
			// unless called directly (ie not from the DLL)
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// This destructor will run only if the Dispose method 
		/// does not get called.
		/// It gives your base class the opportunity to finalize.
		/// </summary>
		~WindowsMessenger()
		{
			Dispose(false);
		}

		/// <summary>
		/// Does the dirty-work. Class de-constructor calls this
		/// method when it goes out of scope.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// The disposed flag makes repeat calls, including the finalizer after an explicit
			// Dispose, do nothing.
			if(!this.disposed)
			{
				if (!this.Handle.Equals(IntPtr.Zero))
				{
					this.DestroyHandle();
				}
			}
			disposed = true;
		}

        #endregion

        /// <summary>
		/// Filters out all Window API messages that are not within the 
		/// range prescribed by <seealso cref="ServiceMessageValues"/>. Window
		/// API messages that are returned at this point are signalled to
		/// the appropriate <seealso cref="_wndProcessor"/> delegate method.
		/// </summary>
		/// <param name="m"></param>
		[SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m) //Running as wait thread...
		{
			// Only messages in the service range reach the delegate. Every message, including
			// those, still goes to base.WndProc afterwards, so default handling runs after the
			// delegate.
			if (_wndProcessor != null && ServiceMessageValues.IsServiceMessage(m.Msg))
			{
				_wndProcessor(ref m);
			}
			base.WndProc(ref m);
		}



		/// <summary>
		/// Wrapper method for the PostMessage API method.
		/// </summary>
		/// <param name="TargetWindowTitle"></param>
		/// <param name="MessageId"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		public static void SendMessage(
			string TargetWindowTitle,
			IntPtr MessageId,
			int wParam,
			int lParam
			)
		{
			// A null class name matches any top-level window whose title is exactly this string,
			// and the first match found is used.
			IntPtr windowHandle =  FindWindow(null, TargetWindowTitle);
			if(!windowHandle.Equals(IntPtr.Zero))
			{
				PelsaTor.Common.SMTraceUtility.Info((int)PelsaTor.Common.SMTraceLevel.Info,
					string.Format("WindowsMessenger : Sending windows message '{0}' to the window with Handle = {1}, WindowTitle = '{2}'",
					MessageId, windowHandle, TargetWindowTitle));
				// PostMessage queues the message and returns at once. Its result is ignored, so a
				// failed post is not reported.
				WindowsMessenger.PostMessage(windowHandle, MessageId, wParam, lParam);
			}
			else
			{
				PelsaTor.Common.SMTraceUtility.Info((int)PelsaTor.Common.SMTraceLevel.Info,
					string.Format("WindowsMessenger : Could not find window with WindowTitle = {0}. Message '{1}' was not sent.",
					TargetWindowTitle, MessageId));
			}
		}

		#region Private Members
		private bool disposed;
		private WndProcDelegate _wndProcessor;
		#endregion 

    }
}
