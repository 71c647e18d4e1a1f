/*
 * Backs a diagnostics settings panel that shows a list of diagnostic tests and exports the error
 * status log to a text file. One StatusLogManager, filtered to Error records in the constructor,
 * feeds both CanExport and GetCSV. ShowDiagnosticsTests creates the ListDiagnosticsViewModel on
 * first use and hands it the CloseTestList command, which only hides the list and keeps the
 * instance for later. Export asks for a file name, then writes the StatusLogViewModel header
 * followed by the CSV rows.
 */
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using System.Windows;
using System.Linq;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System;
using System.Text;

namespace PelsaTor.UI.ViewModel
{
    public class DiagnosticsSettingsViewModel : ViewModelBase, IHelpProvider
    {
        #region Fields
        private ListDiagnosticsViewModel _listDiagnosticsTest;
        /// <summary>
        /// Obtained through GetNewInstance. The rows it holds after the constructor sets its filter
        /// are what CanExport checks and GetCSV writes.
        /// </summary>
        private readonly StatusLogManager logManager = StatusLogManager.GetNewInstance();
        #endregion Fields


        public DiagnosticsSettingsViewModel(Window window)
        {
            // CloseTestList must be assigned here, before ShowDiagnosticsTests can run, because
            // that command passes it into the new list view model.
            CloseTestList = new RelayCommand((d) => { OnCloseTestList(); });
            logManager.SetFilter(StatusRecord.StatusTypes.Error,null, null);
        }

        #region Properties
        public bool IsTestListVisible
        {
            get ;
            private set;
        }

        public ICommand ShowDiagnosticsTests
        {
            get
            {
                if (_showDiagnosticsTests == null) _showDiagnosticsTests = new RelayCommand((d) =>
                {
                    IsTestListVisible = true;
                    // The list view model is built on the first show only; later shows reuse the
                    // same instance and whatever state it holds.
                    if (ListDiagnosticsTest == null)
                    {
                        ListDiagnosticsTest = new ListDiagnosticsViewModel(CloseTestList);
                    }
                    // IsTestListVisible has an auto setter that raises nothing, so both
                    // notifications are raised here explicitly.
                    OnPropertyChanged("ListDiagnosticsTest");
                    OnPropertyChanged("IsTestListVisible");
                });
                return _showDiagnosticsTests;
            }
        }


        public ListDiagnosticsViewModel ListDiagnosticsTest
        {
            get
            {
                return _listDiagnosticsTest;
            }
            private set
            {
                // This is a reference comparison, so assigning the same instance again raises no
                // notifications.
                if (_listDiagnosticsTest == value) return;
                _listDiagnosticsTest = value;
                OnPropertyChanged("IsTestListVisible");
                OnPropertyChanged("ListDiagnosticsTest");
            }
        }

        private RelayCommand _exportCommand;

        public ICommand ExportStatusLogCommand
        {
            get
            {
                if (_exportCommand == null)
                    _exportCommand = new RelayCommand(param => Export(), param => CanExport);
                return _exportCommand;
            }
        }
        private RelayCommand _showDiagnosticsTests;

        private ICommand CloseTestList { get; set; }
        #endregion Properties

        private void OnCloseTestList()
        {
            IsTestListVisible = false;
            OnPropertyChanged("IsTestListVisible");
        }

        private void Export()
        {
            var saveDlg = new SaveFileDialog();
            saveDlg.Filter = SR_VM.GetString("SaveFile_Filter_TxtAll");
            DialogResult result = saveDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                // FileMode.Create overwrites an existing file. Closing the StreamWriter flushes it
                // and also closes the underlying FileStream.
                var fs = new FileStream(saveDlg.FileName, FileMode.Create);
                var sw = new StreamWriter(fs);
                sw.Write(string.Format("{0}{1}{2}", StatusLogViewModel.GetLogHeader(), Environment.NewLine, GetCSV()));
                sw.Close();
            }
        }

        private string GetCSV()
        {
            if (logManager == null) return string.Empty;
                
            // Uses the current culture's list separator, for example "," in en-US and ";" in many
            // European cultures, so a spreadsheet in that culture splits the columns.
            string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("Date/Time{0}Details{1}", separator, Environment.NewLine));

            // Walks from the last index down to 0, so the output is in reverse row order; with
            // RowsCount 3, rows 2, 1 and 0 are written in that order.
            for (int i = logManager.RowsCount-1; i >=0; i--)
            {
                DataRow row = logManager.GetRow(i);
                if (row != null)
                    builder.Append(string.Format("{0}{1}{2}{3}", row[0], separator, row[2],Environment.NewLine));               
            }
            return builder.ToString();
        }

        private bool CanExport
        {
            get
            {
                return (logManager != null && logManager.RowsCount > 0);
            }
        }


        #region IHelpProvider Members

        public void ShowHelp()
        {
            // Opens the shared help file at the diagnostics topic named in the application
            // settings.
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_Diagnostics);
        }

        #endregion
    }
}
