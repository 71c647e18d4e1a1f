/*
 * Exposes RadioProperties; EnableRadioCommand casts its Context to this interface.
 */
namespace PelsaTor.Business.Controllers
{
    public interface IRadioProperties : IDeviceProperties
    {
        RadioProperties RadioProperties { get; }
    }
}
