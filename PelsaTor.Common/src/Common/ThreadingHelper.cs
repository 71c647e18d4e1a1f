/*
 * Holds one process-wide manual-reset event that signals a global stop, plus a flag recording
 * whether that event is set. SendGlobalStopSignal and ResetGlobalStopWaitHandle change the flag
 * and the event together under a shared lock, so repeated calls return early. Waiters get the
 * event through GlobalStopEvent and stay released until the next reset.
 */
using System.Threading;

namespace PelsaTor.Common
{
   public static class ThreadingHelper
   {
      private static bool _isGlobalStopSignalSent = false;

      private static readonly ManualResetEvent _globalStopEvent = new ManualResetEvent(false);
      private static readonly object _lockObject = new object();

      #region Global stop event
      static public ManualResetEvent GlobalStopEvent
      {
         get
         {
            lock (_lockObject)
            {
               return _globalStopEvent;
            }
         }
      }

      static public void SendGlobalStopSignal()
      {
         if (_isGlobalStopSignalSent)
         {
            return;
         }

         lock (_lockObject)
         {
            // Checked again under the lock so that, when two callers race, only one of them sets
            // the flag and the event.
            if (_isGlobalStopSignalSent)
            {
               return;
            }

            _isGlobalStopSignalSent = true;
            if (_globalStopEvent == null)
            {
               SMTraceUtility.Info(SMTrace.POWERMAN, "_globalStopEvent is not initialized");
               return;
            }

            _globalStopEvent.Set();
         }
      }

      static public void ResetGlobalStopWaitHandle()
      {
         // this function have to be in sync with send global stop signal
         if (!_isGlobalStopSignalSent)
         {
            return;
         }

         lock (_lockObject)
         {
            if (!_isGlobalStopSignalSent)
            {
               return;
            }

            _isGlobalStopSignalSent = false;
            if (_globalStopEvent == null)
            {
               SMTraceUtility.Info(SMTrace.POWERMAN, "_globalStopEvent is not initialized");
               return;
            }

            // After this reset, waits on the event block again until the next
            // SendGlobalStopSignal.
            _globalStopEvent.Reset();
         }
      }
      #endregion
   }
}
