/*
 * Declares P/Invoke entry points into gdi32.dll for copying pixel blocks between device contexts
 * and for freeing GDI object handles.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
namespace hp.BRANEREX.UI.Business
{
	public static class Gdi32
	{

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, CopyPixelOperation rop);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

	}
}
