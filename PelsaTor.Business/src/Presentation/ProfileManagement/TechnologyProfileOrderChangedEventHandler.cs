/*
 * Delegate that receives the technology profile order as a list of strings.
 */
namespace PelsaTor.Presentation.ProfileManagement
{
    public delegate void TechnologyProfileOrderChangedEventHandler(System.Collections.Generic.List<string> technologyProfileOrder);
}
