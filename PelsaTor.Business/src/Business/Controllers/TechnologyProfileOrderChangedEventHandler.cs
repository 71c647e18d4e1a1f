/*
 * Callback receiving the order of technology profiles as a list of strings.
 */
using System.Collections.Generic;

namespace PelsaTor.Business.Controllers
{
    public delegate void TechnologyProfileOrderChangedEventHandler(List<string> technologyProfileOrder);
}
