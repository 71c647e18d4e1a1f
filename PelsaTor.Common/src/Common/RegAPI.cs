/*
 * Declares the Unicode advapi32 registry calls. Each returns a Win32 error code, 0 on success, and
 * the key handles they hand out are released with RegCloseKey.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace PelsaTor.Common
{
	/// <summary>
	/// advapi32 registry calls used by SMRegistryKey and SMSafeRegistryHandle.
	/// </summary>
	internal static class RegAPI
	{
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int RegOpenKeyEx(IntPtr hKey, string subKey, int ulOptions, int samDesired, out IntPtr phkResult);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int RegCreateKey(IntPtr hKey, string subKey, out IntPtr phkResult);

		/// <summary>
		/// cbData is in bytes and includes the terminating null, so a 5-character string passes 12.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int RegSetValueEx(IntPtr hKey, string valueName, IntPtr reserved, RegistryValueKind type, string data, int cbData);

		/// <summary>
		/// cbData goes in as the buffer size in bytes and comes back as the size written; a buffer
		/// that is too small yields ERROR_MORE_DATA together with the needed size.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int RegQueryValueEx(IntPtr hKey, string valueName, int reserved, out uint type, StringBuilder data, ref uint cbData);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int RegQueryValueEx(IntPtr hKey, string valueName, int reserved, out uint type, byte[] data, ref uint cbData);

		[DllImport("advapi32.dll")]
		internal static extern int RegCloseKey(IntPtr hKey);
	}
}
