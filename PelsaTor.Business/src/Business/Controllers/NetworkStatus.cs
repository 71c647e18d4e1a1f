/*
 * Registration and service states of the network connection.
 */
namespace PelsaTor.Business.Controllers
{
    public enum NetworkStatus
    {
        NetworkStatusUnknown = 0,
        HandsetStatusNotReg,
        HandsetStatusRegHome,
        HandsetStatusSearching,
        HandsetStatusRegDenied,
        HandsetStatusRegRoaming,
        HandsetStatusRegExtended,
        HandsetStatusRegBlinkingRoaming,
        NoService,
        CoverageNotAvailable,
        /// <summary>
        /// Idle is an alias rather than a separate value; because it equals HandsetStatusNotReg, a
        /// switch cannot list both.
        /// </summary>
        Idle = HandsetStatusNotReg
    }
}
