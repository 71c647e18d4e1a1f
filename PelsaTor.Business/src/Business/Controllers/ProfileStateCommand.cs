/*
 * Commands for a profile: activate, deactivate, connect and disconnect.
 */
namespace PelsaTor.Business.Controllers
{
    public enum ProfileStateCommand
    {
        Activate = 0,
        DeActivate = 1,
        Connect = 2,
        Disconnect = 3
    }
}
