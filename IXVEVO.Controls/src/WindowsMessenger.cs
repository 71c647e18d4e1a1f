using System;
using System.Runtime.InteropServices;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for WindowsMessenger.
	/// </summary>
	internal class WindowsMessenger : System.Windows.Forms.NativeWindow,System.IDisposable
	{
		/// <summary>
		/// Names of the servers.
		/// </summary>
		public const string DCP_MESSAGE_SERVER = "DCP_MESSAGE_SERVER";
		public const string UCM_MESSAGE_SERVER = "UCM_MESSAGE_SERVER";

		[DllImport("user32.dll", SetLastError = false)]
		public static extern IntPtr RegisterWindowMessage(string lpString);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern IntPtr FindWindow (string lpClassName,string lpWindowName);
		
		[DllImport("user32.dll", SetLastError=false)]
		public static extern IntPtr PostMessage (IntPtr hwnd,IntPtr wMsg,int wParam,int lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr ChangeWindowMessageFilter(uint message, uint dwFlag);

		private enum MessageFilterFlag : int
		{
			MSGFLT_ADD = 1,
			MSGFLT_REMOVE = 2
		}

		// Flag to monitor whether is has been disposed or not.
		private bool disposed = false;
		
		// Delegate to send callback messages.
		private WndProcDelegate _wndProcessor;


		/// <summary>
		/// Constructor.
		/// </summary>
		public WindowsMessenger(string ServerWindowTitle,WndProcDelegate Processor)
		{
			System.Windows.Forms.CreateParams cp = new System.Windows.Forms.CreateParams();
			cp.Caption=ServerWindowTitle;
			// The caption is this window's only address: SendMessage finds peers with FindWindow
			// by title alone, so two live windows with the same title make the target ambiguous.
			this.CreateHandle(cp);

			if (LocalHostNetworkInfo.IsVista())
			{
				// Required to enable messages sent by the following process to reach the UCM in Vista SP2
				try
				{
					// Lets these registered messages pass the UIPI filter when posted by a
					// lower-integrity process. The two VPN messages are not added, so they stay
					// subject to the filter.
					ChangeWindowMessageFilter((uint)ServiceMessages.UCM_SHOW_ME, (uint)MessageFilterFlag.MSGFLT_ADD);
					ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_DCP_WINDOW, (uint)MessageFilterFlag.MSGFLT_ADD);
					ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_UCM_HELP_WINDOW, (uint)MessageFilterFlag.MSGFLT_ADD);
					ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_UCM_HELPER_WINDOW, (uint)MessageFilterFlag.MSGFLT_ADD);
					ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_UCM_PAGE, (uint)MessageFilterFlag.MSGFLT_ADD);
					ChangeWindowMessageFilter((uint)ServiceMessages.SHOW_UCM_WINDOW, (uint)MessageFilterFlag.MSGFLT_ADD);
				}
				catch (Exception exc)
				{
					// A failure is only traced; the window still exists and the processor is still
					// attached below.
					SMTraceUtility.Trace(1, string.Format("Failed to change UIPI filter for {0}. Exception : {1}", ServerWindowTitle, SMTraceUtility.FormatException(exc)));
				}
			}
			// Assigned after CreateHandle, so messages delivered while the handle is being created
			// reach only the base procedure.
			_wndProcessor = Processor;
		}

		/// <summary>
		/// Callback delegate.
		/// </summary>
		public WndProcDelegate WndProcDelegate
		{
			get
			{
				return _wndProcessor;
			}

			set
			{
				if (_wndProcessor!=value)
				{
					_wndProcessor=value;
				}
			}
		}

		#region Implement System.IDisposable.
		/// <summary>
		/// Releases resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			// Suppress the finalisation.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Implements the Dispose pattern.
		/// true: safe to free managed resources.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// If already disposed, return.
			if (disposed)
			{
				// Repeat calls, including the finalizer after Dispose, do nothing.
				return;
			}

			// Release unmanaged resources.
			if (!Handle.Equals(IntPtr.Zero))
			{
				// Destroys the window on Dispose; the finalizer thread can only detach from it.
				if (disposing)
					DestroyHandle();
				else
					ReleaseHandle();
			}

			disposed = true;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~WindowsMessenger()
		{
			// Call Dispose for resource release.
			Dispose(false);
		}
		#endregion

		/// <summary>
		/// Message handler interface.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if (_wndProcessor!=null)
			{
				// Runs before default processing and gets the message by reference, so it can
				// change Result or the message before the base procedure sees it.
				_wndProcessor(ref m);
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Send message to the window with the specified Message ID.
		/// </summary>
		/// <param name="TargetWindowTitle">Title of the target window</param>
		/// <param name="MessageId">ID of the message to send, registered with RegisterWindowMessage.</param>
		/// <param name="wParam">MSG.wParam argument.</param>
		/// <param name="lParam">MSG.lParam argument</param>
		public static void SendMessage(string TargetWindowTitle,IntPtr MessageId,int wParam,int lParam)
		{
			// Find the window that has the specified title
			IntPtr hwnd = FindWindow(null, TargetWindowTitle);
			// FindWindow returns zero when no top-level window has this title; the message is then
			// dropped and only logged.
			if (!hwnd.Equals(IntPtr.Zero))
			{
				SMTraceUtility.Info(3, string.Format("WindowsMessenger : Sending windows message '{0}' to the window with Handle = {1}, WindowTitle = '{2}'", MessageId, hwnd, TargetWindowTitle));
				// Posting does not wait: this returns before the target handles the message, and
				// the PostMessage result is not checked.
				PostMessage(hwnd, MessageId, wParam, lParam);
			}
			else
				SMTraceUtility.Info(3, string.Format("WindowsMessenger : Could not find window with WindowTitle = {0}. Message '{1}' was not sent.", TargetWindowTitle, MessageId));
		}
	}

	/// <summary>
	/// ServiceMessages for inter process communication using window messages. The internal values are represented by variable of type System.IntPtr. 
	/// These variables are initialized by defining new window message using Win32 api RegisterWindowMessage with unique strings. 
	/// Clients of Communication manger can use the string to process the message.
	/// </summary>
	internal static class ServiceMessages
	{
		/// <summary>
		/// The same string yields the same message ID in every process of the session, which is how
		/// sender and receiver agree. The value changes between sessions, so never persist it.
		/// </summary>
		public static readonly IntPtr SHOW_UCM_WINDOW = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_WINDOW");
		public static readonly IntPtr SHOW_DCP_WINDOW = WindowsMessenger.RegisterWindowMessage("SHOW_DCP_WINDOW");
		public static readonly IntPtr SHOW_UCM_PAGE = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_PAGE");
		public static readonly IntPtr SHOW_UCM_HELP_WINDOW = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_HELP_WINDOW");
		public static readonly IntPtr SHOW_UCM_HELPER_WINDOW = WindowsMessenger.RegisterWindowMessage("SHOW_UCM_HELPER_WINDOW");
		public static readonly IntPtr UCM_SHOW_ME = WindowsMessenger.RegisterWindowMessage("UCM_SHOW_ME");
		/// <summary>
		/// The registered strings end in _MESSAGE, unlike the field names; other processes must
		/// register the exact string.
		/// </summary>
		public static readonly IntPtr VPN_CONNECTED_MSG = WindowsMessenger.RegisterWindowMessage("VPN_CONNECTED_MESSAGE");
		public static readonly IntPtr VPN_DISCONNECTED_MSG = WindowsMessenger.RegisterWindowMessage("VPN_DISCONNECTED_MESSAGE");
	}

	/// <summary>
	/// ServiceMessageValues. Values of window message defined in ServiceMessages. These values depend upon system configuration.
	/// </summary>
	internal static class ServiceMessageValues
	{
		/// <summary>
		/// WindowsMessage for SHOW_UCM_WINDOW.
		/// </summary>
		public static readonly int SHOW_UCM_WINDOW = ServiceMessages.SHOW_UCM_WINDOW.ToInt32();

		/// <summary>
		/// WindowsMessage for SHOW_DCP_WINDOW.
		/// </summary>
		public static readonly int SHOW_DCP_WINDOW = ServiceMessages.SHOW_DCP_WINDOW.ToInt32();

		/// <summary>
		/// WindowsMessage for SHOW_UCM_PAGE.
		/// </summary>
		public static readonly int SHOW_UCM_PAGE = ServiceMessages.SHOW_UCM_PAGE.ToInt32();

		/// <summary>
		/// WindowsMessage for SHOW_UCM_HELP_WINDOW.
		/// </summary>
		public static readonly int SHOW_UCM_HELP_WINDOW = ServiceMessages.SHOW_UCM_HELP_WINDOW.ToInt32();

		/// <summary>
		/// WindowsMessage for SHOW_UCM_HELPER_WINDOW.
		/// </summary>
		public static readonly int SHOW_UCM_HELPER_WINDOW = ServiceMessages.SHOW_UCM_HELPER_WINDOW.ToInt32();

		/// <summary>
		/// UCM needs to Show itself.
		/// </summary>
		public static readonly int UCM_SHOW_ME = ServiceMessages.UCM_SHOW_ME.ToInt32();

		/// <summary>
		/// VPN CONNECTED.
		/// </summary>
		public static readonly int VPN_CONNECTED_MSG = ServiceMessages.VPN_CONNECTED_MSG.ToInt32();

		/// <summary>
		/// VPN DISCONNECTED.
		/// </summary>
		public static readonly int VPN_DISCONNECTED_MSG = ServiceMessages.VPN_DISCONNECTED_MSG.ToInt32();
	}
}
