/*
 * Converts a start value from Stopwatch.GetTimestamp into elapsed seconds by dividing the tick
 * difference by Frequency.
 */
using System.Diagnostics;

namespace PelsaTor.Common
{
   public sealed class SMStopwatch : Stopwatch
   {
      public SMStopwatch() { }

      public static double ComputeElapsed(long startTicks)
      {
         return (double)(Stopwatch.GetTimestamp() - startTicks) / Stopwatch.Frequency;
      }
   }
}
