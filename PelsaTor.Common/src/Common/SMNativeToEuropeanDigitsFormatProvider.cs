/*
 * Formats values as text and swaps the current culture's native digits back to ASCII digits.
 * GetFormat returns this object only for ICustomFormatter, so String.Format sends each argument
 * through Format.
 */
using System;
using System.Text;
using System.Globalization;

namespace PelsaTor.Common
{
	public class SMNativeToEuropeanDigitsFormatProvider : IFormatProvider, ICustomFormatter
	{
		#region IFormatProvider Members

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
				return this;
			else
				return null;
		}

		#endregion

		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			StringBuilder msg = new StringBuilder(Convert.ToString(arg));
			if(msg.Length > 0)
			{
				string[] nativeDigits = CultureInfo.CurrentCulture.NumberFormat.NativeDigits;
				string[] englishDigits = new CultureInfo("en-US").NumberFormat.NativeDigits;
				// Replaces each current-culture digit with the en-US digit at the same index.
				// Where both digit sets match, the text is unchanged.
				for (int index = 0; index < 10; index++)
				{
					msg.Replace(nativeDigits[index], englishDigits[index]);
				}

			}
			return msg.ToString();
		}

		#endregion
	}
}
