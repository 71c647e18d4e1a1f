/*
 * Formats values as text and swaps their ASCII digits for the current culture's native digits.
 * GetFormat returns this object only for ICustomFormatter, so String.Format sends each argument
 * through Format.
 */
using System;
using System.Text;
using System.Globalization;

namespace PelsaTor.Common
{
	public class SMEuropeanToNativeDigitsFormatProvider : IFormatProvider, ICustomFormatter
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
				// Replaces each en-US digit with the current culture's digit at the same index. A
				// null argument becomes empty text.
				for (int index = 0; index < 10; index++)
				{
					msg.Replace(englishDigits[index], nativeDigits[index]);
				}

			}
			return msg.ToString();
		}

		#endregion
	}
}
