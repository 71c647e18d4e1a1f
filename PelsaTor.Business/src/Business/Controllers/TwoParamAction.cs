/*
 * Two-argument form of Action, with both parameters untyped.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void TwoParamAction(object parameter1, object parameter2);
}
