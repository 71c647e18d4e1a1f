/*
 * Funnels every Info, Trace and LogMessage call into Write. Write turns the message into text,
 * fills in any arguments and writes one line of time, kind, bracketed level and text through
 * System.Diagnostics.Trace under a lock. Stop flushes the listeners and makes every later write
 * return without output. The many enums only give callers names for levels and categories: the
 * writer uses an int level's digits, or an enum level's type name and member name.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;

namespace PelsaTor.Common
{
	/// <summary>
	/// Tracing used by every part: each call writes one line through System.Diagnostics.Trace.
	/// The level is the number or enum value that the caller passes.
	/// </summary>
	public class SMTraceUtility : ISMTraceUtility
	{
		public const int Toaster = 4;

		/// <summary>
		/// Aliases share values and Enum.ToString picks one name for a value, so Error may be
		/// printed as ERR or EXCEPT.
		/// </summary>
		public enum TraceLevel { ERR = 0, EXCEPT = 0, Error = 0, Warning = 1, Info = 2, Information = 2 }
		public enum TraceLevelEnum { Off = -1, Error = 0, Warning = 1, Info = 2, Verbose = 3 }
		public enum SMTraceLevel { Error = 0, Warning = 1, Info = 2 }
		public enum SMTraceType { Error = 0, Configuration = 1, Diagnostic = 2 }
		public enum TraceType { WPF_Event = 5 }
		public enum Level { ErrorLevel = 0 }

		/// <summary>
		/// The level up to which callers build costly trace text.
		/// </summary>
		public static PelsaTor.TraceLevel CurrentTraceLevel { get; set; } = PelsaTor.TraceLevel.Info;

		/// <summary>
		/// Serialises writes with Stop, so no line is written once Stop has flushed.
		/// </summary>
		private static readonly object _lock = new object();
		/// <summary>
		/// Nothing in this class sets it back to false.
		/// </summary>
		private static bool _stopped;

		public static void Info(int level, object message, params object[] args)
		{
			Write("Info", level.ToString(CultureInfo.InvariantCulture), message, args);
		}

		public static void Info(Enum level, object message, params object[] args)
		{
			Write("Info", LevelText(level), message, args);
		}

		public static void Trace(int level, object message, params object[] args)
		{
			Write("Trace", level.ToString(CultureInfo.InvariantCulture), message, args);
		}

		public static void Trace(Enum level, object message, params object[] args)
		{
			Write("Trace", LevelText(level), message, args);
		}

		public static string FormatException(Exception ex)
		{
			if (ex == null)
			{
				return string.Empty;
			}
			StringBuilder text = new StringBuilder();
			// Walks the InnerException chain from outermost to innermost and writes one
			// type-and-message line per exception; StackTrace is null for an exception that was
			// never thrown.
			for (Exception e = ex; e != null; e = e.InnerException)
			{
				text.AppendFormat("{0}: {1}", e.GetType().FullName, e.Message).AppendLine();
				if (e.StackTrace != null)
				{
					text.AppendLine(e.StackTrace);
				}
			}
			return text.ToString();
		}

		public static void Stop()
		{
			lock (_lock)
			{
				_stopped = true;
				System.Diagnostics.Trace.Flush();
			}
		}

		public void StopLogger()
		{
			Stop();
		}

		public void LogMessage(int traceLevel, SMTraceType TraceType, string message, bool isAddThreadsInfoToLog)
		{
			// args is null here, so braces in the message stay literal; with thread info on, the
			// text reads as, for example, [7] followed by the message.
			Write(TraceType.ToString(), traceLevel.ToString(CultureInfo.InvariantCulture),
				isAddThreadsInfoToLog ? "[" + Thread.CurrentThread.ManagedThreadId + "] " + message : message, null);
		}

		private static string LevelText(Enum level)
		{
			// Only the type's short name is used, so PelsaTor.TraceLevel.Verbose prints as
			// TraceLevel.Verbose, just as a member of the nested TraceLevel would.
			return level == null ? "0" : level.GetType().Name + "." + level;
		}

		private static void Write(string kind, string level, object message, object[] args)
		{
			string text = message is Exception ? FormatException((Exception)message) : Convert.ToString(message, CultureInfo.InvariantCulture);
			// Without args the text never goes through string.Format, so a plain message may
			// contain braces; with args, a text whose placeholders need more arguments than were
			// given makes string.Format throw FormatException.
			if (args != null && args.Length > 0 && text != null)
			{
				text = string.Format(CultureInfo.InvariantCulture, text, args);
			}
			// Formatting is done before the lock, so the lock covers only the stopped check and
			// the write.
			lock (_lock)
			{
				if (_stopped)
				{
					return;
				}
				System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, kind, level, text));
			}
		}
	}

	public enum SMTraceLevel { Off = -1, Error = 0, Assert = 0, Warning = 1, Major = 1, Normal = 2, Info = 2, Information = 2, Informative = 2, Basic = 2, Verbose = 3, Data = 3 }

	public enum SMTraceCatType { All = 0, Info = 1, Warning = 2, Notification = 3 }

	public enum SMTraceSeverity { SM_ERROR = 0, SM_INTERNAL_INFO = 2 }

	public enum SMTraceType { Error = 0, Configuration = 1, Diagnostic = 2 }

	public enum SMTraceServices { General = 0, Service = 1 }

	public enum SMTracePermissionLevel { Error = 0, Third = 3 }

	public enum SMTraceModule { UI = 0 }

	public static class SMTrace
	{
		public const int POWERMAN = 6;

		public enum Category { Error = 0, UI = 1, UTIL = 2, APP_SERVICES = 3 }
	}
}

namespace PelsaTor
{
	/// <summary>
	/// Trace levels that the callers pass (a superset of System.Diagnostics.TraceLevel's names).
	/// </summary>
	public enum TraceLevel
	{
		/// <summary>
		/// Numbered like System.Diagnostics.TraceLevel, from Off = 0 through Verbose = 4.
		/// </summary>
		Off = 0,
		Fatal = 1, Critical = 1, Error = 1, TRACE_LOG_ERRORS = 1,
		Warning = 2, TRACE_LOG_WARNINGS = 2, COARSE = 2,
		Info = 3, Normal = 3, TRACE_LOG_ACTIONS = 3, Trace = 3,
		Verbose = 4, Debugging = 4, Debug = 4, Diagnostic = 4
	}
}

namespace PelsaTor.Common
{
	public enum LogMessageCategories { Error = 1, Warning = 2, Debug = 4 }

	public enum TraceSections { ApplicationController = 1 }

	public enum TraceCategory { Internal = 0, UI = 1, General = 2, Error = 3, Exception = 4 }

	public enum TraceType { Error = 1, Information = 3 }

	/// <summary>
	/// MBB follows Toaster and so is 5.
	/// </summary>
	public enum TraceSource { Toaster = SMTraceUtility.Toaster, MBB }

	public enum DIAG_CNTRL_BITS { DIAG_UTILITY = 0x10, DIAG_BUSINESS = 0x20 }
}
