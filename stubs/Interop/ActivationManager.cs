// Stand-in for the carrier activation manager (the native host behind ActivationManagerWrapper).
// It reaches no carrier: it records each activation request by device and reports it activated.
using System.Collections.Generic;

namespace PelsaTor.Interop
{
	internal static class ActivationManager
	{
		/// <summary>Results: 0 failed, 1 monitoring, 2 activated.</summary>
		public const int Failed = 0, Monitoring = 1, Activated = 2;

		// Activated devices by IMEI: the provider file used.
		private static readonly Dictionary<string, string> activated = new Dictionary<string, string>();

		public static int Activate(string providerFileName, string modemName, string imei, string iccid, string mdn, string hwid, bool registeredToATTNetwork, ref string refUsername, ref string refPassword)
		{
			if (string.IsNullOrEmpty(providerFileName) || imei == null)
			{
				return Failed;
			}
			lock (activated)
			{
				activated[imei] = providerFileName;
			}
			return Activated;
		}
	}
}
