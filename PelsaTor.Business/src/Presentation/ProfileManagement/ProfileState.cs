/*
 * Profile states: None, then the activation states, then the connection states.
 */
namespace PelsaTor.Presentation.ProfileManagement
{
    public enum ProfileState
    {
        None,
        Active,
        Activating,
        Deactivating,

        Connected,
        Connecting,
        Disconnecting,
        Disconnected,

    }
}
