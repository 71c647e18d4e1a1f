/*
 * Defines an upload delegate that returns success plus an out HttpUploadResult, and an interface
 * that receives that outcome.
 */
using System;
using System.IO;

namespace PelsaTor.Common
{
	/// <summary>
	/// Async upload caller 
	/// </summary>
	public delegate bool AsyncHttpUploadCaller(Uri requestUri, Stream dataStream, out HttpUploadResult uploadResult);

	public interface IAsyncHttpUpload
	{
		void ProcessUploadResult(bool uploadSucceeded,	HttpUploadResult uploadResult);
	}
}
