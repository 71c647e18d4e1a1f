namespace PelsaTor.Presentation
{
    public enum ErrorCodes
    {
        /// <summary>
        /// Values must match Win32 error codes; 259 ends an enumeration loop.
        /// </summary>
        NO_ERROR = 0,
        /// <summary>
        /// No more entries were found.
        /// </summary>
        ERROR_NO_MORE_ITEMS = 259,
    }
}
