using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The connection log (main window's diagnostics icon): the service writes the log to a file
    /// and names it (ServiceController.GetConnectionLog); the records shown follow the connection
    /// type and date range filters of the base, newest first. Clear empties the log.
    /// </summary>
    public class ConnectionLogViewModel : LogBaseViewModel<ConnectionLogRecord>
    {
        /// <summary>
        /// The list starts empty so LogRecords can be read before loading. It is only ever replaced
        /// whole, never changed in place.
        /// </summary>
        private List<ConnectionLogRecord> _logs = new List<ConnectionLogRecord>();
        private RelayCommand _clearCommand;

        public ConnectionLogViewModel(Window window) : base(window)
        {
            LoadLogs();
        }

        public override string LogCaption
        {
            get { return "Connection Log"; }
        }

        public override ObservableCollection<ConnectionLogRecord> LogRecords
        {
            get
            {
                // A new collection is built on every read, so the view sees filter changes only
                // once a change of LogRecords is raised.
                IEnumerable<ConnectionLogRecord> records = _logs;
                if (IsFilteredConnections)
                {
                    records = records.Where(record => record.ConnectionType == ConnectionType);
                }
                if (IsDateRanged)
                {
                    // Comparing dates drops the time of day, so both ends count as whole days.
                    records = records.Where(record => record.ConnectTime.Date >= FromDate.Date && record.ConnectTime.Date <= ToDate.Date);
                }
                return new ObservableCollection<ConnectionLogRecord>(records.OrderByDescending(record => record.ConnectTime));
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new RelayCommand(param =>
                        {
                            ApplicationManager.ServiceController.ClearConnectionLog();
                            // The log is reloaded so the records and the command's enabled state
                            // follow the emptied log.
                            LoadLogs();
                        },
                        param => _logs.Count > 0);
                }
                return _clearCommand;
            }
        }

        private void LoadLogs()
        {
            string logPath = ApplicationManager.ServiceController.GetConnectionLog();
            // A null or empty path gives no records and opens no file.
            _logs = string.IsNullOrEmpty(logPath) ? new List<ConnectionLogRecord>() : new ConnectionLogRepository(logPath).GetLogs();
            SMTraceUtility.Info(TraceFilter.UIInfo, "ConnectionLogViewModel: " + _logs.Count + " records from [" + logPath + "]");
            OnPropertyChanged("LogRecords");
        }
    }
}
