/*
 * Handler receiving a ProfileItem and change arguments typed on ProfileState.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void ProfileStateChangedEventHandler(ProfileItem sender, EntityChangedEventArgs<ProfileState> e);
}
