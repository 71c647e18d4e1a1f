/*
 * Declares VoidDelegate, a callback that takes no arguments and returns nothing.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void VoidDelegate();
}
