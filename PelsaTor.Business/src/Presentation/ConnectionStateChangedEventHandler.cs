/*
 * Generic event delegate whose arguments carry a connection state change payload of type T.
 */
namespace PelsaTor.Presentation
{
    public delegate void ConnectionStateChangedEventHandler<T>(object sender, ConnectionStateChangedEventArgs<T> e);
}
