/*
 * Wraps the user32 calls and structures a window needs to replace its style, take part in native
 * sizing and read the work area of the monitor it is on. The constants are the standard Win32
 * values these calls expect. The structs mirror the native layouts field for field, so their field
 * order must not change.
 */
using System.Runtime.InteropServices;
using System;
namespace hp.BRANEREX.UI.Business
{
	/// <summary>
	/// Native window helpers: window style, sizing messages and monitor work area.
	/// </summary>
	public static class User32
	{
		/// <summary>
		/// Index for SetWindowLong that replaces the whole window style; the call returns the
		/// previous style, or 0 on failure.
		/// </summary>
		public const int GWL_STYLE = -16;
		public const int WM_GETMINMAXINFO = 0x0024;
		public const int WM_SYSCOMMAND = 0x0112;
		public const int WM_LBUTTONUP = 0x0202;
		public const int SC_SIZE = 0xF000;
		public const int MONITOR_DEFAULTTONEAREST = 0x00000002;

		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// With MONITOR_DEFAULTTONEAREST this returns the closest monitor even when the window lies
		/// off every screen.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

		[DllImport("user32.dll")]
		public static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		/// <summary>
		/// A class, so GetMonitorInfo fills the caller's instance; cbSize is set on creation.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class MONITORINFO
		{
			/// <summary>
			/// Native code checks cbSize before filling the rest: 4 + 16 + 16 + 4 gives 40 bytes.
			/// </summary>
			public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
			public RECT rcMonitor;
			public RECT rcWork;
			public int dwFlags;
		}
	}
}
