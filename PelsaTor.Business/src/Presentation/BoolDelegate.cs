/*
 * Generic delegate that takes one argument of type T and returns bool.
 */
namespace PelsaTor.Presentation
{
    public delegate bool BoolDelegate<T>(T args);
}
