/*
 * Exposes PowerProperties; PowerOnCommand casts its Context to this interface.
 */
namespace PelsaTor.Business.Controllers
{
    public interface IPowerProperties
    {
        PowerProperties PowerProperties { get; }
    }
}
