/*
 * Defines a trace logger contract: write leveled, typed messages and stop logging.
 */
namespace PelsaTor.Common
{
	public interface ISMTraceUtility
	{
		void StopLogger();

		void LogMessage(int traceLevel, SMTraceUtility.SMTraceType TraceType, string message, bool isAddThreadsInfoToLog);
	}
}
