/*
 * Contract for a view bound to a single technology type.
 */
using PelsaTor.Common;
namespace PelsaTor.Presentation
{
    public interface INetworkDeviceView
    {
        TechnologyType TechnologyType { get; }
    }
}
