/*
 * Void delegate that receives a single ProfileItem.
 */
using PelsaTor.Data;

namespace PelsaTor.Presentation.ProfileManagement
{
    public delegate void ProfileItemEventHandler(ProfileItem profileItem);
}
