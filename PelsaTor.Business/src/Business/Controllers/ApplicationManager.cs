/*
 * Coordinates the application's connection to the service and the start and stop of its
 * controllers. Start runs Initialize on a background delegate. Initialize hooks the communicator's
 * events, starts communication, and waits up to 90 seconds for either a finished probe (Connected,
 * then Communicate, then EndCommunicate signals connectionWaitHandle) or a communication error.
 * Controllers are initialized on every outcome but started only when the probe succeeded. A
 * communication error or service failure stops everything and arms a 90-second timer that calls
 * Start again, so the cycle repeats until a probe succeeds and ReconnectionComplete is raised.
 */
using System;
using System.Threading;
using System.Timers;
using PelsaTor.Business.Communication;
using System.Net.Sockets;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;


namespace PelsaTor.Business.Controllers
{
    public abstract class Manager
    {
        /// <summary>
        /// Synchronously, at Input priority, throws a new exception on the WPF application's
        /// dispatcher that wraps ex and names the worker thread's managed id in its message.
        /// </summary>
        public static void RethrowExceptionInApplicationThread(Exception ex)
        {
            var secondaryThreadId = Thread.CurrentThread.ManagedThreadId;
            System.Windows.Application.Current.Dispatcher.Invoke(
                new System.Windows.Threading.DispatcherOperationCallback(
                 delegate { throw new Exception("Original exception thread: " + secondaryThreadId, ex); }),
                System.Windows.Threading.DispatcherPriority.Input,
                null);
        }

        public abstract void Start();
        public abstract void Stop();
    }

    public class ApplicationManager : Manager
    {
        /// <summary>
        /// Number of probe attempts Communicate makes per connection.
        /// </summary>
        private const int _communicateRetries = 12;
        /// <summary>
        /// Milliseconds, used both for Initialize's WaitAny and as the timeout of each probe
        /// request.
        /// </summary>
        private const int _connectionWaitTime = 90000;
        /// <summary>
        /// True from a communication error until a later Initialize succeeds. It suppresses
        /// repeated CommunicationError events and makes the successful cycle raise
        /// ReconnectionComplete.
        /// </summary>
        private bool _isReconnecting = false;
        /// <summary>
        /// These flags are cleared at each Initialize, so each cycle initializes and starts the
        /// controllers at most once.
        /// </summary>
        private bool _isInternalControllersInitialized = false;
        private bool _isStartedControllersInitialized = false;
        private static readonly object _lockObject = new object();
        protected static GenericEventHandler<bool> _initializationComplete;
        protected static EventHandler _reconnectionComplete;
        protected static EventHandler<CommunicationExceptionEventArgs> _communicationError;
        private static ApplicationManager _instance;
        private System.Timers.Timer _timer;
        /// <summary>
        /// Index 1 in Initialize's WaitAny; signalled by communicator_CommunicationError.
        /// </summary>
        private AutoResetEvent communicationErrorHandle = new AutoResetEvent(false);
        private readonly TimeSpan _tryServiceRequestPeriod = TimeSpan.FromSeconds(90);
        /// <summary>
        /// Null until known; true after a successful probe, false after a communication error or
        /// timeout. Communicate reads it to stop retrying early.
        /// </summary>
        private bool? _communicationResult;    
        /// <summary>
        /// Index 0 in Initialize's WaitAny; signalled by EndCommunicate when the probe ends.
        /// </summary>
        private static readonly AutoResetEvent connectionWaitHandle = new AutoResetEvent(false);
        private static IntPtr hwnd;

        public static IntPtr Hwnd
        {
            get { return hwnd; }
            set { hwnd = value; }
        }

        private ApplicationManager()
        {
            IsInitializationCompleted = false;
        }

        public static event GenericEventHandler<bool> InitializationComplete
        {
            add
            {
                _initializationComplete += value;
            }
            remove
            {
                _initializationComplete -= value;
            }
        }

        public static event EventHandler ReconnectionComplete
        {
            add
            {
                _reconnectionComplete += value;
            }
            remove
            {
                _reconnectionComplete -= value;
            }
        }

        public static event EventHandler<CommunicationExceptionEventArgs> CommunicationError
        {
            add
            {
                _communicationError += value;
            }
            remove
            {
                _communicationError -= value;
            }
        }

        public static ApplicationManager Instance
        {
            get
            {
                // Double-checked lock, so that threads racing on the first access still create
                // only one instance.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new ApplicationManager();
                        }
                    }
                }

                return _instance;
            }
        }
        

        public bool IsInitializationCompleted{get;private set;}


        /// <summary>
        /// Runs on a pool thread via Start and blocks there for up to _connectionWaitTime.
        /// </summary>
        protected void Initialize()
        {
            lock (_lockObject)
            {
                _isInternalControllersInitialized = false;
                _isStartedControllersInitialized = false;
            }

            // Returns once a cycle has completed; Stop and CheckServiceResponce clear the flag so
            // that a new cycle can run.
            if (IsInitializationCompleted)
                return;

            // Clear the previous cycle's result and any signal left from it before waiting again.
            _communicationResult = null;
            connectionWaitHandle.Reset();
            communicationErrorHandle.Reset();

            WaitHandle[] waitHandles = new WaitHandle[]
                                       {
                                           connectionWaitHandle, communicationErrorHandle
                                       };
            
            // Connected removes its own handler after firing, and Stop removes the other two
            // before the next cycle subscribes them again.
            Communicator communicator = CommunicationManager.GetCommunicator();
            communicator.Connected += Communicator_Connected;
            communicator.CommunicationError += communicator_CommunicationError;
            communicator.ServiceFailure += communicator_ServiceFailure;
            communicator.StartCommunication();
              

            // Both signals lead here; _communicationResult tells success (a true probe) from
            // failure (an error, or a probe that used up its retries).
            switch (WaitHandle.WaitAny(waitHandles, _connectionWaitTime, false))
            {
                case 0:
                case 1:
                    InitializeInternalControllers();

                    if (_communicationResult.HasValue && _communicationResult.Value)
                    {
                        StartInternalControllers();

                        // Only a cycle started by the retry timer after an error raises
                        // ReconnectionComplete.
                        if (_isReconnecting)
                        {
                            _isReconnecting = false;
                            _reconnectionComplete(this, new EventArgs());
                        }
                    }
                    break;
                // On timeout the controllers are initialized but not started.
                case System.Threading.WaitHandle.WaitTimeout:
                    _communicationResult = false;
                    InitializeInternalControllers();
                    SMTraceUtility.Info(SMTraceSeverity.SM_INTERNAL_INFO, "Timeout occurred connecting to service.");
                    break;
            }
        }    
  

        /// <summary>
        /// Treated as a communication error with no socket exception attached.
        /// </summary>
        private void communicator_ServiceFailure(object sender, GenericEventArgs<string> e)
        {
            SMTraceUtility.Trace(SMTraceSeverity.SM_ERROR, string.Format("ServiceFailure occurred. Failure reason : {0}. Invoking communication error.",e.Message));
            communicator_CommunicationError(sender, new CommunicationExceptionEventArgs(null));
        }

        private void communicator_CommunicationError(object sender, CommunicationExceptionEventArgs e)
        {
            SMTraceUtility.Trace(SMTraceSeverity.SM_ERROR, string.Format("CommunicationError occurred. Exception info : {0}", SMTraceUtility.FormatException(e.SocketException)));
            // Listeners hear only the first failure; failures during a reconnect attempt are
            // traced but not raised.
            if (!_isReconnecting)
            {
                if (_communicationError != null)
                    _communicationError(this, e);
            }
            // Stop runs first, so the controllers and communication are down before the retry
            // timer is armed.
            Stop();
            WaitForService();

            // Setting false and then signalling wakes a waiting Initialize through index 1 and
            // makes a running Communicate loop give up after its current sleep.
            _communicationResult = false;
            communicationErrorHandle.Set();
        }

        private void WaitForService()
        {
            _isReconnecting = true;
            _timer = new System.Timers.Timer(_tryServiceRequestPeriod.TotalMilliseconds);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// The timer fires once: it is detached and disposed before the new Start, so each armed
        /// timer triggers one retry 90 seconds after the error.
        /// </summary>
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Elapsed -= _timer_Elapsed;
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
            CheckServiceResponce();
        }

        /// <summary>
        /// Clearing the flag first lets the new Initialize get past its early return.
        /// </summary>
        private void CheckServiceResponce()
        {
            IsInitializationCompleted = false;
            Start();
        }
    
        private void InitializeInternalControllers()
        {
            lock (_lockObject)
            {
                if (!_isInternalControllersInitialized)
                {
                    // If any controller singleton is null, this step is skipped, yet the flag is
                    // still set, so it is not retried within this cycle.
                    if (DeviceManager != null && ProfileManager != null && SettingsController != null)
                    {
                        DeviceManager.Initialize();
                        ServiceController.Instance.Initialize();
                    }

                    _isInternalControllersInitialized = true;
                }
            }
        }

        private void StartInternalControllers()
        {
            lock (_lockObject)
            {
                if (!_isStartedControllersInitialized)
                {
                    if (DeviceManager != null && ProfileManager != null && SettingsController != null)
                    {
                        DeviceManager.Start();
                        ProfileManager.Start();
                        SettingsController.Start();
                        ServiceController.Instance.Start();
                    }

                    _isStartedControllersInitialized = true;
                }
            }
        }
        
        /// <summary>
        /// Completion is marked and InitializationComplete is raised whether or not AsyncState held
        /// the delegate; the event carries false when the probe result is unknown.
        /// </summary>
        private void EndInitialization(IAsyncResult result)
        {
            VoidDelegate action = result.AsyncState as VoidDelegate;
            if (action != null)
                action.EndInvoke(result);

                IsInitializationCompleted = true;

                if (_initializationComplete != null)
                {
                    _initializationComplete(this, new GenericEventArgs<bool>(_communicationResult.HasValue ? _communicationResult.Value : false));
                }
        }

        #region Communicate

        /// <summary>
        /// Probes the service with GetPrimaryProfileImsi until a reply arrives. Worst case: 12
        /// attempts, each allowed 90000 ms, plus a pause of 3000 ms on OS major versions above 5
        /// and 1000 ms otherwise.
        /// </summary>
        private bool Communicate()
        {
            SMApplicationMessage result;
            for (int retries = 0; retries < _communicateRetries; retries++)
            {
                CommandStatus commandStatus = SettingsController.Instance.SendRequest(null,
                         ProfileAction.GetPrimaryProfileImsi,
                         out result, _connectionWaitTime);
                if ((commandStatus == CommandStatus.Success) && (result != null))
                {
                    return true;
                }
                else
                {
                    // Service is not running, we need to wait untill the Service is running.                
                    if (System.Environment.OSVersion.Version.Major > 5)
                    {
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                    // A communication error sets the result to false while this loop runs, which
                    // ends it before all retries are used.
                    if (_communicationResult.HasValue && !_communicationResult.Value)
                    {
                        break;
                    }
                }
            }
            return false;
        }

        private void EndCommunicate(IAsyncResult result)
        {
            CommunicateEventHandler action = (CommunicateEventHandler)result.AsyncState;
            if (action != null)
            {
                _communicationResult = action.EndInvoke(result);
            }
            // Signalled even when the delegate is missing, so Initialize is not left waiting on a
            // probe that has already ended.
            connectionWaitHandle.Set();
        }

        #endregion


        /// <summary>
        /// The handler removes itself and starts the probe on a background delegate, so BeginInvoke
        /// returns at once to the communicator's event thread.
        /// </summary>
        private void Communicator_Connected(object sender, EventArgs e)
        {
            CommunicationManager.GetCommunicator().Connected -= Communicator_Connected;

            CommunicateEventHandler communicate = new CommunicateEventHandler(Communicate);
            communicate.BeginInvoke(new AsyncCallback(EndCommunicate), communicate);
        }
        
        private static void DisposeInternalControllers()
        {
            DeviceManager.Stop();
            ProfileManager.Stop();
            SettingsController.Stop();
        }

        #region retrieve controllers logic

        public static SettingsController SettingsController
        {
            get
            {
                return SettingsController.Instance;
            }
        }

        public static DeviceManager DeviceManager
        {
            get
            {
                return DeviceManager.Instance;
            }
        }

        public static VpnController VpnController
        {
            get
            {
                return VpnController.Instance;
            }
        }

        public static ProfileManager ProfileManager
        {
            get
            {
                return ProfileManager.Instance;
            }
        }

        public static ServiceController ServiceController
        {
            get
            {
                return ServiceController.Instance;
            }
        }

        #endregion

        public static void RestartService(bool forceRestart, 
            GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            RestartServiceOperation.Invoke(forceRestart, onFinished, showProgressWindow, owner);
        }

        /// <summary>
        /// Returns at once; Initialize runs on a pool thread, and EndInitialization runs when it
        /// ends.
        /// </summary>
        public override void Start()
        {
            VoidDelegate action = new VoidDelegate(Initialize);
            action.BeginInvoke(new AsyncCallback(EndInitialization), action);
        }

        /// <summary>
        /// The error handlers are detached first, so errors raised while shutting down are not
        /// handled as a new failure. Then threads are signalled to stop, the controllers are
        /// stopped and the communicator is closed. Any exception is traced and swallowed.
        /// </summary>
        public override void Stop()
        {
            try
            {
                Communicator s = CommunicationManager.GetCommunicator();
                s.CommunicationError -= communicator_CommunicationError;
                s.ServiceFailure -= communicator_ServiceFailure;

                ThreadingHelper.SendGlobalStopSignal();

                DisposeInternalControllers();
                CommunicationManager.GetCommunicator().StopCommunication();
                
                IsInitializationCompleted = false;
                
            }
            catch (Exception exp)
            {
                SMTraceUtility.Info(SMTraceSeverity.SM_INTERNAL_INFO,
                    "ApplicationController.Close() execution failed!");
                SMTraceUtility.Trace(SMTraceSeverity.SM_ERROR, exp);
            }    
        }
    }
}
