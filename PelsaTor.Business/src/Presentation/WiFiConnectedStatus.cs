/*
 * ConnectionStateChanged subclass that adds no members and has an empty constructor.
 */
namespace PelsaTor.Presentation
{
    public sealed class WiFiConnectedStatus : ConnectionStateChanged
    {
        public WiFiConnectedStatus()
        {
        }
    }
}
