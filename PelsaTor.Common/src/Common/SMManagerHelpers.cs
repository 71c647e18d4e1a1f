using System;
using System.Net;

namespace PelsaTor.Common
{
#region "Global Enums"


/// <summary>
/// RequestMethod Types 
/// </summary>
public enum RequestMethod
{
	GET,
	HEAD,
	POST,
	PUT,
	DELETE,
	TRACE,
	OPTIONS
}


/// <summary>
/// Frame work versions we know
/// </summary>
public enum FrameworkVersion
{        
    /// <summary>
    /// Member order defines the values; later versions compare greater than earlier ones only while
    /// this order is kept.
    /// </summary>
    Fx10,
    Fx11 ,	
    Fx20,
    Fx30,
    Fx35 ,
    Version40,
}
public enum DownloadExceptionSource
{ 
	Unspecified,
	GettingResponseObj,
	GettingResponseStream,	
	ReadingResponseStream,
}

/// <summary>
/// Formats of the data interchanged over http
/// </summary>
public enum InterChangeDataFormat
{
	Text,
	XML,
}

#endregion



#region "Structs"


/// <summary>
/// Holds the Upload Result in a struct
/// </summary>

	public struct HttpUploadResult
	{ 
        /// <summary>
        /// Describes one upload; ExceptionSource tells where UploadException occurred when it is
        /// set.
        /// </summary>
        public System.Net.HttpStatusCode StatusCode; 
        public string StatusDescription;	              
        public System.Exception UploadException;
        public UploadExceptionSource ExceptionSource;                                       
    }


/// <summary>
/// Store the application level http Settings 
/// </summary>
public struct HttpActionSettings
{    
    public RequestMethod requestMethod;
    public InterChangeDataFormat InterChangeDataFormat;
    /// <summary>
    /// Timeouts are in seconds.
    /// </summary>
    public int UploadTimeOutSec;  
    public int DownloadTimeOutSec;
    public int DataBufferSize;    
    public int MsgBufferSize;
    /// <summary>
    /// Name of a mutex used to keep upload and download actions from running at once.
    /// </summary>
    public string ActionMutexName;
}
#endregion

}
