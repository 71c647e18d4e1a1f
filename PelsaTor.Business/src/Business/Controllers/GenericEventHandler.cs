/*
 * Event handler whose arguments carry a payload of type T.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void GenericEventHandler<T>(object sender, GenericEventArgs<T> e);
}
