/*
 * Builds the list of diagnostic groups and tests from a deserialized description, and lets the
 * user run the selected tests or stop them through two commands. Running merges the selected
 * tests' settings into one DiagnosticsData request and records those tests in runningTests.
 * Results arrive through the DiagnosticsResult event and are matched to tests by group type and by
 * DiagnosticsData.Contains. Each result that is not InProgress removes its test from runningTests,
 * and that list decides whether Stop is enabled. The event handler is attached in the constructor
 * and detached by Dispose or the finalizer.
 */
namespace PelsaTor.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using PelsaTor.Business.Controllers;
    using PelsaTor.Common;
    using PelsaTor.Presentation;

    public class HardwareDiagnosticsViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the list of test groups
        /// </summary>
        public List<DiagnosticGroupViewModel> DiagnosticGroups
        {
            get
            {
                return _diagnosticGroups;
            }
        }

        /// <summary>
        /// Gets the selected tests to be run
        /// </summary>
        public List<DiagnosticTestViewModel> SelectedTests
        {
            get
            {
                return GetSelectedTests();
            }
        }

        /// <summary>
        /// Filled once by the constructor and holds only groups that kept at least one applicable
        /// test.
        /// </summary>
        private List<DiagnosticGroupViewModel> _diagnosticGroups = new List<DiagnosticGroupViewModel>();
        private RelayCommand _runSelectedTestsCommand;
        private RelayCommand _stopDiagnosticsCommand;
        /// <summary>
        /// Null until the first run, then the tests still waiting for a result that is not
        /// InProgress; its Count drives CanStopDiagnostics.
        /// </summary>
        private List<DiagnosticTestViewModel> runningTests;
        /// <summary>
        /// Guards the status write and removal from runningTests when a finished result arrives.
        /// </summary>
        private readonly object lockObject = new object();

        public HardwareDiagnosticsViewModel()
            : base()
        {
            InitTestsList(SR_VM.GetString("Diagnostics"));
            ApplicationManager.ServiceController.DiagnosticsResult -= ApplicationManager_DiagnosticsNotification;
            ApplicationManager.ServiceController.DiagnosticsResult += ApplicationManager_DiagnosticsNotification;
        }

        ~HardwareDiagnosticsViewModel()
        {
            Dispose();
        }
        private bool _isDisposed;

        public override void Dispose()
        {
            // The flag makes repeated calls no-ops, and SuppressFinalize keeps the finalizer from
            // detaching a second time after an explicit Dispose.
            if (!_isDisposed)
            {
                ApplicationManager.ServiceController.DiagnosticsResult -= ApplicationManager_DiagnosticsNotification;
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The argument is the string looked up from the resources; if Deserialize returns null,
        /// the group list stays empty and nothing can be run.
        /// </summary>
        private void InitTestsList(string xmlPath)
        {
            Diagnostics diag = Diagnostics.Deserialize(xmlPath);
            if (diag != null)
            {
                foreach (DiagnosticGroup group in diag.DiagnosticGroups)
                {
                    // Groups with null or empty Tests are never shown.
                    if ((group.Tests != null) && group.Tests.Count > 0)
                    {
                        // A group is dropped only when the device entry exists and reports Present
                        // false; a null entry keeps the group, so a WLAN group stays if
                        // DeviceManager has no WLAN entry.
                        if (group.Type == DiagnosticsType.WwanDiagnostics &&
                            (ApplicationManager.DeviceManager[TechnologyType.GSM] != null && ApplicationManager.DeviceManager[TechnologyType.GSM].Present == false))
                        {
                            continue;
                        }

                        if (group.Type == DiagnosticsType.WlanDiagnostics &&
                            (ApplicationManager.DeviceManager[TechnologyType.WLAN] != null && ApplicationManager.DeviceManager[TechnologyType.WLAN].Present == false))
                        {
                            continue;
                        }

                        if (group.Type == DiagnosticsType.LanDiagnostics &&
                            (ApplicationManager.DeviceManager[TechnologyType.LAN] != null && ApplicationManager.DeviceManager[TechnologyType.LAN].Present == false))
                        {
                            continue;
                        }

                        if (group.Type == DiagnosticsType.WanDiagnostics &&
                            (ApplicationManager.DeviceManager[TechnologyType.CDMA] != null && ApplicationManager.DeviceManager[TechnologyType.CDMA].Present == false))
                        {
                            continue;
                        }

                        DiagnosticGroupViewModel diagGroup = new DiagnosticGroupViewModel(group);
                        foreach (DiagnosticTest test in group.Tests)
                        {
                            // Tests that are not applicable are left out, and a group with none
                            // left is not added.
                            bool isAppliable = test.IsAppliable();
                            if (isAppliable)
                            {
                                diagGroup.Tests.Add(new DiagnosticTestViewModel(test, group, diagGroup));  
                            }

                        }
                        if (diagGroup.Tests.Count > 0)
                        {
                            _diagnosticGroups.Add(diagGroup); 
                        }

                    }


                }




            }
        }

        /// <summary>
        /// Clears earlier results so a new run starts from NoResult; tests with null Data are left
        /// as they are.
        /// </summary>
        private void ResetDiagnosticResults()
        {
            foreach (DiagnosticGroupViewModel theDiagnosticGroup in _diagnosticGroups)
            {
                foreach (DiagnosticTestViewModel test in theDiagnosticGroup.Tests)
                {
                    ResetTestDiagnosticResult(test);
                }
            }
        }

        private static void ResetTestDiagnosticResult(DiagnosticTestViewModel test)
        {
            if (test.Data != null)
            {
                test.Data.DiagnosticsResult = DiagnosticsResult.NoResult;
            }
        }

        private void RunSelectedTests()
        {
            ResetDiagnosticResults();
            // A fresh list per run, so tests from an earlier run no longer count as running.
            runningTests = new List<DiagnosticTestViewModel>();
            DiagnosticsData data = new DiagnosticsData();
            // SelectedTests rebuilds the list from the IsSelected flags on each access.
            foreach (DiagnosticTestViewModel test in SelectedTests)
            {
                if (test.Data != null)
                {
                    // Each field is combined with bitwise OR, so selecting one LAN test and one
                    // WLAN test sends a single request carrying both of their flags.
                    data.DiagnosticType = data.DiagnosticType | test.Data.DiagnosticType;
                    data.LAN = data.LAN | test.Data.LAN;
                    data.WLAN = data.WLAN | test.Data.WLAN;
                    data.WWAN = data.WWAN | test.Data.WWAN;
                    data.WAN = data.WAN | test.Data.WAN;
                    data.Connection = data.Connection | test.Data.Connection;
                    SMTraceUtility.Info((int)TraceCategories.General, string.Format("Starting test '{0}'  from group '{1}'", test.Name, test.Data.DiagnosticType));
                    runningTests.Add(test);
                }
            }
            // One request covers every selected test; tests with null Data are neither sent nor
            // tracked.
            ServiceController.Diagnotics.Run(data);

        }


        /// <summary>
        /// runningTests is not cleared here; tests leave it only when their results arrive.
        /// </summary>
        private void StopDiagnostics()
        {
            ServiceController.Diagnotics.Stop();
        }

        /// <summary>
        /// Walks the groups in list order and, inside each group, its tests in order, collecting
        /// those with IsSelected set.
        /// </summary>
        private List<DiagnosticTestViewModel> GetSelectedTests()
        {
            List<DiagnosticTestViewModel> tests = new List<DiagnosticTestViewModel>();
            foreach (DiagnosticGroupViewModel group in _diagnosticGroups)
            {
                foreach (DiagnosticTestViewModel test in group.Tests)
                {
                    if (test.IsSelected)
                    {
                        tests.Add(test);
                    }
                }
            }
            return tests;
        }

        /// <summary>
        /// True when at least one test is selected; each access rebuilds the selection list.
        /// </summary>
        private bool CanRunSelectedTests
        {
            get { return (SelectedTests != null) && (SelectedTests.Count > 0); }
        }
        /// <summary>
        /// Stays true after Stop until every tracked test has received a result that is not
        /// InProgress.
        /// </summary>
        private bool CanStopDiagnostics
        {
            get { return (runningTests != null) && (runningTests.Count > 0); }
        }

        /// <summary>
        /// Returns true when data covers this test's Data, as decided by Contains. The status type
        /// comes from data.DiagnosticType, and any value not named in the switch keeps
        /// DiagnosticsDigital. Before the first run, runningTests is null, so no status record is
        /// written.
        /// </summary>
        private bool SetDiagnosticResult(DiagnosticTestViewModel test, DiagnosticsData data)
        {
            if (test.Data != null && data.Contains(test.Data))
            {
                test.Data.DiagnosticsResult = data.DiagnosticsResult;
                SMTraceUtility.Info((int)TraceCategories.General, string.Format("Got result for test '{0}'  from group '{1}. Result is '{2}'",
                    test.Name, test.Data.DiagnosticType, data.DiagnosticsResult));
                PelsaTor.Business.Controllers.StatusRecord.StatusTypes type = PelsaTor.Business.Controllers.StatusRecord.StatusTypes.DiagnosticsDigital;
                // For example, a WanDiagnostics result is logged as DiagnosticsWan.
                switch (data.DiagnosticType)
                {
                    case DiagnosticsType.WlanDiagnostics:
                        type = PelsaTor.Business.Controllers.StatusRecord.StatusTypes.DiagnosticsWLAN;
                        break;
                    case DiagnosticsType.LanDiagnostics:
                        type = PelsaTor.Business.Controllers.StatusRecord.StatusTypes.DiagnosticsLAN;
                        break;
                    case DiagnosticsType.WwanDiagnostics:
                        type = PelsaTor.Business.Controllers.StatusRecord.StatusTypes.DiagnosticsWwan;
                        break;
                    case DiagnosticsType.WanDiagnostics:
                        type = PelsaTor.Business.Controllers.StatusRecord.StatusTypes.DiagnosticsWan;
                        break;
                    default:
                        break;
                }
                // An InProgress result updates the display but writes no status record and keeps
                // the test counted as running.
                if (data.DiagnosticsResult != DiagnosticsResult.InProgress && runningTests != null)
                {
                    int result = -1;
                    lock (lockObject)
                    {
                        PelsaTor.Business.Controllers.StatusLogManager.WriteStatusRecord(type, string.Format("Diagnostic test [{0}] {1}", test.Name, data.DiagnosticsResult));
                        if (runningTests.Contains(test))
                        {
                            runningTests.Remove(test);
                        }
                        // The remaining count is logged only; once it reaches zero,
                        // CanStopDiagnostics becomes false.
                        result = runningTests.Count;
                        SMTraceUtility.Info((int)TraceCategories.General, string.Format("Processed test '{0}'. {1} test left to process.", test.Name, result));
                    }
                }
                // Runs for every matched result, including InProgress ones.
                test.UpdateResult();
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each reported result, only groups whose Type equals the result's DiagnosticType are
        /// searched, and every test in them is offered the result. The return value of
        /// SetDiagnosticResult is not used.
        /// </summary>
        private void ApplicationManager_DiagnosticsNotification(object sender, GenericEventArgs<List<DiagnosticsData>> e)
        {
            SMTraceUtility.Info((int)TraceCategories.General, string.Format("Diagnostic Notification received : {0} tests", e.Message.Count));
            foreach (DiagnosticsData test in e.Message)
            {
                foreach (DiagnosticGroupViewModel group in _diagnosticGroups)
                {
                    if (group.DiagnosticGroup.Type == test.DiagnosticType)
                    {
                        foreach (DiagnosticTestViewModel t in group.Tests)
                        {
                            SetDiagnosticResult(t, test);
                        }
                    }
                }
            }
        }

        #region Commands
        public ICommand RunSelectedTestsCommand
        {
            get
            {
                // Created on first access and reused after that; the second lambda supplies
                // whether the command can run.
                if (_runSelectedTestsCommand == null)
                {
                    _runSelectedTestsCommand = new RelayCommand(
                        param => RunSelectedTests(),
                        param => CanRunSelectedTests
                        );
                }
                return _runSelectedTestsCommand;
            }
        }
        public ICommand StopDiagnosticsCommand
        {
            get
            {
                if (_stopDiagnosticsCommand == null)
                {
                    _stopDiagnosticsCommand = new RelayCommand(
                        param => StopDiagnostics(),
                        param => CanStopDiagnostics
                        );
                }
                return _stopDiagnosticsCommand;
            }
        }
        #endregion
    }
}
