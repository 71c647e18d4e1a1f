using System;

namespace PelsaTor.Common
{
	/// <summary>
	/// Encryption helpers. The scrambled branding file (BroadbandBranding.enc) is not read in this build:
	/// XorEncryptDecrypt refuses instead of decoding it.
	/// </summary>
	public static class SMEncryption
	{
		public static string XorEncryptDecrypt(string text, int key)
		{
			throw new NotSupportedException("The scrambled branding file is not read in this build.");
		}
	}
}
