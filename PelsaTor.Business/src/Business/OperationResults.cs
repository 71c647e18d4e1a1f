/*
 * Operation outcomes. Failed, Succeeded and Successful are aliases that share the values of
 * Failure and Success.
 */
namespace PelsaTor.Business
{
    public enum OperationResults
    {
        Processing = 0,
        Failure,
        Success,
        Timeout,
        Cancel,
        NotApplicable,
        Failed = Failure,
        Succeeded = Success,
        Successful = Success
    }
}
