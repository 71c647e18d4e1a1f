namespace PelsaTor.Common
{
	public enum RegistryKeyBranch
	{
		/// <summary>
		/// Values are the registry view access flags; they may be OR-ed into the access mask when
		/// opening a key.
		/// </summary>
		DEFAULT    = 0x0000, /* default or number .. no 32 or 64 */
		WOW64_32KEY= 0x0200, /* HKLM\Software\Wow6432Node (64 bit systems only) */
		WOW64_64KEY= 0x0100, /* HKLM\Software (64 bit systems only) */
	}
}
