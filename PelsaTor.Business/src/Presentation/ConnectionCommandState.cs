/*
 * Connection command progress, where NA is 0 and therefore the default.
 */
namespace PelsaTor.Presentation
{
    public enum ConnectionCommandState
    {
        NA,
        Connecting,
        Disconnecting
    }
}
