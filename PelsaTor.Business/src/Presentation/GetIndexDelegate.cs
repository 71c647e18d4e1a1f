/*
 * Delegate that returns an int index for a technology type and a profile order.
 */
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public delegate int GetIndexDelegate(TechnologyType technology, ProfileOrder order);
}
