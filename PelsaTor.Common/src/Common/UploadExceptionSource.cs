/*
 * The stage of an upload's request or response exchange where an exception arose; the default is
 * Unspecified.
 */
namespace PelsaTor.Common
{
    public enum UploadExceptionSource
    {
        Unspecified,
        GettingRequestStream,
        WritingRequestStream,
        GettingResponseObj,
        GettingResponseStream,
        ReadingResponseStream
    }
}
