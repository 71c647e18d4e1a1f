/*
 * Presence and enabled flags, inherited by the network and radio interfaces.
 */
namespace PelsaTor.Business.Controllers
{
    public interface IDeviceProperties
    {
        bool Present { get; }
        bool Enabled { get; }
    }
}
