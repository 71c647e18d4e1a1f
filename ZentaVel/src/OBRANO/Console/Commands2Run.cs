/*
 * Bit flags that let several command groups be combined into one value.
 */
using System;

namespace OBRANO.Console
{
	[Flags]
	enum Commands2Run
	{
		None = 0x0,
		Export = 0x01,
		DeviceManagement = 0x02,
		Miscellanious = 0x08
	}
}
