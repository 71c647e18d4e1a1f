/*
 * Reads the raw SMBIOS bytes through WMI and yields one object per instance the query returns.
 */
using System.Collections.Generic;
using System.Management;

namespace PelsaTor.Common
{
	/// <summary>
	/// The WMI class root\WMI:MSSmBios_RawSMBiosTables, which holds the raw SMBIOS structure table.
	/// </summary>
	public class RawSMBiosTables
	{
		private RawSMBiosTables(ManagementBaseObject instance)
		{
			SMBiosData = (byte[])instance["SMBiosData"];
		}

		public byte[] SMBiosData { get; private set; }

		/// <summary>
		/// Lazy: the query runs when enumeration starts, and the searcher is disposed when
		/// enumeration ends or the enumerator is disposed.
		/// </summary>
		public static IEnumerable<RawSMBiosTables> GetInstances()
		{
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\WMI", "SELECT SMBiosData FROM MSSmBios_RawSMBiosTables"))
			{
				foreach (ManagementBaseObject instance in searcher.Get())
				{
					yield return new RawSMBiosTables(instance);
				}
			}
		}
	}
}
