namespace PelsaTor.Controls
{
    /// <summary>
    /// Trace levels of the control library, valued as PelsaTor.Common.SMTraceLevel (Debug = Verbose).
    /// </summary>
    public enum TraceLevel
    {
        Error = 0,
        Warning = 1,
        Info = 2,
        Debug = 3
    }
}
