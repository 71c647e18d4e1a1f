/*
 * Data exchange direction; Send is 0 and therefore the default.
 */
namespace PelsaTor.Presentation
{
    public enum ExchangeDirection
    {
        Send,
        Receive
    }
}
