/*
 * Void delegate that takes a single argument of type T.
 */
namespace PelsaTor.Presentation
{
    public delegate void GenericDelegate<T>(T args);

}
