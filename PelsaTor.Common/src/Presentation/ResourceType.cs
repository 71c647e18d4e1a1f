/*
 * Codes 0 to 3 naming network resource kinds, 0 meaning any kind.
 */
namespace PelsaTor.Presentation
{
	public enum ResourceType
	{
		RESOURCETYPE_ANY = 0x00000000,
		RESOURCETYPE_DISK = 0x00000001,
		RESOURCETYPE_PRINT = 0x00000002,
		RESOURCETYPE_RESERVED = 0x00000003
	}
}
