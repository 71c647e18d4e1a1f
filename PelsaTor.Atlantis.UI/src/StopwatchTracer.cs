using System;
using System.Diagnostics;
using System.Threading;
using PelsaTor.Common;

namespace PelsaTor.Atlantis.UI
{
	/// <summary>
	/// Times the block of a using statement and traces its name with the milliseconds it took;
	/// the times of all blocks add up to the total that TraceTotalUseTime traces.
	/// </summary>
	public sealed class StopwatchTracer : IDisposable
	{
		private static long _totalTicks;
		private readonly string _name;
		private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

		public StopwatchTracer(string name)
		{
			_name = name;
		}

		public void Dispose()
		{
			_stopwatch.Stop();
			Interlocked.Add(ref _totalTicks, _stopwatch.Elapsed.Ticks);
			SMTraceUtility.Info(PelsaTor.TraceLevel.Verbose, "{0} took {1} ms", _name, _stopwatch.ElapsedMilliseconds);
		}

		public static void TraceTotalUseTime(string name)
		{
			SMTraceUtility.Info(PelsaTor.TraceLevel.Info, "{0}: {1} ms", name, (long)TimeSpan.FromTicks(Interlocked.Read(ref _totalTicks)).TotalMilliseconds);
		}
	}
}
