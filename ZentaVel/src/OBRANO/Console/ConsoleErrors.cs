using System;
using System.Collections.Generic;

namespace OBRANO.Console
{
	/// <summary>
	/// Exit codes and their console text. Device codes are grouped by value: WWAN 16–18, Wi-Fi
	/// 32–34, LAN 48–50, dial-up 64–66, each as release failed, regain failed, conflict. Export
	/// codes start at 256.
	/// </summary>
	class ConsoleErrors
	{
		private const int _operationSuccessed = 0;	/* No error */
			
		#region ( primary )
		private const int _unknownParameter = 1;	/* If wrong argument/parameter is entered */
		private const int _serviceNotRunning = 2;	/* Most general situation, however of lower priority */
		#endregion ( primary )
			
		#region ( Wwan Wifi Lan Wan )

		#region ( Wwan )
		private const int _releaseFailedWwan = 16;	/* If fail to release control of MobileBroadband device */
		private const int _regainFailedWwan = 17;	/* If fail to regain control of MobileBroadband device */
		private const int _paramConflictWwan = 18;	/* Both releasewwan and regainwwan are issued, if the order is like this: /releasewwan -> /regainwwan */
		#endregion ( Wwan )

		#region ( Wifi )
		private const int _releaseFailedWifi = 32;	/* If fail to release control of WiFi device */
		private const int _regainFailedWifi = 33;	/* If fail to regain control of WiFi device */
		private const int _paramConflictWifi = 34;	/* Both releasewifi and regainwifi are issued, if the order is like this: releasewifi  -> /regainwifi */
		#endregion ( Wifi )

		#region ( Lan )
		private const int _releaseFailedLan = 48;	/* If fail to release control of LAN device */
		private const int _regainFailedLan = 49;	/* If fail to regain control of LAN device */
		private const int _paramConflictLan = 50;	/* Both releaselan and regainlan are issued, if the order is like this: /releaselan -> /regainlan */
		#endregion ( Lan )
		
		#region ( Wan )
		private const int _releaseFailedWan = 64;	/* If fail to release control of Wan device */
		private const int _regainFailedWan = 65;	/* If fail to regain control of Wan device */
		private const int _paramConflictWan = 66;	/* Both releasewan and regainwan are issued, if the order is like this: /releasewan -> /regainwan */
		#endregion ( Wan )

		#endregion (Wwan Wifi Lan Wan )

		#region ( export )
		private const int _profileNameDoesNotExists = 256;	/* One or more of profiles to be exported were not found in database */
		private const int _exportFileIOError = 257;			/* I/O error during export */
		private const int _exportFileAlreadyExists = 258;
		#endregion ( export )

		#region ( surprises / exceptions )
		private const int _operationUnsupported = 260;			/* If the requested operation is not supported */
		private const int _serviceNotResponding = 512;			/* If unable to connect to OBRANO service. either it is dead or not running. */
		private const int _serviceNotRespondingOrNotRunning = 514;			/* If unable to connect to OBRANO service. either it is dead or not running. */
		private const int _jobNotDoneYet = 528;			/* If unable to connect to delegated operation for OBRANO service within pre-determined time frame. */
		/// <summary>
		/// 0xFFFF is 65535. PrintError also falls back to this code's text for any value not in the
		/// table.
		/// </summary>
		private const int _unknownError = 0xFFFF;		/* Unknown error is a result of an error condition which has not been properly handled or not existed at all.*/
	    #endregion ( surprises / exceptions )

		private static Dictionary<int, string> errorCodes;
		
		#region ( Generic Services )

		internal static int OperationSuccessed { get { return _operationSuccessed; } }

		#region ( primary ~ I/O Error )
		internal static int UnknownParameter { get { return _unknownParameter; } }
		internal static int ServiceNotRunning { get { return _serviceNotRunning; } }
		internal static int ServiceNotResponding { get { return _serviceNotResponding; } }
		internal static int ServiceNotRespondingOrNotRunning { get { return _serviceNotRespondingOrNotRunning; } }
		internal static int JobNotDoneYet { get { return _jobNotDoneYet; } }
		#endregion ( primary ~ I/O Error )

		#region ( Gainline )
		
		#region ( Wwan )
		/* N/A ReleaseFailedWwan*/ 
		/* N/A RegainFailedWwan*/ 
		internal static int ParamConflictWwan { get { return _paramConflictWwan; } }
		#endregion ( Wwan )

		#region ( Wifi )
		/* N/A ReleaseFailedWifi*/
		/* N/A RegainFailedWifi*/
		internal static int ParamConflictWifi { get { return _paramConflictWifi; } }
		#endregion ( Wifi )
		
		#region ( Lan )
		/* N/A ReleaseFailedLan*/ 
		/* N/A RegainFailedLan*/ 
		internal static int ParamConflictLan { get { return _paramConflictLan; } }
		#endregion ( Lan )
		
		#region ( Wan )
		/* N/A ReleaseFailedWan*/ 
		/* N/A RegainFailedWan*/ 
		internal static int ParamConflictWan { get { return _paramConflictWan; } }
		#endregion ( Wan )

		#endregion ( Gainline )

		#region ( export )
		internal static int ProfileNameDoesNotExists { get { return _profileNameDoesNotExists; } }
		internal static int ExportFileIOError { get { return _exportFileIOError; } }
		internal static int ExportFileAlreadyExists { get { return _exportFileAlreadyExists; } }
		#endregion ( export )

		#region ( surprise / exceptions )
		internal static int OperationUnsupported { get { return _operationUnsupported; } }
		internal static int UnknownError { get { return _unknownError; } }
		#endregion ( surprise / exceptions )
		
		#endregion ( Generic Services )

		#region (retrieving predefined strings)
		/// <summary>
		/// Retrieve predefined string messages 
		/// </summary>
		static ConsoleErrors()
		{
			// Each code may be added only once. A duplicate key would make Dictionary.Add throw
			// inside the static constructor, and the type would then be unusable.
			errorCodes = new Dictionary<int, string>();
			/* Msg for each ReturnCode should be 50 words or less */

			#region ( primary )
			errorCodes.Add(_operationSuccessed, "Operation Successful / No Errors.");
			errorCodes.Add(_unknownParameter, "An unknown parameter was specified in the command-line.");
			errorCodes.Add(_serviceNotRunning, "The OBRANO service is currently not running.");
			#endregion ( primary )

			#region ( Gainline )
			errorCodes.Add(_releaseFailedWwan, "OBRANO was unsuccessful in releasing control of the Mobile Broadband device.");
			errorCodes.Add(_regainFailedWwan, "Failed to regain control of Mobile Broadband device.");
			errorCodes.Add(_paramConflictWwan, "Conflicting parameters: /releasewwan and /regainwwan were issued on the same command.");

			errorCodes.Add(_releaseFailedWifi, "OBRANO was unsuccessful in releasing control of the Wi-Fi device.");
			errorCodes.Add(_regainFailedWifi, "Failed to regain control of the Wi-Fi device.");
			errorCodes.Add(_paramConflictWifi, "Conflicting parameters: /releasewlan and /regainwlan were issued on the same command.");

			errorCodes.Add(_releaseFailedLan, "OBRANO was unsuccessful in releasing control of the LAN device.");
			errorCodes.Add(_regainFailedLan, "Failed to regain control of the LAN device.");
			errorCodes.Add(_paramConflictLan, "Conflicting parameters: /releaselan and /regainlan were issued on the same command.");
			
			errorCodes.Add(_releaseFailedWan, "OBRANO was unsuccessful in releasing control of the dial-up modem.");
			errorCodes.Add(_regainFailedWan, "Failed to regain control of the dial-up modem.");
			errorCodes.Add(_paramConflictWan, "Conflicting parameters: /releasewan and /regainwan were issued on the same command.");
			#endregion ( Gainline )

			#region ( export )
			errorCodes.Add(_profileNameDoesNotExists, "One or more of the profile names specified does not exist.");
			errorCodes.Add(_exportFileIOError, "There was an error creating or writing to the file specified in the /export command.");
			errorCodes.Add(_exportFileAlreadyExists, "The file specified in the /export command already exists.");
			#endregion ( export )

			#region ( surprise / exceptions )
			errorCodes.Add(_operationUnsupported, "Operation is unsupported now.");
			errorCodes.Add(_serviceNotResponding, "The OBRANO service is currently not responding.");
			errorCodes.Add(_serviceNotRespondingOrNotRunning, "The OBRANO service is currently either not running or not responding.");
			errorCodes.Add(_jobNotDoneYet, "Operation is not completely done yet.");
			errorCodes.Add(_unknownError, "Unknown error – this error is a result of an error condition in which the ZentaVel application has not handled properly.");
			#endregion ( exceptions )
		}
		#endregion (retrieving predefined strings)

		/// <summary>
		/// Prints a blank line and then the message. Unknown codes print the UnknownError text.
		/// </summary>
		internal static void PrintError (int executionResult)
		{
			System.Console.WriteLine();

			if (errorCodes.ContainsKey(executionResult))
			{
				System.Console.WriteLine(errorCodes[executionResult]);
			}
			else
			{
				System.Console.WriteLine(errorCodes[_unknownError]);
			}
		}
	}
}
