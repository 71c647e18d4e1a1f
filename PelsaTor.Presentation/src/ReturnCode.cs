namespace PelsaTor.Presentation
{
    /// <summary>
    /// Codes the service puts in ResponseResult.code; 0 means the request was carried out.
    /// </summary>
    public enum ReturnCode
    {
        NoError = 0
    }

    /// <summary>
    /// Result of a request as ResponseResult.code gives it.
    /// </summary>
    public enum SoapResult
    {
        Success = 0
    }
}
