/*
 * Parameterless callback that reports its outcome as a boolean.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate bool CommunicateEventHandler();
}
