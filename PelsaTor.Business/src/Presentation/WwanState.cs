/*
 * Plain struct holding a WWAN connected flag plus device and network names.
 */
namespace PelsaTor.Presentation
{
    public struct WwanState
    {
        public bool Connected;
        public string deviceName;
        public string networkName;
    }
}
