using System;
using Microsoft.Win32;

namespace PelsaTor.Common
{
	/// <summary>
	/// Tells whether a .NET Framework version is installed, and its service pack level, from the
	/// values its setup writes under HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP.
	/// </summary>
	public static class FrameworkVersionDetection
	{
		private const string NdpKeyName = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";

		// One key per FrameworkVersion member, in member order.
		private static readonly string[] _versionKeyNames = { "v1.0", "v1.1.4322", "v2.0.50727", "v3.0", "v3.5", @"v4\Full" };

		public static bool IsInstalled(FrameworkVersion frameworkVersion)
		{
			return Convert.ToInt32(GetValue(frameworkVersion, "Install") ?? 0) == 1;
		}

		/// <summary>
		/// The "SP" (or, for 4.x, "Servicing") value; -1 when the version is not installed. 4.5 and
		/// later update 4.0 in place and keep its level at 0, so their "Release" value counts as
		/// level 1.
		/// </summary>
		public static int GetServicePackLevel(FrameworkVersion frameworkVersion)
		{
			if (!IsInstalled(frameworkVersion))
			{
				return -1;
			}
			int level = Convert.ToInt32(GetValue(frameworkVersion, "SP") ?? GetValue(frameworkVersion, "Servicing") ?? 0);
			return (level == 0 && GetValue(frameworkVersion, "Release") != null) ? 1 : level;
		}

		private static object GetValue(FrameworkVersion frameworkVersion, string valueName)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NdpKeyName + _versionKeyNames[(int)frameworkVersion]))
			{
				return key == null ? null : key.GetValue(valueName);
			}
		}
	}
}
