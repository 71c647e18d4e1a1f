/*
 * Handler for profile state commands that receives only the arguments, with no sender.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void ProfileStateCommandEventHandler(ProfileStateCommandEventArgs e);
}
