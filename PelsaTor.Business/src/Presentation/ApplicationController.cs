/*
 * Acts as the single client-side gateway between the user interface and a background service
 * reached through the communicator that CommunicationManager supplies. Start runs Initialize on a
 * pool thread. Initialize hooks the communicator's Connected event, starts communication and
 * blocks on a static AutoResetEvent until a Communicate handshake, retried on another pool thread,
 * reports its outcome or the wait times out; EndInitialization then raises InitializationComplete.
 * Outgoing requests pass through SendRequest and SubmitCommand, which the nested static helper
 * classes wrap. Incoming notifications arrive through ISubscriber.Notify and
 * TriggerNotificationEvents fans them out to typed events.
 */
using System.Diagnostics;

namespace PelsaTor.Presentation
{
	using System;
	using System.Reflection;
	using System.Timers;
	using System.Threading;
	using System.Collections.Generic;
    using System.Windows.Forms;

    using PelsaTor.Common;
	using PelsaTor.Presentation.Configuration;

	/// <summary>
	/// One shared object is reached through Instance. The communicator subscriptions, the connect
	/// wait handle and the handshake result fields all belong to the start sequence run by that
	/// singleton.
	/// </summary>
	public sealed class ApplicationController : Controller, PelsaTor.Presentation.ISubscriber
	{
        /// <summary>
        /// Milliseconds Initialize waits on connectionWaitHandle for the handshake outcome. 200000
        /// ms is 200 seconds; after that Initialize throws, even if Communicate is still retrying.
        /// </summary>
        private const int CONNECTION_WAIT_TIMEOUT = 200000;
        /// <summary>
        /// Static and auto-resetting. EndCommunicate sets it once, and the single WaitOne in
        /// Initialize consumes the signal, so the handle is unsignalled again for any later start.
        /// </summary>
        private static readonly AutoResetEvent connectionWaitHandle = new AutoResetEvent(false);
		/// <summary>
		/// Upper bound on handshake attempts in Communicate. A pause follows each failed attempt:
		/// 3000 ms when the OS major version is above 5, otherwise 1000 ms. Twelve failures
		/// therefore sleep at least 36 s or 12 s in total.
		/// </summary>
		private const int _communicateRetries = 12;
		/// <summary>
		/// Guards Initialize against running twice. Only EndInitialization sets it, after a
		/// successful start, and Stop clears it.
		/// </summary>
		private bool _isInitialized = false;
		private static bool _isDeviceControllerCreated = false;
        private static bool? _isAdministrator = null;
        private int _timeToScanSiteSurvey = 3000;
        private bool _useStartupDelay = true;
        /// <summary>
        /// Shared by the connect and handshake phases. Initialize starts it and
        /// Communicator_Connected stops and logs it. Communicate then restarts it and
        /// EndCommunicate stops and logs it again, so each log line shows the duration of one
        /// phase.
        /// </summary>
        private Stopwatch _watch;
        /// <summary>
        /// Three states: null while the handshake is pending, false once a communication error
        /// arrives or the handshake gives up, and true when Communicate succeeded. Initialize
        /// accepts only true.
        /// </summary>
        private bool? _communicationResult;

		/// <summary>
		/// Computed on first read and cached in _isAdministrator for the rest of the process. When
		/// LocalHostNetworkInfo.IsVista() is true, the check goes to SystemInfo. Otherwise the
		/// current thread's Windows principal is asked whether it holds the built-in Administrators
		/// role.
		/// </summary>
		public static bool IsAdministrator
		{
			get
			{
				if (!_isAdministrator.HasValue)
				{
					if (LocalHostNetworkInfo.IsVista())
					{
						_isAdministrator = SystemInfo.IsUserLocalAdministrator();
					}
					else
					{
						// The principal policy is switched before Thread.CurrentPrincipal is read,
						// so that the principal returned is a WindowsPrincipal for the as-cast on
						// the next line.
						AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
						System.Security.Principal.WindowsPrincipal wp = Thread.CurrentPrincipal as System.Security.Principal.WindowsPrincipal;
						_isAdministrator = wp.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
					}
					}
				return _isAdministrator.Value;
				}
		}

		#region private member declaration

		private static ApplicationController instance = null;

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// Private, so the controller is built only through Instance. The base Controller receives
		/// the same communicator that Start, Stop and the handshake later fetch from
		/// CommunicationManager.
		/// </summary>
		private ApplicationController()
			: base(CommunicationManager.GetCommunicator())
		{
		}

		/// <summary>
		/// The finalizer calls Stop only while this is still the current instance, which unhooks
		/// from the shared communicator and stops it. Any Stop exception is traced and not rethrown
		/// on the finalizer thread.
		/// </summary>
		~ApplicationController()
		{
			if (instance == this)
			{
				try
				{
					Dispose();
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Creates the controller on first access and returns that same object until
		/// DisposeInstance clears it. The next access after that builds a fresh controller. The
		/// nested helper classes all send through this property.
		/// </summary>
		public static ApplicationController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ApplicationController();
				}
				return instance;
			}
		}

		/// <summary>
		/// Forwards to DeviceController.Instance and keeps no state of its own.
		/// </summary>
		public static DeviceController DeviceController
		{
			get { return DeviceController.Instance; }
		}

		/// <summary>
		/// Stored statically, so it can be read before the ApplicationController singleton exists.
		/// Only code in this assembly can set it.
		/// </summary>
		public static bool IsDeviceControllerCreated
		{
			get { return _isDeviceControllerCreated; }
			internal set { _isDeviceControllerCreated = value; }
		}

        public int TIMETOSCAN_SITESURVEY
        {
            get { return _timeToScanSiteSurvey; }
            set { _timeToScanSiteSurvey = value; }
        }

        public bool UseStartupDelay
        {
            get { return _useStartupDelay; }
            set { _useStartupDelay = value; }
        }
		#endregion

		#region Events

		public event NotificationEventHandler Notified;
		/// <summary>
		/// Fed by ApplicationController_CommunicationError, and only while the forwarder attached
		/// in Start is hooked to the communicator.
		/// </summary>
		public event EventHandler<CommunicationExceptionEventArgs> ComminucationError;
		public event GenericEventHandler<List<ParamClass>> ConnectionStatusUpdate;
		public event ConnectionStateChangedEventHandler<WANConnectionStateChanged> WanStateChanged;
		public event ConnectionStateChangedEventHandler<WWANConnectionStateChanged> WwanStateChanged;
		public event ConnectionStateChangedEventHandler<LanConnectionStateChanged> LanStateChanged;
		public event ConnectionStateChangedEventHandler<GpsConnectionStateChanged> GpsStateChanged;
		public event ConnectionStateChangedEventHandler<WifiConnectionStateChanged> WifiStateChanged;
		public event AirplaneModeEventHandler AirplaneModeChanged;
		public event GenericEventHandler<GpsLocationFix> GpsLocationFixEvent;
		public event GenericEventHandler<DeviceStateListMessage> DeviceStateChanged;
		public event GenericEventHandler<List<AccessPoint>> AccessPointListReceived;
		public event GenericEventHandler<WIFIEVENT> AccesPointScanStarted;
		public event GenericEventHandler<WIFIEVENT> AccesPointScanStopped;
		public event GenericEventHandler<DeviceRadio> DeviceRadioStateChanged;
		public event GenericEventHandler<WANRAS> WanRAS;
		public event GenericEventHandler<WWANRAS> WwanRAS;
		public event GenericEventHandler<WWANError> WwanError;
		public event GenericEventHandler<WWANEvent> WwanEvent;
		public event GenericEventHandler<WIFIEVENT> WifiEvent;
		public event GenericEventHandler<SIMNotification> SIMNotification;
		public event GenericEventHandler<SMSNotification> SMSNotification;
		public event GenericEventHandler<BroadbandActivationInfo> BroadbandActivationEvent;
		public event GenericEventHandler<BroadbandSendSMSResponse> BroadbandSendSMSNotification;
		public event GenericEventHandler<BroadbandSendSMSResponse> BroadbandSaveSMSNotification;
		public event GenericEventHandler<ResponseResult> BroadbandDeleteSMSNotification;
		public event GenericEventHandler<string> NewBroadbandGetSMSListNotification;
		public event GenericEventHandler<LocationChangedEvent> LocationChanged;
		public event GenericEventHandler<ActivateLocationEvent> LocationActivated;
		public event GenericEventHandler<DeActivateLocationEvent> LocationDeActivated;
		public event GenericEventHandler<LocationProfileEvent> LocationProfileEvent;
		public event GenericEventHandler<List<DiagnosticsData>> DiagnosticsNotification;
		public event GenericEventHandler<BroadbandSIMStatus> BroadbandSimStatusNotification;
		public event GenericEventHandler<List<WwanNetworkInfo>> WwanScanNotification;
		public event GenericEventHandler<WANConnectPrompt> WANConnectPromptEvent;
		public event GenericEventHandler<LocationPromptAddNew> LocationPromptAddNewEvent;
		public event GenericEventHandler<LocationPromptSwitchTo> LocationPromptSwitchToEvent;
		public event GenericEventHandler<LocationPromptMultiChoice> LocationPromptMultiChoiceEvent;
		/// <summary>
		/// Backing delegates for the four firmware events below. The add/remove accessors only
		/// combine and remove handlers, and TriggerNotificationEvents invokes these fields
		/// directly, choosing one by the message TypeId.
		/// </summary>
		private GenericEventHandler<WWANImageInfo> _firmwareAutoChangeStarted;
		private GenericEventHandler<WWANImageInfo> _firmwareChangeStarted;
		private GenericEventHandler<WWANImageInfo> _firmwareChangeSucceeded;
		private GenericEventHandler<WWANImageInfo> _firmwareChangeFailed;
		public event GenericEventHandler<WWANImageInfo> FirmwareAutoChangeStarted
		{
			add { _firmwareAutoChangeStarted += value; }
			remove { _firmwareAutoChangeStarted -= value; }
		}
		public event GenericEventHandler<WWANImageInfo> FirmwareChangeStarted
		{
			add { _firmwareChangeStarted += value; }
			remove { _firmwareChangeStarted -= value; }
		}
		public event GenericEventHandler<WWANImageInfo> FirmwareChangeSucceeded
		{
			add { _firmwareChangeSucceeded += value; }
			remove { _firmwareChangeSucceeded -= value; }
		}
		public event GenericEventHandler<WWANImageInfo> FirmwareChangeFailed
		{
			add { _firmwareChangeFailed += value; }
			remove { _firmwareChangeFailed -= value; }
		}
        /// <summary>
        /// Raised for every notification with the raw SMApplicationMessage, before any typed
        /// dispatch and whatever the type. It is static, so subscribers need no instance reference.
        /// </summary>
        internal static event GenericEventHandler<SMApplicationMessage> ApplicationControllerEvent;
        public event GenericEventHandler<bool> ServiceStatusChanged;
        public event GenericEventHandler<string> ServiceFailure;
		public event GenericEventHandler<WIFIEVENT> WiFiDeviceMessage;		

		#endregion
				
		#region public methods

		/// <summary>
		/// Disposes and forgets the singleton. Afterwards the finalizer's instance == this check
		/// fails for the old object, and the next Instance read creates a new controller.
		/// Exceptions from Stop are traced as fatal and rethrown; in that case instance stays set.
		/// </summary>
		public static void DisposeInstance()
		{
			try
			{
				if (instance != null)
				{
					instance.Dispose();
					instance = null;
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TRACE.FATAL, ex);
                throw ex;
            }
        }

		/// <summary>
		/// Wraps Param in a message whose TypeId is the action name, and returns only the command
		/// status. Any reply content is discarded.
		/// </summary>
		public CommandStatus SetParam(ProfileAction Action, ParamClass Param)
        {
            SMApplicationMessage message = new SMApplicationMessage { Param = Param, TypeId = Action.ToString() };

            CommandStatus status = SubmitCommand(ref message);

            return status;
        }

        /// <summary>
        /// Sends a request keyed by Key, with null turned into an empty string, and reads the reply
        /// through the ref message. It returns null when the status is not Success and also when
        /// the reply's Param is not a T, so null does not tell these two cases apart.
        /// </summary>
        public T GetParam<T>(string Key, ProfileAction Action) where T : ParamClass
        {
            SMApplicationMessage message = new SMApplicationRequest { TypeId = Action.ToString(), Key = (Key == null) ? "" : Key };

			CommandStatus status = SubmitCommand(ref message);

			if (status != CommandStatus.Success)
            {
				return null;
				}
			return message.Param as T;
		}

		/// <summary>
		/// The list form of GetParam. The first element decides the type check: if Params is null,
		/// empty or starts with a non-T item, the result is null. Otherwise every element is
		/// converted with SMApplicationMessage.Converter&lt;T&gt;.
		/// </summary>
		public List<T> GetParams<T>(string Key, ProfileAction Action) where T : ParamClass
		{
			SMApplicationMessage message = new SMApplicationRequest { TypeId = Action.ToString(), Key = (Key == null) ? "" : Key };

			CommandStatus status = SubmitCommand(ref message);

			if (status != CommandStatus.Success)
			{
				return null;
			}

			if (message.Params != null && message.Params.Count > 0 && message.Params[0] is T)
			{
				return message.Params.ConvertAll<T>(SMApplicationMessage.Converter<T>);
			}
			return null;
        }
        
		/// <summary>
		/// Static, so callers need no reference to the controller. The name of the technology type
		/// is the request key. list stays null unless the status is Success; it then holds the
		/// reply's Profiles exactly as returned.
		/// </summary>
		public static CommandStatus GetTechProfileList(TechnologyType TechType, out List<TechProfileShort> list)
		{
			list = null;
			SMApplicationMessage msg;
			CommandStatus status = Instance.SendRequest(TechType.ToString(), ProfileAction.get_all, out msg);
			if (status == CommandStatus.Success)
			{
				list = msg.Profiles;
			}
			return status;
		}

		/// <summary>
		/// The get_global request carries a null key. A non-Success status yields null; otherwise
		/// the reply's Param is returned untyped.
		/// </summary>
		public ParamClass GetGlobalAppData()
        {
            SMApplicationMessage message;
            CommandStatus status = SendRequest(null, ProfileAction.get_global, out message);

            if (status != CommandStatus.Success)
            {
                return null;
			}

            return message.Param;
		}

		/// <summary>
		/// Reports only whether the set_global command ended with Success. The reply message itself
		/// is not inspected.
		/// </summary>
		public bool SetGlobalAppData(ParamClass globalAppData)
        {
            SMApplicationMessage message = new SMApplicationMessage { Param = globalAppData, TypeId = ProfileAction.set_global.ToString() };
            CommandStatus status = SubmitCommand(ref message);
            return status == CommandStatus.Success;
        }

		#region Submit Commands
			
		/// <summary>
		/// The new modifier hides the base Controller overloads. Each of these four public methods
		/// passes its arguments unchanged to the base, and the nested helper classes call them
		/// through Instance.
		/// </summary>
		public new CommandStatus SendRequest(string Key, ProfileAction action)
				{
            return base.SendRequest(Key, action);
		}

        public new CommandStatus SendRequest(string Key, ProfileAction action, out SMApplicationMessage message)
        {
            return base.SendRequest(Key, action, out message);
		}

		public new CommandStatus SubmitCommand(ref SMApplicationMessage message)
		{
			return base.SubmitCommand(ref message);
		}

		public new CommandStatus SubmitCommand(ref SMApplicationMessage message, int timeoutInterval)
		{
			return base.SubmitCommand(ref message, timeoutInterval);
		}

		#endregion

		/// <summary>
		/// Unhooks the forwarder that Start added, stops the communicator and clears
		/// _isInitialized, so a later Start runs Initialize again. Failures are traced as fatal and
		/// rethrown; _isInitialized then keeps its earlier value.
		/// </summary>
		public void Stop()
		{
			try
			{
				CommunicationManager.GetCommunicator().CommunicationError -= ApplicationController_CommunicationError;
				CommunicationManager.GetCommunicator().StopCommunication();
				_isInitialized = false;
			}
            catch (Exception ex)
			{
                SMTraceUtility.Trace(TRACE.FATAL, ex);
                throw;
			}
        }

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs on the pool thread started by Start and blocks it for up to
		/// CONNECTION_WAIT_TIMEOUT. It returns at once if an earlier start completed. It throws
		/// ApplicationException when the wait times out or the handshake result is not true, and
		/// EndInitialization sees that exception through EndInvoke.
		/// </summary>
		private void Initialize()
		{
			if (_isInitialized)
            {
                return;
			}

			try
			{
                SMTraceUtility.Info(TRACE.UCM, "UCM::ApplicationController Initializing");
				// Serializers are prepared before StartCommunication, ahead of any message that
				// the handshake sends or receives.
				XmlData.InitializeSerializers();

                _watch = Stopwatch.StartNew();
				// The Connected handler is attached before StartCommunication, so a connection
				// made quickly still reaches it. The handler later removes itself.
				CommunicationManager.GetCommunicator().Connected += Communicator_Connected;
				CommunicationManager.GetCommunicator().StartCommunication();

				// WaitOne returns false on timeout. A true return only means EndCommunicate ran,
				// so _communicationResult must also be true.
				bool sucess = connectionWaitHandle.WaitOne(CONNECTION_WAIT_TIMEOUT, false);
				if (!sucess || _communicationResult != true)
				{
                    SMTraceUtility.Info(TRACE.INFO, "UCM::ApplicationController Failed Initializing");
					throw new ApplicationException("Failed to connect to service.");
				}
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(TRACE.FATAL, ex);
				throw ex;
			}
		}

		/// <summary>
		/// Runs when the communicator reports a connection. It detaches itself, so a later
		/// Connected event cannot start a second handshake. It then starts Communicate
		/// asynchronously, so the raising thread is not held during the retries. The delegate is
		/// passed as AsyncState, which lets EndCommunicate call EndInvoke on it.
		/// </summary>
		private void Communicator_Connected(object sender, EventArgs e)
		{
            _watch.Stop();
            SMTraceUtility.Info(TRACE.UCM, "UCM::ApplicationController Konows SocketCommunicator::Connect Done in " + _watch.ElapsedMilliseconds);
			CommunicationManager.GetCommunicator().Connected -= Communicator_Connected;
			CommunicateEventHandler communicateEvent = Communicate;
            communicateEvent.BeginInvoke(EndCommunicate, communicateEvent);
		}

        /// <summary>
        /// Signature used only to run Communicate through BeginInvoke and collect its bool through
        /// EndInvoke.
        /// </summary>
        private delegate bool CommunicateEventHandler();
        /// <summary>
        /// Performs the handshake by sending up to _communicateRetries Communicate requests through
        /// the singleton. It returns true on the first Success that comes with a non-null reply. A
        /// communication error raised meanwhile sets _communicationResult to false, which ends the
        /// loop after the current pause. The error handler is removed on both exits.
        /// </summary>
        private bool Communicate()
        {
            _watch = Stopwatch.StartNew();
            SMTraceUtility.Info(TRACE.DETAIL, "UCM::ApplicationController is going to send it's first message GetSystemConfiguration");
			CommunicationManager.GetCommunicator().CommunicationError += Communicator_CommunicationError;
			for (int i = 0; i < _communicateRetries; i++)
            {
				SMApplicationMessage message;
				CommandStatus status = Instance.SendRequest(null, ProfileAction.Communicate, out message);
				if (status == CommandStatus.Success && message != null)
				{
					CommunicationManager.GetCommunicator().CommunicationError -= Communicator_CommunicationError;
					return true;
				}
				// The pause length depends on the OS major version: above 5 waits 3000 ms,
				// otherwise 1000 ms. A pause also follows the last failed attempt before the loop
				// ends.
				if (Environment.OSVersion.Version.Major > 5)
				{
					Thread.Sleep(3000);
				}
				else
				{
					Thread.Sleep(1000);
				}
				// Only an explicit false ends the loop early; null means no error has been seen.
				// For example, an error during attempt 4 ends the loop after that pause, and
				// attempts 5 to 12 are skipped.
				if (_communicationResult.HasValue && !_communicationResult.Value)
				{
					break;
				}
			}
			CommunicationManager.GetCommunicator().CommunicationError -= Communicator_CommunicationError;
			return false;
		}

		/// <summary>
		/// Attached only while Communicate loops. It marks the handshake as failed, without
		/// throwing and without starting a retry.
		/// </summary>
		private void Communicator_CommunicationError(object sender, CommunicationExceptionEventArgs e)
		{
            SMTraceUtility.Info(TRACE.DETAIL, "UCM::ApplicationController GOT ComunicationError while sending messages  ");
			_communicationResult = false;
		}

		/// <summary>
		/// Completion callback for Communicate, running on a pool thread. It stops the shared
		/// stopwatch and logs how long the handshake took.
		/// </summary>
		private void EndCommunicate(IAsyncResult result)
		{
            _watch.Stop();
            SMTraceUtility.Info(TRACE.UCM, "UCM::ApplicationController Calling EndComunication in " + _watch.ElapsedMilliseconds);
			CommunicateEventHandler asyncDelegate = (CommunicateEventHandler)result.AsyncState;
			// The outcome of Communicate is stored here and checked by Initialize once the handle
			// is set.
			_communicationResult = asyncDelegate.EndInvoke(result);
			// The result is stored before the signal, so Initialize reads a settled value. Without
			// Set, Initialize would wait out the full timeout and then fail.
			connectionWaitHandle.Set();
		}
		
		/// <summary>
		/// Returns immediately: Initialize runs on a pool thread, and EndInitialization handles its
		/// outcome. The error forwarder is hooked right after the asynchronous start, so errors
		/// raised while the handshake runs can reach ComminucationError subscribers. Stop removes
		/// it.
		/// </summary>
		public void Start()
		{

			MethodInvoker asyncMethod = Initialize;
			asyncMethod.BeginInvoke(
				EndInitialization,
				asyncMethod
			);
			CommunicationManager.GetCommunicator().CommunicationError += new EventHandler<CommunicationExceptionEventArgs>(ApplicationController_CommunicationError);
		}

        /// <summary>
        /// Relays communicator errors to this controller's ComminucationError subscribers, keeping
        /// the communicator's sender and event arguments.
        /// </summary>
        private void ApplicationController_CommunicationError(object sender, CommunicationExceptionEventArgs e)
        {
            if (ComminucationError != null)
            {
                ComminucationError(sender, e);
            }
        }
		/// <summary>
		/// EndInvoke rethrows any exception from Initialize, including the connect timeout, on this
		/// callback thread, where it is traced and not passed on. In that case neither
		/// InitializationComplete nor _isInitialized = true is reached.
		/// </summary>
		private void EndInitialization(IAsyncResult ar)
		{
			MethodInvoker method = ar.AsyncState as MethodInvoker;
			try
			{
				method.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(TRACE.FATAL, ex);
				return;
			}
            if (_initializationComplete != null)
            {
                _initializationComplete(this, EventArgs.Empty);
            }
			_isInitialized = true;
		}
		
        /// <summary>
        /// Static, so handlers can subscribe before Instance is first read. The event is raised
        /// with the controller as sender.
        /// </summary>
        private static EventHandler _initializationComplete = null;
		public static event EventHandler InitializationComplete
		{
            add { _initializationComplete += value; }
            remove { _initializationComplete -= value; }
        }
		
        /// <summary>
        /// Traces the reason, then hands it to ServiceFailure subscribers. When there are none, it
        /// calls Application.Exit, which closes the Windows Forms application.
        /// </summary>
        public void ReportServiceFailure(string failureReason)
        {
            SMTraceUtility.Trace(TRACE.DETAIL, String.Format("Service Failure: {0}", failureReason));
            if (ServiceFailure != null)
            {
                ServiceFailure(this, new GenericEventArgs<string>(failureReason));
            }
            else
            {
                Application.Exit();
            }
        }

        private bool serviceIsRestarting = true;

        private void RestartService()
        {
            if (!serviceIsRestarting && ServiceStatusChanged != null)
            {
                serviceIsRestarting = true;
                ServiceStatusChanged(this, new GenericEventArgs<bool>(false));
            }
        }

		/// <summary>
		/// Lets other code in this assembly raise WiFiDeviceMessage directly;
		/// TriggerNotificationEvents does not raise it.
		/// </summary>
		internal void InvokeWiFiDeviceMessageEvent(WIFIEVENT wifiEvent)
		{
			if (WiFiDeviceMessage != null)
				WiFiDeviceMessage(this, new GenericEventArgs<WIFIEVENT>(wifiEvent));
		}

		/// <summary>
		/// Entry point for service notifications. The timestamp is traced with milliseconds and
		/// time-zone offset, and then all events are raised on the calling thread. After that,
		/// GC.GetTotalMemory(true) forces a full collection, which blocks this thread until the
		/// collection finishes.
		/// </summary>
		void ISubscriber.Notify(SMApplicationMessage notificationMessage)
		{
			SMTraceUtility.Info(TRACE.automation, string.Format(
				"##### Notify {0}, Time {1}",
					notificationMessage.TypeId,
					notificationMessage.Timestamp.ToString("yyyy-MM-ddTHH:mm:ss.fffzz")));
			TriggerNotificationEvents(notificationMessage);
			GC.GetTotalMemory(true);
		}

        /// <summary>
        /// Dispatch happens in stages. The first if/else-if chain raises at most one event, chosen
        /// by the notification's type or the message TypeId, and the first match wins.
        /// SMSNotification is tested on its own. A second chain, starting with SIMNotification, can
        /// raise one more event. Notified comes last. A handler exception inside the try skips
        /// every later event for that message, Notified included.
        /// </summary>
        private void TriggerNotificationEvents(SMApplicationMessage message)
        {
            // Raised outside the try block, so an exception from these handlers propagates to the
            // Notify caller, and no typed event or Notified is raised for that message.
            if (ApplicationControllerEvent != null)
            {
                GenericEventArgs<SMApplicationMessage> args = new GenericEventArgs<SMApplicationMessage>(message);
				ApplicationControllerEvent(this, args);
            }

            SMApplicationNotification notification = message.Notification;
            try
            {
                //WIFI
                if (notification is WIFIEVENT)
                {
                    #region WIFIEvent
					// WifiEvent sees every WIFIEVENT. The switch then adds the scan-started or
					// scan-stopped event for the two BSS list codes; any other code raises nothing
					// more.
					if (WifiEvent != null)
					{
						WifiEvent(this, new GenericEventArgs<WIFIEVENT>(notification as WIFIEVENT));
                    }
					WIFIEVENT wifiEvent = notification as WIFIEVENT;
                    switch (wifiEvent.WIFIEvent)
						{
						#region AccessPointListNotification
							case SMWIFI_EVENTS.BSSLISTCHANGE:
							{
                            if (AccesPointScanStarted != null)
							{
								AccesPointScanStarted(this, new GenericEventArgs<WIFIEVENT>(wifiEvent));
								}
							break;
							}
						#endregion
						#region WifiScanStopped
							case SMWIFI_EVENTS.BSSLISTCHANGEDONE:
							{
                            if (AccesPointScanStopped != null)
								{
								AccesPointScanStopped(this, new GenericEventArgs<WIFIEVENT>(wifiEvent));
								}
							break;
							}
						#endregion
						default:
							break;
						}
                    #endregion
                }
                else if (notification is GpsLocationFix)
                {
                    #region GPS Location
                    if (GpsLocationFixEvent != null)
                    {
                        GpsLocationFixEvent(this, new GenericEventArgs<GpsLocationFix>(notification as GpsLocationFix));
                    }
                    #endregion
                }
                else if (message.TypeId == NotificationType.ConnectionStateNotification.ToString())
                {
                    #region ConnectionStateNotification
                    // This branch is matched by TypeId, not by notification type. Subscribers
                    // receive the message's Params list as it is.
                    if (ConnectionStatusUpdate != null)
                    {
                        ConnectionStatusUpdate(this, new GenericEventArgs<List<ParamClass>>(message.Params));
                    }
                    #endregion
                }
                //WWAN
                else if (notification is WWANEvent)
                {
                    #region WWANEvent
                    if (WwanEvent != null)
                    {
                        WwanEvent(this, new GenericEventArgs<WWANEvent>(notification as WWANEvent));
                    }
                    #endregion
                }
                else if (notification is WWANRAS)
                {
                    #region WWANRAS
                    if (WwanRAS != null)
                    {
                        WwanRAS(this, new GenericEventArgs<WWANRAS>(notification as WWANRAS));
                    }
                    #endregion
                }
                else if (notification is WWANConnectionStateChanged)
                {
					#region WWANConnectionStatus
					if (WwanStateChanged != null)
                    {
						WwanStateChanged(this, new ConnectionStateChangedEventArgs<WWANConnectionStateChanged>(notification as WWANConnectionStateChanged));
                    }
					#endregion
                }
				//WAN
				else if (notification is WANConnectionStateChanged)
				{
					#region WANConnectionStatus
					if (WanStateChanged != null)
                    {
						WanStateChanged(this, new ConnectionStateChangedEventArgs<WANConnectionStateChanged>(notification as WANConnectionStateChanged));
                    }
					#endregion
				}
                //LAN
                else if (notification is LanConnectionStateChanged)
                {
                    #region LanConnectionStatus
                    if (LanStateChanged != null)
                    {
						LanStateChanged(this, new ConnectionStateChangedEventArgs<LanConnectionStateChanged>(notification as LanConnectionStateChanged));
                    }
                    #endregion
                }
                //GPS.

                else if (notification is GpsConnectionStateChanged)
                {
                    #region GpsConnectionState
                    if (GpsStateChanged != null)
                    {
						GpsStateChanged(this, new ConnectionStateChangedEventArgs<GpsConnectionStateChanged>(notification as GpsConnectionStateChanged));
                    }
                    #endregion
                }
                else if (notification is WifiConnectionStateChanged)
                {
					SMTraceUtility.Info(TRACE.lufsm, "wificonnectionstatechanged message came");
                    if (WifiStateChanged != null)
                    {
                        WifiStateChanged(this, new ConnectionStateChangedEventArgs<WifiConnectionStateChanged>(notification as WifiConnectionStateChanged));
						SMTraceUtility.Info(TRACE.lufsm, "wificonnectionstatechanged message handled");
					}
                }
                else if (message.TypeId == MessageType.NetworkDeviceStateNotification.ToString())
                {
                    #region DeviceState
                    if (DeviceStateChanged != null)
                    {
                        // The device states are wrapped with false as the first constructor
                        // argument. OnDeviceStateChanged raises this same event with a message
                        // that its caller builds.
                        DeviceStateChanged(this, new GenericEventArgs<DeviceStateListMessage>(new DeviceStateListMessage(false, message.DeviceStates)));
						}
						#endregion
					
                }
                else if (message.TypeId == MessageType.AccessPointList.ToString())
                {
                    #region AccessPointList
                    if (AccessPointListReceived != null)
                    {
                        AccessPointListReceived(this, new GenericEventArgs<List<AccessPoint>>(message.AccessPoints));
                    }
                    #endregion
                }
                else if (message.Param is DeviceRadio)
                {
                    #region Radio Status
                    // Reached only when none of the earlier branches matched, so a DeviceRadio
                    // parameter on a message caught by an earlier type or TypeId test never gets
                    // here.
                    if (DeviceRadioStateChanged != null)
                    {
                        DeviceRadioStateChanged(this, new GenericEventArgs<DeviceRadio>(message.Param as DeviceRadio));
                    }
                    #endregion
                }
                else if (notification is WWANError)
                {
                    #region WwanError
                    if (WwanError != null)
                    {
                        WwanError(this, new GenericEventArgs<WWANError>(notification as WWANError));
                    }
                    #endregion
                }
				else if (notification is WANRAS)
                {
					#region WanRAS
					if (WanRAS != null)
					{
						WanRAS(this, new GenericEventArgs<WANRAS>(notification as WANRAS));
					}
					#endregion
				}

				// Outside both chains, so an SMS notification is still tested against the second
				// chain below, and a message handled above can also raise this event.
				if (notification is SMSNotification)
				{
					#region SMSNotification
					if (SMSNotification != null)
					{
						SMSNotification(this, new GenericEventArgs<SMSNotification>(notification as SMSNotification));
					}
					#endregion
				}

				// Starts the second chain. A message already handled by the first chain can still
				// raise one event here, for example through a TypeId branch.
				if (notification is SIMNotification)
				{
					#region SIMNotification
					if (SIMNotification != null)
					{
						SIMNotification(this, new GenericEventArgs<SIMNotification>(notification as SIMNotification));
					}
					#endregion

				}
				else if (notification is LocationChangedEvent)
				{
					SMTraceUtility.Info(TRACE.automation, "##### LocationChangedEvent is raised with profile ID = " + ((LocationChangedEvent)notification).LocationID);
					#region ActiveLocationChanged
					// LocationProfileEvent receives a summary holding the current and previous
					// location IDs before the more specific LocationChanged event is raised.
					if (LocationProfileEvent != null)
					{
						LocationChangedEvent locChanged = notification as LocationChangedEvent;
						LocationProfileEvent(this, new GenericEventArgs<LocationProfileEvent>(new LocationProfileEvent(LocationProfileEventType.ActiveLocationChanged, locChanged.LocationID, locChanged.PreviousLocationID)));
                    }
                    if (LocationChanged != null)
                    {
                        LocationChanged(this, new GenericEventArgs<LocationChangedEvent>(notification as LocationChangedEvent));
					}
					#endregion
				}
				else if (notification is ActivateLocationEvent)
				{
					SMTraceUtility.Info(TRACE.automation, "##### ActivateLocationEvent is raised with profile ID = " + ((ActivateLocationEvent)notification).LocationID);
					#region LocationActivated
					if (LocationProfileEvent != null)
					{
						ActivateLocationEvent loc = notification as ActivateLocationEvent;
						// Activation has no previous location, so null fills that slot. The
						// deactivation branch below does the same.
						LocationProfileEvent(this, new GenericEventArgs<LocationProfileEvent>(new LocationProfileEvent(LocationProfileEventType.Activated, loc.LocationID, null)));
                    }
                    if (LocationActivated != null)
                    {
                        LocationActivated(this, new GenericEventArgs<ActivateLocationEvent>(notification as ActivateLocationEvent));
					}
					#endregion
				}
				else if (notification is DeActivateLocationEvent)
				{
					SMTraceUtility.Info(TRACE.automation, "##### DeActivateLocationEvent is raised with profile ID = " + ((DeActivateLocationEvent)notification).LocationID);
					#region LocationDeActivated
					if (LocationProfileEvent != null)
					{
						DeActivateLocationEvent loc = notification as DeActivateLocationEvent;
						LocationProfileEvent(this, new GenericEventArgs<LocationProfileEvent>(new LocationProfileEvent(LocationProfileEventType.Deactivated, loc.LocationID, null)));
                    }
                    if (LocationDeActivated != null)
                    {
                        LocationDeActivated(this, new GenericEventArgs<DeActivateLocationEvent>(notification as DeActivateLocationEvent));
					}
					#endregion
				}
                else if(message.TypeId == MessageType.SIMStatusNotification.ToString())
				{
					#region SIMStatusResponse
					if (BroadbandSimStatusNotification != null)
					{
						BroadbandSimStatusNotification(this, new GenericEventArgs<BroadbandSIMStatus>(message.Param as BroadbandSIMStatus));
					}
					#endregion
				}
				else if (message.TypeId == MessageType.DiagnosticsNotification.ToString())
				{
					#region DiagnosticsNotification
					// Every Params element is converted to DiagnosticsData, and the conversion
					// runs only when there is a subscriber.
					if (DiagnosticsNotification != null)
					{
						DiagnosticsNotification(this, new GenericEventArgs<List<DiagnosticsData>>(message.Params.ConvertAll<DiagnosticsData>(SMApplicationMessage.Converter<DiagnosticsData>)));
					}
					#endregion
				}
                else if (message.TypeId == MessageType.MessagesXMLReady.ToString())
                {
                    #region StateMessgaes ready
                    // Only the file name is passed on, and only when the Param is a
                    // ConnectionLogResponse.
                    ConnectionLogResponse resp = message.Param as ConnectionLogResponse;
                    if (NewBroadbandGetSMSListNotification != null && resp != null)
                    {
                        // Excute ui event with new file name
                        NewBroadbandGetSMSListNotification(this, new GenericEventArgs<String>(resp.FileName));
                    }
                    #endregion
                }
				else if (message.TypeId == MessageType.DeleteSMSNotification.ToString())
				{
					#region DeleteSMSNotification For SM SIM
					if (BroadbandDeleteSMSNotification != null)
					{
						BroadbandDeleteSMSNotification(this, new GenericEventArgs<ResponseResult>(message.Result));
					}
					#endregion
				}
				else if (message.TypeId == MessageType.SendSMSNotification.ToString())
				{
					#region SendSMSNotification
					if (BroadbandSendSMSNotification != null)
					{
						BroadbandSendSMSNotification(this, new GenericEventArgs<BroadbandSendSMSResponse>(notification as BroadbandSendSMSResponse));
					}
					#endregion
				}
				else if (message.TypeId == MessageType.SaveSMSNotification.ToString())
				{
					#region SaveSMSNotification
					if (BroadbandSaveSMSNotification != null)
					{
						BroadbandSaveSMSNotification(this, new GenericEventArgs<BroadbandSendSMSResponse>(notification as BroadbandSendSMSResponse));
					}
					#endregion
				}
                else if (message.TypeId == MessageType.WwanScan.ToString())
                {
                    #region WWanScanCarriersCompleted
                    if (WwanScanNotification != null)
                    {
                        List<WwanNetworkInfo> networks = message.Params.ConvertAll<WwanNetworkInfo>(SMApplicationMessage.Converter<WwanNetworkInfo>);
                        WwanScanNotification(this, new GenericEventArgs<List<WwanNetworkInfo>>(networks));
                    }
                    #endregion
                }
                else if (message.TypeId == NotificationType.wanconnectprompt.ToString())
                {
					#region WANConnectPromptEvent
					if (WANConnectPromptEvent != null)
					{
						WANConnectPromptEvent(this, new GenericEventArgs<WANConnectPrompt>(notification as WANConnectPrompt));
					}
					#endregion
				}
				else if (message.TypeId == NotificationType.locationpromptaddnew.ToString())
				{
					#region LocationPromptAddNew
					if (LocationPromptAddNewEvent != null)
					{
						LocationPromptAddNewEvent(this, new GenericEventArgs<LocationPromptAddNew>(notification as LocationPromptAddNew));
					}
					#endregion
				}
				else if (message.TypeId == NotificationType.locationpromptswitchto.ToString())
				{
					#region LocationPromptSwitchTo
					if (LocationPromptSwitchToEvent != null)
					{
						LocationPromptSwitchToEvent(this, new GenericEventArgs<LocationPromptSwitchTo>(notification as LocationPromptSwitchTo));
					}
					#endregion
				}
				else if (message.TypeId == NotificationType.locationpromptmultichoice.ToString())
				{
					#region LocationPromptMultiChoice
					if (LocationPromptMultiChoiceEvent != null)
					{
						LocationPromptMultiChoiceEvent(this, new GenericEventArgs<LocationPromptMultiChoice>(notification as LocationPromptMultiChoice));
					}
					#endregion
				}
				else if (message.TypeId == NotificationType.BroadbandActivationReminder.ToString())
                {
					// The reminder is dropped unless DeviceController reports the WWAN device as
					// enabled. This check runs even when the event has no subscribers.
					if (DeviceController.Instance.WwanDevice.Enabled)
					{
						#region BroadbandReminderNotification
						if (BroadbandActivationEvent != null)
						{
							BroadbandActivationEvent(this, new GenericEventArgs<BroadbandActivationInfo>(message.Param as BroadbandActivationInfo));
						}
						#endregion
					}
                }
                else if (message.TypeId == NotificationType.FirmwareChangeStarted.ToString())
                {
                    if (_firmwareChangeStarted != null)
                        _firmwareChangeStarted(this, new GenericEventArgs<WWANImageInfo>(message.Param as WWANImageInfo));
                }
                else if (message.TypeId == NotificationType.AutoFirmwareChangeStarted.ToString())
                {
                    if (_firmwareAutoChangeStarted != null)
                        _firmwareAutoChangeStarted(this, new GenericEventArgs<WWANImageInfo>(message.Param as WWANImageInfo));
                }
                else if (message.TypeId == NotificationType.FirmwareChangeSucceeded.ToString())
                {
                    // The carrier name is traced before any subscriber runs, even when none is
                    // attached.
                    SMTraceUtility.Info(TRACE.lufsm, string.Format("[Firmware] : Changed to '{0}'", (message.Param as WWANImageInfo).Carrier));
                    if (_firmwareChangeSucceeded != null)
                    _firmwareChangeSucceeded(this, new GenericEventArgs<WWANImageInfo>(message.Param as WWANImageInfo));
                }
                else if (message.TypeId == NotificationType.FirmwareChangeFailed.ToString())
                {
                    if (_firmwareChangeFailed != null)
                    _firmwareChangeFailed(this, new GenericEventArgs<WWANImageInfo>(message.Param as WWANImageInfo));
                }

                // Raised last, with just the notification, after whatever typed events came before
                // it.
                if (Notified != null)
				{
                Notified(this, new NotificationEventArgs(notification));
				}
            }
            catch (Exception ex)
            {
                // Handler exceptions stop here and are only traced, so the notification source
                // never sees them.
                SMTraceUtility.Trace(TRACE.FATAL, ex);
            }
		}

		#endregion

        #region Internals


        /// <summary>
        /// Public route to DeviceStateChanged for a message the caller has already built, separate
        /// from the notification dispatch.
        /// </summary>
        public void OnDeviceStateChanged(DeviceStateListMessage message)
        {
            if (DeviceStateChanged != null)
            {
                DeviceStateChanged(this, new GenericEventArgs<DeviceStateListMessage>(message));
            }
        }
        #endregion

		#region IDisposable Members
		
        /// <summary>
        /// Called by DisposeInstance and by the finalizer; disposing consists only of Stop.
        /// </summary>
        private void Dispose()
		{
			Stop();
		}

		#endregion

		#region Other Methods

        #region SIM Commands
		/// <summary>
		/// Static helpers for SIM, PIN and SMS commands, with activation commands nested inside.
		/// Each SIM and SMS helper builds a message, sends it through Instance and returns the
		/// reply's ResponseResult. It returns null when the command status is not Success, so null
		/// means the exchange failed, while the Result carries the service's own verdict.
		/// </summary>
		public static class SIM
		{
			#region Public Methods

			#region Lock/UnLock Device

			public static ResponseResult LockDevice(string LockCode, out BroadbandLockStatus Status)
			{
				return LockUnlock(LockCode, ProfileAction.sim_lock, out Status);
			}

			public static ResponseResult UnLockDevice(string LockCode, out BroadbandLockStatus Status)
			{
				return LockUnlock(LockCode, ProfileAction.sim_unlock, out Status);
			}

			/// <summary>
			/// Shared by LockDevice and UnLockDevice, which differ only in the action. The lock
			/// code travels as the request key. Status is null on failure, and also when the
			/// reply's Param is not a BroadbandLockStatus.
			/// </summary>
			private static ResponseResult LockUnlock(string LockCode, ProfileAction Action, out BroadbandLockStatus Status)
			{
				Status = null;
				SMApplicationMessage msg;
				if (Instance.SendRequest(LockCode, Action, out msg) == CommandStatus.Success)
				{
					Status = msg.Param as BroadbandLockStatus;
					return msg.Result;
				}
				return null;
			}
			#endregion

			#region Change Lock Code

			/// <summary>
			/// ChangeLockCode starts out as the request object, so on failure the caller gets its
			/// own codes back. On success it is replaced by the reply's Param, which becomes null
			/// if the reply carries another type.
			/// </summary>
			public static ResponseResult ChangeLockCode(string OldCode, string NewCode, out BroadbandChangeCode ChangeLockCode)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				msg.TypeId = ProfileAction.change_sim_pin.ToString();
				
				ChangeLockCode = new BroadbandChangeCode();
				ChangeLockCode.OldCode = OldCode;
				ChangeLockCode.NewCode = NewCode;
				msg.Param = ChangeLockCode;

				if (Instance.SubmitCommand(ref msg) == CommandStatus.Success)
				{
					ChangeLockCode = msg.Param as BroadbandChangeCode;
					return msg.Result;
				}
				return null;
			}

			#endregion

			#region Set SIM Pin

			/// <summary>
			/// A single command both enables or disables the PIN and supplies the PIN value to use.
			/// </summary>
			public static ResponseResult SetSIMPin(bool EnablePin, string PIN)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				BroadbandSIMPIN pin = new BroadbandSIMPIN();
				pin.Enabled = EnablePin;
				pin.PIN = PIN;
				msg.TypeId = ProfileAction.set_sim_pin.ToString();
				msg.Param = pin;

				CommandStatus status = Instance.SubmitCommand(ref msg);
				
				if (status != CommandStatus.Success)
				{
					return null;
				}
				return msg.Result;
			}

			#endregion

			#region Change Pin

			public static ResponseResult ChangePin(string OldPin, string NewPin)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				msg.TypeId = ProfileAction.change_pin.ToString();
				BroadbandChangeCode code = new BroadbandChangeCode();
				code.OldCode = OldPin;
				code.NewCode = NewPin;
				msg.Param = code;
				
				if (Instance.SubmitCommand(ref msg) != CommandStatus.Success)
				{
					return null;
				}
				return msg.Result;
			}

			#endregion

			#region Unblock SIM Pin

			/// <summary>
			/// BroadbandChangeCode is reused here: the PUK goes in OldCode and the new PIN in
			/// NewCode.
			/// </summary>
			public static ResponseResult UnblockSIMPin(string PUK, string NewPIN)
			{
				SMApplicationMessage message = new SMApplicationMessage();
				message.TypeId = ProfileAction.unblock_sim_pin.ToString();
				BroadbandChangeCode code = new BroadbandChangeCode();
				code.OldCode = PUK;
				code.NewCode = NewPIN;
				message.Param = code;
				if (Instance.SubmitCommand(ref message) != CommandStatus.Success)
				{
					return null;
				}
				return message.Result;
			}

			#endregion

			#region Enter SIM

			/// <summary>
			/// The PIN is sent as the request key of an enter_pin request.
			/// </summary>
			public static ResponseResult UnlockSIM(string PIN)
			{
				SMApplicationMessage message;
				if (Instance.SendRequest(PIN, ProfileAction.enter_pin, out message) != CommandStatus.Success)
				{
					return null;
				}
				return message.Result;
			}
			#endregion


			#region SIM Status

			/// <summary>
			/// The flag is sent as the literal key "true" or "false". Status stays null unless the
			/// status is Success and the reply's Param is a BroadbandSIMStatus.
			/// </summary>
			public static ResponseResult GetSIMStatus(bool CheckSIMCard, out BroadbandSIMStatus Status)
			{
				Status = null;;
				SMApplicationMessage msg;
				if (Instance.SendRequest(CheckSIMCard ? "true" : "false", ProfileAction.get_sim_status, out msg) == CommandStatus.Success) 
				{
					Status = msg.Param as BroadbandSIMStatus;
					return msg.Result;
				}
				return null;
			}

			#endregion

			#region SMS

			/// <summary>
			/// The validity period is always ValidityPeriod.Maximum. Callers choose only the
			/// destinations, text, source number and priority.
			/// </summary>
			public static ResponseResult SendSMS(List<string> DestinationMDNs, string SMSMessage, string SourceMDN, SMSSendPriority Priority)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				msg.TypeId = ProfileAction.send_sms.ToString();
				BroadbandSendSMS sms = new BroadbandSendSMS();
				sms.DestinationMDNs = DestinationMDNs;
				sms.Text = SMSMessage;
				sms.Proirity = Priority;
				sms.SourceMDN = SourceMDN;
				sms.ValidityPeriod = ValidityPeriod.Maximum;
				msg.Param = sms;

				if (Instance.SubmitCommand(ref msg) == CommandStatus.Success)
				{
					return msg.Result;
				}
				return null;
			}

			/// <summary>
			/// The message to delete is identified by its type, store name and ID together.
			/// </summary>
			public static ResponseResult DeleteSMS(SMSMessageType SMSType, int MessageId, string MessageStore)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				msg.TypeId = ProfileAction.delete_sms.ToString();
				BroadbandDeleteSMS sms = new BroadbandDeleteSMS();
				sms.MessageType = SMSType;
				sms.MessageStore = MessageStore;
				sms.MessageId = MessageId;
				msg.Param = sms;

				CommandStatus status = Instance.SubmitCommand(ref msg);
				if (status == CommandStatus.Success)
				{
					return msg.Result;
				}
				return null;
			}

			public static ResponseResult SetSMSMessageStatus (int MessageId, string MessageStore, SMSMessageStatus Status)
			{
				SMApplicationMessage msg = new SMApplicationMessage();
				msg.TypeId = ProfileAction.set_sms_status.ToString();
				BroadbandSMSStatus status = new BroadbandSMSStatus();
				status.MessageId = MessageId;
				status.MessageStatus = Status;
				status.MessageStore = MessageStore;
				
				msg.Param = status;
				
				if (Instance.SubmitCommand(ref msg) == CommandStatus.Success)
				{
					return msg.Result;
				}
				return null;
			}

			/// <summary>
			/// Returns only the ResponseResult; no list content is read from the reply here.
			/// </summary>
			public static ResponseResult GetSMSList()
			{
				SMApplicationMessage msg;
				if (Instance.SendRequest(null, ProfileAction.get_sms_list, out msg) == CommandStatus.Success)
				{
					return msg.Result;
				}
				return null;
			}
            #endregion

            #endregion
            /// <summary>
            /// WWAN activation helpers. ProviderXml caches the provider XML from the last
            /// successful GetActivationInfo call.
            /// </summary>
            public static class Activation
            {
                /// <summary>
                /// Sentinel value that ProviderXml treats like a missing value, so reading the
                /// property fetches again.
                /// </summary>
                public const string NotAvailableProviderXm = "auto-detect";
                private static string _providerXml;

                /// <summary>
                /// Fetches again on every read while the cached value is null, empty or the
                /// auto-detect sentinel, so a failing service is queried each time. After a failed
                /// fetch the property returns whatever value was cached before, which may be null.
                /// </summary>
                public static string ProviderXml
                {
                    get
                    {
                        if (string.IsNullOrEmpty(_providerXml) || _providerXml == NotAvailableProviderXm)
                            UpdateProviderXml();

                        return _providerXml;
                    }
                }

                /// <summary>
                /// The cache keeps its old value unless a reply exists and its code is 0.
                /// </summary>
                public static void UpdateProviderXml()
                {
                    BroadbandActivationInfo info;
                    
                    ResponseResult result = GetActivationInfo(out info);

                    if (result != null && result.code == 0)
                    {
                        _providerXml = info.ProviderXml;

                        SMTraceUtility.Info(TRACE.lufsm, "Provider Xml = " + _providerXml);
                    }
                }

                #region WWAN

                #region ActivationInfo

                /// <summary>
                /// Response is null on any failure. When the status is Success but the Param has
                /// another type, Response is null and the Result is still returned. Both failure
                /// cases are traced.
                /// </summary>
                public static ResponseResult GetActivationInfo(out BroadbandActivationInfo Response)
                {
                    Response = null;
                    SMApplicationMessage message;
                    CommandStatus status = Instance.SendRequest(null, ProfileAction.get_activation_info, out message);
                    if (status == CommandStatus.Success)
                    {
                        Response = message.Param as BroadbandActivationInfo;
                        if (Response == null)
                        {
                            SMTraceUtility.Trace(TRACE.DETAIL, "Failed to get WWAN ActivationInfo and Provider XML");
                        }
                        return message.Result;
                    }
                    else
                    {
                        SMTraceUtility.Trace(TRACE.DETAIL, "Failed to get WWAN ActivationInfo and Provider XML");
                    }
                    return null;
                }

                #endregion
                #region SetActivationInfo

                public static ResponseResult SetActivationInfo(BroadbandActivationInfo Request)
                {
                    SMApplicationMessage message = new SMApplicationMessage();
                    message.TypeId = ProfileAction.set_activation_info.ToString();
                    message.Param = Request;
                    CommandStatus status = Instance.SubmitCommand(ref message);
                    if (status == CommandStatus.Success)
                    {
                        return message.Result;
                    }
                    return null;
                }

                #endregion

                #region CheckActivationReminder
                /// <summary>
                /// The period is sent as its decimal string key, so 7 becomes "7". The return value
                /// reflects only the command status, not the service's Result.
                /// </summary>
                public static bool SuppressActivationReminder(int RemindPerion)
                {
                    CommandStatus status = Instance.SendRequest(RemindPerion.ToString(), ProfileAction.suppress_activation_reminder);

                    if (status == CommandStatus.Success)
                    {
                        return true;
                    }
                    return false;

                }

                /// <summary>
                /// Sends an empty key. true only means the check command completed with Success.
                /// </summary>
                public static bool CheckActivationReminder()
                {
                    CommandStatus status = Instance.SendRequest("", ProfileAction.check_activation_reminder);

                    if (status == CommandStatus.Success)
                    {
                        return true;
                    }
                    return false;

                }
                #endregion

                #endregion
            }
		}
        #endregion SIM Commands

		#region Diagnostics
        /// <summary>
        /// Starts and stops diagnostics runs. The data produced comes back through the
        /// DiagnosticsNotification dispatch.
        /// </summary>
        public class Diagnotics
        {
            #region RunDiagnostics
			/// <summary>
			/// The request is the single element of Params, not the Param field.
			/// </summary>
			public static ResponseResult Run(DiagnosticsData Request) 
			{
				SMApplicationMessage message = new SMApplicationMessage();
				message.TypeId = ProfileAction.run_diagnostics.ToString();
				message.Params.Add(Request);

				CommandStatus status = Instance.SubmitCommand(ref message);
				
				if (status == CommandStatus.Success)
				{
					return message.Result;
				}
				return null;
			}
			#endregion
			#region StopDiagnostics
            /// <summary>
            /// Waits up to 300000 ms, five minutes, for the reply, using the SubmitCommand overload
            /// that takes a timeout.
            /// </summary>
            public static ResponseResult Stop()
            {
                SMApplicationMessage message = SMApplicationMessage.GenerateApplicationRequest(string.Empty,ProfileAction.stop_diagnostics);
                    
                CommandStatus status = Instance.SubmitCommand(ref message, 300000);
                if (status == CommandStatus.Success)
                {
                    return message.Result;
                }
                return null;
            }
			#endregion
        }
		#endregion Diagnostics

		#region Log
		#region Status Log
        /// <summary>
        /// Log commands. Each sends a request with a null key and returns the reply's Result.
        /// </summary>
        public class Log
        {
            public static ResponseResult ClearStatusLog()
            {
                SMApplicationMessage message;
                CommandStatus status = Instance.SendRequest(null, ProfileAction.clear_status_log, out message);
                if (status == CommandStatus.Success)
                {
                    return message.Result;
                }
                return null;
            }
            #endregion

			#region Connection   Log
            public static ResponseResult ClearConnectionLog()
            {
                SMApplicationMessage message;
                CommandStatus status = Instance.SendRequest(null, ProfileAction.clear_connection_log, out message);
                if (status == CommandStatus.Success)
                {
                    return message.Result;
    }
                return null;
            }
            #endregion

            #region GetConnectionLog

            /// <summary>
            /// Unlike the other helpers, a failure returns a ResponseResult with code 1 and a text
            /// instead of null, so callers must check its code. FileName stays null unless Params
            /// is not null, in which case it is taken from the reply's Param.
            /// </summary>
            public static ResponseResult GetConnectionLog(out String FileName)
			{
                FileName = null;
				SMApplicationMessage message;

                CommandStatus status = Instance.SendRequest(null, ProfileAction.get_connection_log, out message);

				if (status == CommandStatus.Success)
				{
					if (message.Params != null)
					{
						FileName = ((ConnectionLogResponse)message.Param).FileName;
					}
					return message.Result;
				}
				return new ResponseResult { code = 1, value = "Cannot get connection log" };
			}
        }
        #endregion
        #endregion Log

        #region WwanCarrierImages

        /// <summary>
        /// Carrier firmware image commands reduced to bool results.
        /// </summary>
        public static class WwanCarrierImageInfo
        {
            /// <summary>
            /// GetParams returns null for a failed request, an empty reply or a wrong element type,
            /// so when this returns false the out list is null.
            /// </summary>
            public static bool GetCarrierImageInfoList(out List<WWANImageInfo> carrierImageInfoList)
            {
                carrierImageInfoList = Instance.GetParams<WWANImageInfo>(null, ProfileAction.get_carrierimage_info);
                if (carrierImageInfoList == null || carrierImageInfoList.Count == 0)
                    return false;
                return true;
            }

            /// <summary>
            /// True only when the change_carrierimage command ends with Success; the reply is not
            /// inspected.
            /// </summary>
            public static bool SetCarrierImage(WWANImageInfo carrierImageInfo)
            {
                if (Instance.SetParam(ProfileAction.change_carrierimage, carrierImageInfo) == CommandStatus.Success)
                    return true;

                return false;
            }

            /// <summary>
            /// False when the request fails or the reply's Param is not a WWANImageInfo, and the
            /// out value is then null.
            /// </summary>
            public static bool GetCurrentCarrierImageInfo(out WWANImageInfo carrierImageInfo)
            {
                carrierImageInfo = Instance.GetParam<WWANImageInfo>(null, ProfileAction.get_current_carrierimage);
                if (carrierImageInfo == null)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion WwanCarrierImage

	#region  Radios
    /// <summary>
    /// Radio switches and airplane mode. SetRadio and SetRadioInSmBIOS return true only when the
    /// status is Success and the Result value is exactly "OK".
    /// </summary>
    public static class Radio
    {
        public static bool SetRadio(bool Enable, TechnologyType TechType)
        {
            SMApplicationMessage message = new SMApplicationMessage();
            DeviceRadio radio = new DeviceRadio();
            radio.Enable = Enable;
            radio.TechnologyType = TechType;
            message.Param = radio;
            // TypeId is a literal string, not a ProfileAction name. The SMBIOS variant below
            // differs only in this string.
            message.TypeId = "DeviceRadio";
            CommandStatus status = Instance.SubmitCommand(ref message);
            if (status != CommandStatus.Success)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive, so a value such as "ok" counts as
            // failure.
            if (message.Result == null || message.Result.value != "OK")
            {
                return false;
            }
            return true;
        }

        //Radio Management For Gobi Devices
        public static bool SetRadioInSmBIOS(bool enable, TechnologyType techType)
        {
            SMApplicationMessage message = new SMApplicationMessage();
            DeviceRadio radio = new DeviceRadio();
            radio.Enable = enable;
            radio.TechnologyType = techType;
            message.Param = radio;
            message.TypeId = "DeviceRadioSMBIOS";
            CommandStatus status = Instance.SubmitCommand(ref message);
            if (status != CommandStatus.Success)
            {
                return false;
            }
            if (message.Result == null || message.Result.value != "OK")
            {
                return false;
            }
            return true;
        }

        #region AirplaneMode
        /// <summary>
        /// AirplaneModeChanged is raised locally with the requested value whenever the status is
        /// Success. This happens before the Result is returned and whatever code it holds. Response
        /// stays null if the reply's Param has another type.
        /// </summary>
        public static ResponseResult SetAirplaneMode(bool Enabled, out AirplaneModeResponse Response)
        {
            Response = null;
            // A request message is needed because the on/off flag travels as its Key, "true" or
            // "false".
            SMApplicationMessage message = new SMApplicationRequest();
            message.TypeId = ProfileAction.set_airplane_mode.ToString();
            ((SMApplicationRequest)message).Key = Enabled ? "true" : "false";
            CommandStatus status = Instance.SubmitCommand(ref message);
            if (status == CommandStatus.Success)
            {
                if (message.Param is AirplaneModeResponse)
                {
                    Response = message.Param as AirplaneModeResponse;
                }
                OnAirplaneModeChanged(Enabled);
                return message.Result;
            }
            return null;
        }

        /// <summary>
        /// The key is the fixed string "get". A Result is returned only when the status is Success.
        /// </summary>
        public static ResponseResult GetAirplaneMode(out AirplaneModeResponse Response)
        {
            Response = null;
            SMApplicationMessage message = new SMApplicationRequest();
            message.TypeId = ProfileAction.get_airplane_mode.ToString();
            ((SMApplicationRequest)message).Key = "get";
            CommandStatus status = Instance.SubmitCommand(ref message);
            
            if (status == CommandStatus.Success)
			{
                if (message.Param is AirplaneModeResponse)
                {
                    Response = message.Param as AirplaneModeResponse;
                }
			    return message.Result;
			}
			return null;
		}
        
        /// <summary>
        /// Public, so other code can announce a change. Reading Instance here creates the singleton
        /// if none exists yet, and the event is raised with that object as sender.
        /// </summary>
        public static void OnAirplaneModeChanged(bool Enabled)
        {
            if (Instance.AirplaneModeChanged != null)
			{
                Instance.AirplaneModeChanged(Instance, new AirplaneModeEventArgs(Enabled));
			}
                }
                #endregion
            }
            #endregion Radios

		#endregion Other Methods
    }
}
