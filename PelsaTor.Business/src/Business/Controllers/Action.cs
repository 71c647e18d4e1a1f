/*
 * Callback with one untyped parameter; state commands expose theirs as CommandMethod.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void Action(object parameter);
}
