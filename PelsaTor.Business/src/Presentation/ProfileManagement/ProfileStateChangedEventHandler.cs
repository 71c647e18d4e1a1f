/*
 * Delegate that reports a ProfileItem's state change through EntityChangedEventArgs of
 * ProfileState.
 */
using PelsaTor.Data;

namespace PelsaTor.Presentation.ProfileManagement
{
    public delegate void ProfileStateChangedEventHandler(ProfileItem sender, EntityChangedEventArgs<ProfileState> e);
}
