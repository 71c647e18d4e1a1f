/*
 * Pairs a WWAN network status with a network name, and reports roaming from the status alone.
 */
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public struct WwanRoamingState
    {
        NetworkStatus _networkStatus;
        string _stringParam;

        public WwanRoamingState(NetworkStatus status, string stringParam)
        {
            _networkStatus = status;
            _stringParam = stringParam;
        }

        public bool IsRoaming
        {
            get { return IsInRoaming(_networkStatus); }
        }

        public string NetworkName
        {
            get { return _stringParam; }
        }

        public NetworkStatus State
        {
            get { return _networkStatus; }
        }

        /// <summary>
        /// Only the roaming, extended and blinking-roaming registration statuses count as roaming;
        /// every other value returns false.
        /// </summary>
        public static bool IsInRoaming(NetworkStatus networkStatus)
        {
            switch (networkStatus)
            {
                case NetworkStatus.HandsetStatusRegRoaming:
                case NetworkStatus.HandsetStatusRegExtended:
                case NetworkStatus.HandsetStatusRegBlinkingRoaming:
                    return true;
                default:
                    return false;
            }
        }
    }
}
