/*
 * Event delegate whose arguments wrap a payload of type T.
 */
namespace PelsaTor.Presentation
{
    public delegate void GenericEventHandler<T>(object sender, GenericEventArgs<T> e);
}
