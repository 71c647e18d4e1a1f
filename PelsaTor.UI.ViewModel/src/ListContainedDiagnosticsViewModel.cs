/*
 * Base for diagnostics view models that show a command's output line by line. The constructor
 * subscribes to the DataReceived event of a CmdDiagnosticsManager created with the instance. Each
 * non-empty line that arrives is appended to OutputList on the UI dispatcher. The handler is
 * attached only there, so a manager assigned later through the DiagnosticsManager setter does not
 * feed OutputList unless it is subscribed separately.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Windows;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

using PelsaTor.UI.Models;
using Action = System.Action;


namespace PelsaTor.UI.ViewModel
{
    public abstract class ListContainedDiagnosticsViewModel : ViewModelBase
    {
        #region Protected Property

        public ObservableCollection<String> OutputList
        {
            get { return _outputList; }
            protected set
            {
                _outputList = value;
            }
        }

        protected DiagnosticsManagerBase DiagnosticsManager
        {
            get { return _diagnosticsManager; }
            set { _diagnosticsManager = value; }
        }

        #endregion

        #region Private Members

        private DiagnosticsManagerBase _diagnosticsManager = new CmdDiagnosticsManager();
        private ObservableCollection<string> _outputList = new ObservableCollection<string>();

        #endregion

        #region Ctor

        protected ListContainedDiagnosticsViewModel()
            : base()
        {
            _diagnosticsManager.DataReceived += DiagnosticsDataReceived;
        }

        #endregion

        #region Protected Methods

        //output data received
        protected virtual void DiagnosticsDataReceived(object sender, DiagnosticDataReceivedEventArgs arg)
        {
            if ( !string.IsNullOrEmpty(arg.Data) )
            {
                // Invoke blocks the sending thread until the UI thread has added the line, so
                // lines keep their arrival order and the bound collection changes only on the
                // dispatcher thread.
                Application.Current.Dispatcher.Invoke((Action)(()=> 
                    {
                        OutputList.Add(arg.Data);
                    }));
            }
        }

        #endregion
    }
}
