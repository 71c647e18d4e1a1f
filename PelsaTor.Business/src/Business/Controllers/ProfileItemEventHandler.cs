/*
 * Callback that receives the ProfileItem concerned.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void ProfileItemEventHandler(ProfileItem profileItem);
}
