/*
 * Pings the address in IPAddress through the inherited DiagnosticsManager when PingCommand runs;
 * the output lines reach OutputList through the base class's DataReceived handler.
 */
using System;
using System.Windows;
using System.Windows.Input;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

using PelsaTor.UI.Models;


namespace PelsaTor.UI.ViewModel
{
    public class PingDiagnosticsViewModel : ListContainedDiagnosticsViewModel
    {
        #region Public Property

        public String IPAddress
        {
            get; set;
        }

        #endregion

        #region Commands

        RelayCommand _pingCommand;
        public ICommand PingCommand
        {
            get
            {
                // Built on first read with no CanExecute predicate, so it is always executable.
                // IPAddress is passed unchecked, null or empty included.
                return _pingCommand ??
                    (
                        _pingCommand = new RelayCommand(param => Ping())
                    );
            }
        }

        #endregion

        #region Private Methods

        private void Ping()
        {
            DiagnosticsManager.Ping(IPAddress);
        }

        #endregion

        #region Ctor

        public PingDiagnosticsViewModel()
            : base()
        {}

        #endregion
    }
}
