using System;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// One line of output of a diagnostics command.
    /// </summary>
    public class DiagnosticDataReceivedEventArgs : EventArgs
    {
        public DiagnosticDataReceivedEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }
}
