using System;
using System.Management;

namespace PelsaTor.Common
{
	public static class TorritixSystemId
	{
		public static short GetSystemId()
		{
			try
			{
				foreach (RawSMBiosTables smbios in RawSMBiosTables.GetInstances())
				{
					byte[] data = smbios.SMBiosData;

					// Walks the raw SMBIOS structure list. Each structure has a formatted area
					// whose length is in byte 1, then a string set ending in two zero bytes.
					for (int count = 0; count < data.Length; )
					{
						byte type = data[count];
						// OEM Smbios Type 208 is 0xD0
						if (type == 0xD0)
							return SmbiosTableD0Information(count, data);
						int len = data[count + 1];
						// The next block is "Structure Table-String-set"... Determine the end of the current block and then skip to its completion
						while (data[count + len] != 0 || data[count + len + 1] != 0)
							len++;
						len += 2;
						count += len;
					}
				}
			}
			catch (Exception e)
			{				
				SMTraceUtility.Trace(SMTraceLevel.Warning, e);
			}
			// Zero is returned when no type 0xD0 structure is found or parsing fails.
			return 0;
		}

		private static short SmbiosTableD0Information(int count, byte[] biosData)
		{
			// Byte 6 of the structure holds the ID. The value 0xFE marks an extended ID stored
			// little-endian in bytes 8-9; for example 0x34,0x12 gives 0x1234.
			short sysId = biosData[count + 6];
			// Check if its extended 0xFE
			if (sysId == 0xFE)
			{
				sysId = (short)(biosData[count + 8] + (biosData[count + 9] << 8));
			}

			return sysId;
		}
	}
}
