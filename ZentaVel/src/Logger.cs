/*
 * Writes log lines to one fixed file and echoes each to the console, keeping a single shared
 * StreamWriter behind a lock. The level wrappers all call Append, which filters by the current
 * threshold, opens the file lazily on the first message that passes, and swallows any failure.
 * Close should be called last, once logging is over.
 */
using System;
using System.IO;
using System.Configuration;

/// <summary>
/// Logger class for ZentaVel:: No rotating or cleaning capability.
/// </summary>
public sealed class Logger
{
	#region ( Constructor )
	public Logger()
	{
	}
	#endregion ( Constructor )

	#region ( Variables )
	private static int[] _iaRoot = new int[1];
	private static StreamWriter _sw = null;
	/// <summary>
	/// The threshold is ALL only when the ENABLE_LOG app setting is exactly "1"; otherwise it is
	/// OFF, so nothing is logged until EnableLogAll runs.
	/// </summary>
	private static Priority _defaultPriority = ConfigurationManager.AppSettings["ENABLE_LOG"] != null && ConfigurationManager.AppSettings["ENABLE_LOG"] == "1" ? Priority.ALL : Priority.OFF;
	private static string _defaultLogFilePathName = "c:\\users\\public\\IXVEVO\\OBRANO\\ZentaVel.txt";
	#endregion ( Variables )

	#region ( Methods )

	#region ( Input/Output )

	public static void Info(string strMessage)
	{
		Append(strMessage, Priority.INFO);
	}
	public static void Warn(string strMessage)
	{
		Append(strMessage, Priority.WARN);
	}

	public static void Error(string strMessage)
	{
		Append(strMessage, Priority.ERROR);
	}
	public static void Fatal(string strMessage)
	{
		Append(strMessage, Priority.FATAL);
	}

	#endregion ( Input/Output )

	#region ( Utility )
	public static void EnableLogAll()
	{
		SetLogPrority(Priority.ALL);
	}


	private static void SetLogPrority(Priority pri)
	{
		_defaultPriority = pri;
	}

	public static void Append(string strMessage, Priority pri)
	{
		try
		{
			// With ALL (0) every level passes; with OFF (99) none of the defined levels do.
			if (pri >= _defaultPriority)
			{
				#region Critical Section

				lock (_iaRoot)
				{
					// The first write in the process deletes any existing file at the path and
					// starts a new one, so each run keeps only its own log.
					if (_sw == null)
					{
						#region Delete old log file

						if (File.Exists(_defaultLogFilePathName))
						{
							File.Delete(_defaultLogFilePathName);
						}

						#endregion

						#region Make new log file

						_sw = new StreamWriter(_defaultLogFilePathName);

						#endregion


					}

					#region I/O to file

					if (_sw != null)
					{
						_sw.WriteLine(strMessage);
						// Flushing after every line keeps the file complete even if the process is
						// ended abruptly.
						_sw.Flush();
						System.Console.WriteLine(strMessage);
					}

					#endregion

				}

				#endregion

			}
		}
		catch
		{
			// just ignore exception.
		}
	}


	public static void Close()
	{
		#region Clean up ~ Well not serious for such a small app...

		try
		{
			if (_sw != null)
			{
				_sw.Close();
			}
		}
		catch
		{
			// Suppress unimportant errors :)
		}

		#endregion
	}

	public enum Priority { ALL = 0, INFO = 4, WARN = 3, ERROR = 2, FATAL = 1, OFF = 99 };

	#endregion ( Utility )

	#endregion ( Methods )

}
