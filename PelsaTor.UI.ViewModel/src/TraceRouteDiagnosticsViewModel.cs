/*
 * Adds a trace-route command to the list-based diagnostics view. Executing TraceRouteCommand
 * passes whatever HostAddress holds at that moment to DiagnosticsManager.TraceRoute, and the
 * address is not checked here.
 */
using System.Windows.Input;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public class TraceRouteDiagnosticsViewModel : ListContainedDiagnosticsViewModel
    {
        #region public Properties
        public string HostAddress { get; set; }
        #endregion public Properties

        #region Commands
        RelayCommand _traceRouteCommand;
        public ICommand TraceRouteCommand
        {
            get
            {
                if (_traceRouteCommand == null)
                {
                    // Created on first read and reused, so every binding shares one command
                    // instance.
                    _traceRouteCommand = new RelayCommand((param) => this.TraceRoute());
                }
                return _traceRouteCommand;
            }
        }
        #endregion Commands

        #region Methods
        void TraceRoute()
        {
            DiagnosticsManager.TraceRoute(this.HostAddress);
        }
        #endregion Methods
    }
}
