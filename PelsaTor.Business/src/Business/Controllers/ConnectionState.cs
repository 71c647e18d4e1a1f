/*
 * Stages of a connection, including one for cancelling a connect.
 */
namespace PelsaTor.Business.Controllers
{
    public enum ConnectionState
    {
        Connecting = 0,
        Connected,
        Disconnecting,
        Disconnected,
        CancellingConnect
    }
}
