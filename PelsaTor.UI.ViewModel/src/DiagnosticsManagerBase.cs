using System;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Runs network diagnostics (ping, trace route) and reports their output line by line through
    /// DataReceived, on a thread other than the caller's.
    /// </summary>
    public abstract class DiagnosticsManagerBase
    {
        public event EventHandler<DiagnosticDataReceivedEventArgs> DataReceived;

        public abstract void Ping(string address);

        public abstract void TraceRoute(string address);

        protected void OnDataReceived(string data)
        {
            EventHandler<DiagnosticDataReceivedEventArgs> handler = DataReceived;
            if (handler != null)
            {
                handler(this, new DiagnosticDataReceivedEventArgs(data));
            }
        }
    }
}
