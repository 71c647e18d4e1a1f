/*
 * Contract that reports whether a connected status has changed.
 */
namespace PelsaTor.Presentation
{
    public interface IManageConnection
    {
        bool IsConnectedStatusChanged { get; }
    }
}
