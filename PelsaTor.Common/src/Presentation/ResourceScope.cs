/*
 * Sequential scope codes 1 to 5 with Win32 network-resource names; they are not flags.
 */
namespace PelsaTor.Presentation
{
	public enum ResourceScope
	{
		RESOURCE_CONNECTED = 0x00000001,
		RESOURCE_GLOBALNET = 0x00000002,
		RESOURCE_REMEMBERED= 0x00000003,
		RESOURCE_RECENT = 0x00000004,
		RESOURCE_CONTEXT= 0x00000005
	}
}
