namespace PelsaTor.WwanDiagnostics
{
    // Trace levels that only the "##" dialogs pass to SMTraceUtility (same numbers as PelsaTor.Common's levels).
    public enum Trace { Error = 0, Warning = 1, Info = 2 }

    public enum TraceType { Fatal = 0, Error = 1, Information = 3 }

    public enum UIDebugLevel { UIDebugError = 0, UIDebugInformation = 2 }

    public enum SVDTraceLevels { SV_DEBUG_LEVEL_ERR = 0, SV_DEBUG_LEVEL_INFO = 2 }
}
