using System;

namespace PelsaTor.Common
{
	/// <summary>
	/// Rewrites three- or four-part versions to "a.b.NNNNN". Null, empty and other part counts are
	/// returned unchanged.
	/// </summary>
	public class VersionFormatter
	{
		private enum VersionFormat : int
		{
			Generation,
			Major,
			Slice,
			BugFix
		}

		private const int SHORT_VERSION = 3;
		private const int LONG_VERSION = 4;
		public static string GetFormattedVersion(string value)
		{
			string ret = value;
			try
			{
			if (!String.IsNullOrEmpty(value))
			{
				string[] versionTiers = value.Split('.');
				
				// Only the first character of the third part is kept. "1.2.3" and "1.2.34" both
				// give "1.2.00003". A non-digit becomes 0.
				if (versionTiers.Length == SHORT_VERSION)
				{
					// 0 the first pair would remain unchanged
					// 1 the second pair would remain unchanged
					// 2 the third pair has only one value
					int intValue = 0;

					// range of values is 0..9
					Int32.TryParse(versionTiers[(int) VersionFormat.Slice][0].ToString(), out intValue);

					// 5 digit - first 4 remain the same
					ret = String.Format("{0}.{1}.{2:D5}",
											versionTiers[(int) VersionFormat.Generation],
											versionTiers[(int) VersionFormat.Major],
											intValue);
				}
				else if (versionTiers.Length == LONG_VERSION)
				{
					// 0 the first pair would remain unchanged
					// 1 the second pair would remain unchanged
					// 2 the third pair has full value
					int sliceValue = 0;
					int bugValue = 0;

					Int32.TryParse(versionTiers[(int)VersionFormat.Slice].ToString(), out sliceValue);
					Int32.TryParse(versionTiers[(int)VersionFormat.BugFix].ToString(), out bugValue);

					// arrange to have 5 digit: 2 remain and 3 for bugfix
					ret = String.Format("{0}.{1}.{2:D2}{3:D3}",
									versionTiers[(int)VersionFormat.Generation],
									versionTiers[(int)VersionFormat.Major],
									sliceValue,
									bugValue);
				}
			}
			}
			catch (System.FormatException ex)
			{ 
				SMTraceUtility.Info((int)SMTrace.Category.UTIL, "Format Error: " + ex.Message);
			}

			return ret;
		}
	}
}
