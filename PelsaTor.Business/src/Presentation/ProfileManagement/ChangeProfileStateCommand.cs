/*
 * Commands that change a profile's state, covering activation and connection.
 */
namespace PelsaTor.Presentation.ProfileManagement
{
    public enum ChangeProfileStateCommand
    {
        Activate,
        DeActivate,
        Connect,
        Disconnect
    }
}
