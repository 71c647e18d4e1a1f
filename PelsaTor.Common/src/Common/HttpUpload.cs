using System;
using System.IO;
using System.Net;

namespace PelsaTor.Common
{
    /// <summary>
    /// Sends a stream to a URI over HTTP using the method, timeout and buffer size from the stored
    /// settings, and reports the outcome through an HttpUploadResult.
    /// </summary>
    public class HttpUpload
    {
        private HttpActionSettings settings;

        public HttpUpload(HttpActionSettings settings) 
        {
            this.settings = settings;

        }

        /// <summary>
        /// Returns true only when the server answers 200 OK. Otherwise it returns false, and
        /// uploadResult records which stage failed together with the exception, or the status code
        /// and description that came back.
        /// </summary>
        public bool Upload(Uri requestUri, Stream dataStream, out HttpUploadResult uploadResult)
        {
            bool bRet = false;
            uploadResult = new HttpUploadResult();
            
            HttpWebResponse response = null;

            try
            {                
                HttpWebRequest request = WebRequest.Create(requestUri) as HttpWebRequest;
                // The content type is chosen by the data format in the settings: XML is sent as
                // text/xml, and every other format as text/plain.
                request.Method = settings.requestMethod.ToString();
                if (settings.InterChangeDataFormat == InterChangeDataFormat.XML)
                {
                    request.ContentType = "text/xml";
                }
                else
                {
                    // new data Format
                    request.ContentType = "text/plain"; ;
                }
                // The setting is in seconds and the request timeout is in milliseconds, so 30
                // becomes 30000.
                request.Timeout = settings.UploadTimeOutSec * 1000;

                // send data
                if (dataStream != null && dataStream.Length > 0)
                {
                    // A null or zero-length stream skips the body entirely, and the request is
                    // sent with no content.
                    if (!this.SendData(request, dataStream, ref uploadResult)) { return bRet; }
                }

                // deal with response
                try
                {
                    response = request.GetResponse() as HttpWebResponse;
                    if (response == null) throw new WebException("request is null");
                }
                catch (WebException e)
                {
                    uploadResult.ExceptionSource = UploadExceptionSource.GettingResponseObj;
                    uploadResult.UploadException = e;
                    // The error response is closed here because the outer finally only sees the
                    // local response variable, which is still null at this point.
                    if (e.Response != null) e.Response.Close();
                    return bRet;
                }
                uploadResult.StatusCode = response.StatusCode;
                uploadResult.StatusDescription = response.StatusDescription;

                // For a status other than OK the response stays assigned, so the finally block
                // closes it.
                if (response.StatusCode != HttpStatusCode.OK) { return bRet; }
                response.Close();
                response = null;

                bRet = true;
            }
            catch (Exception e)
            {
                // Exceptions not handled by the inner catches leave uploadResult without an
                // exception source and only produce a trace.
                SMTraceUtility.Trace(1, e);
            }
            finally
            {
                if (response != null) response.Close();
            }
            return bRet;
        }

        /// <summary>
        /// Returns false after recording the failing stage. It rethrows any other exception after
        /// tracing it, so Upload traces that exception again.
        /// </summary>
        private bool SendData(HttpWebRequest request, Stream dataStream, ref HttpUploadResult uploadResult)
        {
            bool bRet = false;
            Stream streamRequest = null;
            try
            {
                // fill data into the stream
                request.ContentLength = dataStream.Length;
                try
                {
                    streamRequest = request.GetRequestStream();
                }
                catch (WebException e)
                {
                    uploadResult.ExceptionSource = UploadExceptionSource.GettingRequestStream;
                    uploadResult.UploadException = e;
                    return bRet;
                }

                try
                {
                    Byte[] bytesToSend
                        = Array.CreateInstance(typeof(byte), settings.DataBufferSize) as Byte[];

                    int bytesRead = 0;

                    // The stream is copied in chunks of DataBufferSize bytes. For example, 10000
                    // bytes with a 4096-byte buffer are written as 4096, 4096 and 1808 bytes, and
                    // the loop ends when Read returns 0.
                    while ((bytesRead = dataStream.Read(bytesToSend, 0, bytesToSend.Length)) > 0)
                    {
                        streamRequest.Write(bytesToSend, 0, bytesRead);
                    }
                }
                catch (Exception e)
                {
                    uploadResult.ExceptionSource = UploadExceptionSource.WritingRequestStream;
                    uploadResult.UploadException = e;
                    return bRet;
                }


                // The request stream is closed before Upload calls GetResponse. It is then set to
                // null so the finally block does not close it a second time.
                streamRequest.Close();
                streamRequest = null;

                bRet = true;

            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(1, e);
                throw;
            }
            finally
            {
                if (streamRequest != null)
                {
                    streamRequest.Close();
                }
            }

            return bRet;
        }
    }
}
