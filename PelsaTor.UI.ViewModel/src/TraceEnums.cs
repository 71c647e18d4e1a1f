namespace PelsaTor.UI.ViewModel
{
    // Trace levels the view models pass to SMTraceUtility, by the number of the level they stand
    // for: 0 error, 1 warning, 2 information, 3 verbose.

    public enum AspMessageCategory { Status = 2, Debug = 3, Data = 3 }

    public enum TraceFilter { UIInfo = 2 }

    public enum TraceArea { DialConnect = 2 }

    public enum VerbosityType { Verbose_3 = 3 }

    public enum SMLogEntryType { Event = 2, Debug = 3 }

    public enum LogModuleId { U_CONTROL = 2 }

    public enum TraceCategories { General = 2 }

    public enum SeverityType { Warning = 1 }

    public enum SMTraceServices { General = 0, Service = 1 }
}
