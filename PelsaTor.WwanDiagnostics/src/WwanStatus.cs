/*
 * Declares status codes for service type, roaming, packet session, HDR session and AAA
 * authentication, each with UNKNOWN fixed at -1.
 */
using System.Security.Cryptography;

using PelsaTor.Common;

namespace PelsaTor.WwanDiagnostics
{
    internal enum eSvcType
    {
        UNKNOWN = -1,
        /// <summary>
        /// Members after UNKNOWN count on from it, so AUTO is 0 and EVDO 1, up to WCDMA at 4.
        /// </summary>
        AUTO,
        EVDO,
        OneXRTT,
        GSM,
        WCDMA
    }

    internal enum eRoamingStatus
    {
        UNKNOWN = -1,
        ROAMING,
        HOME,
        PARTNER
    }
    internal enum ePacketSessionState
    {
        UNKNOWN = -1,
        Disconnected = 1,
        Connected = 2,
        Suspended = 3,
        Authenticating = 4,

        /// <summary>
        /// Alias equal to Authenticating (4), the highest defined state.
        /// </summary>
        STATE_LAST = Authenticating
    }

    internal enum eHDRSessionState
    {
        UNKNOWN = -1,
        State_Closed,
        State_Amp_Setup,
        State_AT_Negotiation,
        State_AN_Negotiation,
        State_Open,
        State_Closing,

        EVDO_SESSION_STATE_LAST = State_Closing
    }

    internal enum eAuthNetAAAStatus
    {
        UNKNOWN = -1,
        FAILED = 0,
        SUCCEEDED
    }
}
