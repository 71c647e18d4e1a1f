/*
 * Starts an HTTP upload on a background thread through an asynchronous delegate call. When the
 * call ends, the outcome goes to an IAsyncHttpUpload handler. If the settings name a mutex, a
 * start is refused while that named mutex already exists, and the completion callback closes it
 * after reporting.
 */
using System;
using System.IO;
using System.Threading;

namespace PelsaTor.Common
{
	public class AsyncHttpUpload
	{
		HttpActionSettings settings;
		public AsyncHttpUpload(HttpActionSettings settings, IAsyncHttpUpload uploadResultHandler)
		{
			this.uploadResultHandler = uploadResultHandler;
			this.settings = settings;
		}

		public bool AsyncUpload(Uri requestUri, Stream dataStream, out HttpUploadResult uploadResult)
		{
			bool createdNew = false;
			uploadResult = new HttpUploadResult();

			if (!string.IsNullOrEmpty(settings.ActionMutexName))
			{
                // The mutex is created already owned. createdNew is false when another holder has
                // the name, and the method then returns false without uploading.
                Mutex newMutex = new Mutex(true, settings.ActionMutexName, out createdNew);
				if (!createdNew)
				{
					newMutex.Close();
					return false;
				}
				mutex = newMutex;
			}
			HttpUpload httpUpload = new HttpUpload(settings);
			AsyncHttpUploadCaller caller = new AsyncHttpUploadCaller(httpUpload.Upload);
			IAsyncResult asyncResult = caller.BeginInvoke(requestUri, dataStream, out uploadResult,
				new AsyncCallback(CallbackMethod), caller);

			return true;
		}

		private void CallbackMethod(IAsyncResult ar)
		{
			AsyncHttpUploadCaller caller = (AsyncHttpUploadCaller)ar.AsyncState;
			if (caller != null)
			{
				HttpUploadResult uploadResult;
				// EndInvoke delivers both the upload's return value and its out result.
				bool result = caller.EndInvoke(out uploadResult, ar);

				if (uploadResultHandler != null)
				{
					uploadResultHandler.ProcessUploadResult(result, uploadResult);
				}
			}
			if (mutex != null)
			{
				mutex.Close();
			}
		}
		private Mutex mutex = null;
		private IAsyncHttpUpload uploadResultHandler;
	}
}
