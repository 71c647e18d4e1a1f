/*
 * Builds the list of runnable diagnostic tests from a diagnostics definition and runs them one at
 * a time through the service controller. RunTests queues every test, and RunNextTest starts one.
 * The next test starts either at once, when the service rejects a run, or when the
 * DiagnosticsResult event handler has recorded results and calls RunNextTest again. _isClosing
 * stops both late notifications and the queue loop once the list is closed. Command availability
 * is refreshed by posting a WPF requery through the dispatcher when the queue empties or a run is
 * stopped.
 */
namespace PelsaTor.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using PelsaTor.Business.Controllers;
    using PelsaTor.Common;
    using PelsaTor.Presentation;
    using System.Windows;
    using System.Windows.Threading;
    using PelsaTor.UI.ViewModel.Properties;
    using Action = System.Action;

    public class ListDiagnosticsViewModel : ViewModelBase, IHelpProvider
    {
        #region Fields
        /// <summary>
        /// Null until the first RunTests and replaced on each run. The running test has already
        /// been dequeued, so while the last test runs the count is zero.
        /// </summary>
        private Queue<RunDiagnosticTestViewModel> RunningQueue { get; set; }

        /// <summary>
        /// The field initializer runs before the constructor body and fetches the controller once;
        /// CanRunTests reads its live state on every query.
        /// </summary>
        private WwanDeviceController _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

        /// <summary>
        /// Lets the finalizer and an explicit Dispose share one method without unsubscribing twice
        /// or calling base.Dispose twice.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// Set by the close command and cleared by RunTests, so a list that was closed can run
        /// again.
        /// </summary>
        private bool _isClosing = false;

        private RelayCommand _stopDiagnosticsCommand;
        private RelayCommand _runDiagnosticsCommand;
        private ICommand _closeParentCommand;
        private RunDiagnosticTestViewModel _runningTest;
        private RelayCommand _closeListCommand;
        #endregion
        #region Properties
        public List<RunDiagnosticTestViewModel> TestList { get; private set; }

        #endregion
        #region Constructor
        public ListDiagnosticsViewModel(ICommand closeCommand)
        {
            _closeParentCommand = closeCommand;
            TestList = new List<RunDiagnosticTestViewModel>();
            // The localized string for "Diagnostics" is passed to Deserialize as the path of the
            // definition file.
            InitTestsList(SR_VM.GetString("Diagnostics"));
            // Removing the handler before adding it means this instance holds at most one
            // subscription.
            ApplicationManager.ServiceController.DiagnosticsResult -= new GenericEventHandler<System.Collections.Generic.List<PelsaTor.Presentation.DiagnosticsData>>(ApplicationManager_DiagnosticsNotification);
            ApplicationManager.ServiceController.DiagnosticsResult += new GenericEventHandler<System.Collections.Generic.List<PelsaTor.Presentation.DiagnosticsData>>(ApplicationManager_DiagnosticsNotification);
        }

        #endregion
        #region Destructor
        ~ListDiagnosticsViewModel()
        {
            // Ensures the service event subscription is dropped even if Dispose was never called;
            // _isDisposed makes this a no-op after an explicit Dispose.
            Dispose();
        }
        #endregion
        #region Dispose

        public override void Dispose()
        {
            if (!_isDisposed)
            {
                ApplicationManager.ServiceController.DiagnosticsResult -= new GenericEventHandler<System.Collections.Generic.List<PelsaTor.Presentation.DiagnosticsData>>(ApplicationManager_DiagnosticsNotification);
                _isDisposed = true;
                base.Dispose();
            }
        }

        #endregion

        #region Command Methods
        /// <summary>
        /// Start running all the diagnostics tests in the test list.
        /// </summary>
        public void RunTests()
        {
            _isClosing = false;
            // Results are cleared before queueing. The queue copies TestList in list order, so
            // tests run in the order they were loaded.
            ResetDiagnosticResults();
            RunningQueue = new Queue<RunDiagnosticTestViewModel>(TestList);
            RunNextTest();
        }

        /// <summary>
        /// Run the next test in the queue of test being run.
        /// </summary>
        private void RunNextTest()
        {
            // Stops quietly when no queue exists, the queue is empty, or the list is closing.
            // Otherwise it starts exactly one test and leaves the result to arrive through the
            // event.
            if (RunningQueue != null && RunningQueue.Count > 0 && !_isClosing)
            {
                _runningTest = RunningQueue.Dequeue();
                _runningTest.Result = DiagnosticsResult.NotStarted;
                SMTraceUtility.Info((int)PelsaTor.UI.ViewModel.SMTraceServices.Service, string.Format("Starting test '{0}'  from group '{1}'", _runningTest.Name, _runningTest.Data.DiagnosticType));
                ResponseResult result = ServiceController.Diagnotics.Run(_runningTest.Data);
                // If the service rejects the run (a null response or a nonzero code), the test is
                // marked Invalid and the next one starts in the same call. Example: with three
                // tests and a rejected first, the second starts at once. Each consecutive
                // rejection adds one stack frame, bounded by the list length.
                if (result == null ||
                    result.code != 0)
                {
                    _runningTest.Result = DiagnosticsResult.Invalid;
                    RunNextTest();
                }
            }
        }


        public ICommand StopDiagnosticsCommand
        {
            get
            {
                if (_stopDiagnosticsCommand == null)
                {
                    // Enabled only while tests are still waiting in the queue.
                    _stopDiagnosticsCommand = new RelayCommand(param => this.StopDiagnostics(),
                        param => CanStopDiagnostics);
                }
                return _stopDiagnosticsCommand;
            }
        }

        public ICommand RunDiagnosticsCommand
        {
            get
            {
                if (_runDiagnosticsCommand == null)
                {
                    _runDiagnosticsCommand = new RelayCommand(param => this.RunTests(), param => CanRunTests);
                }
                return _runDiagnosticsCommand;
            }
        }

        public ICommand CloseDiagnosticsListCommand
        {
            get
            {
                if (_closeListCommand == null)
                {
                    _closeListCommand = new RelayCommand(param =>
                    {
                        // _isClosing is set first so any notification arriving during the stop is
                        // ignored. Results are then cleared, and the parent command is run last.
                        _isClosing = true;
                        StopDiagnostics();
                        ResetDiagnosticResults();
                        _closeParentCommand.Execute(null);
                    },
                        param => true
                        );
                }
                return _closeListCommand;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Initializes the test list.
        /// </summary>
        /// <param name="xmlPath">Path of the diagnostics file.</param>
        private void InitTestsList(string xmlPath)
        {
            SMTraceUtility.Info((int)PelsaTor.UI.ViewModel.SMTraceServices.General, string.Format("InitTestList"));
            // If Deserialize returns null, the list stays empty and both run commands have nothing
            // to work on.
            Diagnostics diag = Diagnostics.Deserialize(xmlPath);
            if (diag != null)
            {
                foreach (var grp in diag.DiagnosticGroups)
                {
                    // A group is skipped when it has no tests, or when its technology's device
                    // exists but is not present. If the device lookup returns null, the group is
                    // kept. Example: a WWan group whose Mbb device reports Present false is
                    // skipped, but one with no Mbb controller at all is loaded.
                    if (grp.Tests != null && grp.Tests.Count > 0)
                    {
                        // check if (WWAN tests and not present) or (wifi test and not present)
                        if ((grp.Type == DiagnosticsType.WWan &&
                            ApplicationManager.DeviceManager[Common.TechnologyType.Mbb] != null && !ApplicationManager.DeviceManager[Common.TechnologyType.Mbb].Present) ||
                            (grp.Type == DiagnosticsType.Wifi &&
                            ApplicationManager.DeviceManager[Common.TechnologyType.Wifi] != null && !ApplicationManager.DeviceManager[Common.TechnologyType.Wifi].Present) ||
                            (grp.Type == DiagnosticsType.StartupTest &&
                            ApplicationManager.DeviceManager[Common.TechnologyType.StartupTest] != null && !ApplicationManager.DeviceManager[Common.TechnologyType.StartupTest].Present) ||
                            (grp.Type == DiagnosticsType.WWanStatus &&
                            ApplicationManager.DeviceManager[Common.TechnologyType.WWanStatus] != null && !ApplicationManager.DeviceManager[Common.TechnologyType.WWanStatus].Present)
                            )
                        {
                            SMTraceUtility.Info((int)PelsaTor.UI.ViewModel.SMTraceServices.General, string.Format("Wwan is not present yet"));
                        }
                        else
                        {
                            foreach (var test in grp.Tests)
                            {
                                // Within a kept group, only tests whose IsAppliable returns true
                                // are added.
                                bool isAppliable = test.IsAppliable();
                                if (isAppliable)
                                {
                                    TestList.Add(new RunDiagnosticTestViewModel(test, grp));
                                }
                            }
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Handles the diagnostics notification of the application manager.
        /// </summary>
        /// <param name="e">The diagnostics data.</param>
        private void ApplicationManager_DiagnosticsNotification(object sender, GenericEventArgs<List<DiagnosticsData>> e)
        {
            // Once the list is closing, notifications are dropped without starting another test.
            if (_isClosing)
            {
                return;
            }

            SMTraceUtility.Info((int)SMTraceServices.Service,
                string.Format("Diagnostic Notification received : {0} tests", e.Message.Count));

            // Tests are matched only by DiagnosticType, so one data entry can reach several tests;
            // SetDiagnosticResult then filters them with Contains. Example: one WWan entry and two
            // WWan tests leads to two calls.
            foreach (DiagnosticsData data in e.Message)
            {
                foreach (var test in TestList)
                {
                    if (test.Data.DiagnosticType == data.DiagnosticType)
                    {
                        SetDiagnosticResult(test, data);
                    }
                }
            }

            // Runs after every notification, even one that matched no test, so the queue keeps
            // advancing.
            RunNextTest();

        }


        /// <summary>
        /// Sets the diagnostic result.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <param name="data">The result data.</param>
        private void SetDiagnosticResult(RunDiagnosticTestViewModel test, DiagnosticsData data)
        {
            // The result is applied only when the data contains this test's data and the list is
            // not closing.
            if (test.Data != null && data.Contains(test.Data) && !_isClosing)
            {
                test.Result = data.DiagnosticsResult;
                SMTraceUtility.Info((int)PelsaTor.UI.ViewModel.SMTraceServices.Service, string.Format("Got result for test '{0}'  from group '{1}. Result is '{2}'", test.Name, test.Data.DiagnosticType, data.DiagnosticsResult));
                StatusRecord.StatusTypes tcType = StatusRecord.StatusTypes.Other;
                // Chooses the status-log category; any type not listed here stays Other.
                switch (data.DiagnosticType)
                {
                    case DiagnosticsType.WWan:
                        tcType = StatusRecord.StatusTypes.Mbb;
                        break;
                    case DiagnosticsType.StartupTest:
                        tcType = StatusRecord.StatusTypes.StartupTest;
                        break;
                    case DiagnosticsType.Wifi:
                        tcType = StatusRecord.StatusTypes.Wifi;
                        break;
                    case DiagnosticsType.WWanStatus:
                        tcType = StatusRecord.StatusTypes.MbbStatus;
                        break;
                }
                // A NotStarted result is shown but not logged, and logging also needs a queue.
                // Example: when the last queued test reports a result other than NotStarted, the
                // count is 0 and Invalidate refreshes the Run and Stop buttons.
                if (data.DiagnosticsResult != DiagnosticsResult.NotStarted && RunningQueue != null)
                {
                    StatusLogManager.WriteStatusRecord(tcType, string.Format("Diagnostic test [{0}] {1}", test.Name, data.DiagnosticsResult));
                    int totalLeftover = RunningQueue.Count;
                    SMTraceUtility.Info((int)PelsaTor.UI.ViewModel.SMTraceServices.Service, string.Format("Processed test '{0}'. {1} test left to process.", test.Name, totalLeftover));
                    if (RunningQueue.Count == 0)
                    {
                        Invalidate();
                    }
                }
            }
        }
        private void ResetDiagnosticResults()
        {
           foreach (RunDiagnosticTestViewModel test in TestList)
                {
                test.ResetResult();
            }
        }

        private void StopDiagnostics()
            {
            // The service is told to stop, the current test cleared and the queue emptied only
            // when tests are still queued. When the last test is running, the count is already
            // zero and only Invalidate runs.
            if (RunningQueue != null && RunningQueue.Count > 0)
                {
                ServiceController.Diagnotics.Stop();
                if (_runningTest!=null)
                    {
                    _runningTest.ResetResult();
                    }
                RunningQueue.Clear();
                }
            Invalidate();
        }

        private static void Invalidate()
        {
            // BeginInvoke posts the requery to the UI dispatcher without waiting, so this can be
            // called from any thread. WPF then re-evaluates CanExecute on the commands.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(CommandManager.InvalidateRequerySuggested));
        }

        #endregion

        #region Properties
        private bool CanRunTests
            {
                get
                {
                // Requires that no tests are queued and that the WWan state is none of the listed
                // states. Example: NoSim or RadioOff gives false, while any state not listed
                // allows a run.
                return !CanStopDiagnostics
                   && _wwanDevice.DeviceState.State != PhysicalState.Unknown
                   && _wwanDevice.DeviceState.State != PhysicalState.Initializing
                   && _wwanDevice.DeviceState.State != PhysicalState.NotPresent
                   && _wwanDevice.DeviceState.State != PhysicalState.Disabled
                   && _wwanDevice.DeviceState.State != PhysicalState.RadioOff
                   && _wwanDevice.DeviceState.State != PhysicalState.NoSim
                   && _wwanDevice.DeviceState.State != PhysicalState.SimLocked
                   && _wwanDevice.DeviceState.State != PhysicalState.PinRequired
                   && _wwanDevice.DeviceState.State != PhysicalState.PukRequired
                   && _wwanDevice.DeviceState.State != PhysicalState.DeviceError
                   && _wwanDevice.DeviceState.State != PhysicalState.NotActivated
                   && _wwanDevice.DeviceState.State != PhysicalState.SearchingServices
                   && _wwanDevice.DeviceState.State != PhysicalState.PoweredOff
                   && _wwanDevice.DeviceState.State != PhysicalState.Suspended
                   && _wwanDevice.DeviceState.State != PhysicalState.Removed
                   && _wwanDevice.DeviceState.State != PhysicalState.InitializingComplete
                   && _wwanDevice.DeviceState.State != PhysicalState.FirmwareUpdating
                   && _wwanDevice.DeviceState.State != PhysicalState.NotRegistered;
                }
            }
        private bool CanStopDiagnostics
        {
            get
            {
                return RunningQueue != null && RunningQueue.Count > 0;
            }

        }
        #endregion
        #region IHelpProvider
        public void ShowHelp()
        {
            // Opens the help file at the diagnostics topic taken from the application settings,
            // with no parent control.
            System.Windows.Forms.Help.ShowHelp(null, HelpProvider.HelpFilePath, System.Windows.Forms.HelpNavigator.Topic, Settings.Default.Help_Settings_Diagnostics);
        }
        #endregion
    }
}
