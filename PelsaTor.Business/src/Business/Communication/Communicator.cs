/*
 * Runs request/response commands and fans out notifications over a transport that derived classes
 * supply through SendMessage. Execute stamps the outgoing message with this process's client ID,
 * user name and time. It registers a wait handle under the key TypeId + CommandToken, sends the
 * message, then blocks until a response, the global stop signal or the timeout. Incoming messages
 * go through the private MessageReceived event, which the constructor points at
 * ProcessReceivedMessage. Notifications are dispatched to subscribers by MessageType; responses
 * carrying this client ID are buffered by key and their waiting handle is signalled. Repeated
 * timeouts first request a service restart and later report a service failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PelsaTor.Business.Controllers;
using PelsaTor.Business.Properties;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Communication
{
    /// <summary>
    /// Derived classes implement SendMessage and push inbound messages through
    /// InvokeMessageReceived. StartCommunication must run before Execute, because Execute returns
    /// null while the communicator is disabled.
    /// </summary>
    internal abstract class Communicator
    {
        #region Fields (11)

        /*
         * A Client ID of the format MachineName|SessionID|ProcessID is needed because there can be two different instances
         * of the communicator in the app (the distributed receiver in the service is a client, too) and they need to
         * figure out where to send the messages.
         */
        private readonly string _clientId;

        // Buffer of all the unhandled response messages by their response ID
        private readonly Dictionary<string, SMApplicationMessage> _responseMessageDictionary;

        // Current command timeout
        private readonly int _commandTimeout;

        // Collection of responce wait handles by their response IDs
        private readonly Dictionary<string, AutoResetEvent> _responceWaitHandleDictionary;

        /// <summary>
        /// Only used inside the lock on _responceWaitHandleDictionary in CreateResponceWaitHandle,
        /// so calls to the non-thread-safe Random are serialized.
        /// </summary>
        private readonly Random _randomNumberGenerator;

        // Username associated with the command
        private readonly string _username;

        // (Subscriber - Notification ID) mapping
        private readonly Dictionary<MessageType, List<ISubscriber>> _notificationList;

        // Flag to disable communicator during communicator shutdown
        protected bool _enabled;

        // Nonresponded commands count (reset with every successful response)
        private int _nonRespondedCommandCount;

        // Flag to avoid nested process
        private bool _serviceIsRestarting;

        /// <summary>
        /// Also serves as the lock object that guards subscriber registration in Accept and the
        /// notification dispatch loop in ProcessReceivedMessage.
        /// </summary>
        protected List<ISubscriber> _subscribers;

        #endregion Fields

        #region Delegates and Events (6)

        // Events (5) 

        private GenericEventHandler<bool> ServiceStatusChangedEvent;

        /// <summary>
        /// Synchronized accessors lock on this instance. RestartService raises the event with false
        /// when a command times out and no restart is already pending.
        /// </summary>
        internal event GenericEventHandler<bool> ServiceStatusChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.ServiceStatusChangedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.ServiceStatusChangedEvent -= value;
            }
        }

        private EventHandler<CommunicationExceptionEventArgs> CommunicationErrorEvent;
        internal event EventHandler<CommunicationExceptionEventArgs> CommunicationError
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.CommunicationErrorEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.CommunicationErrorEvent -= value;
            }
        }


        /// <summary>
        /// When this event has no handlers, ReportServiceFailure falls back to raising
        /// CommunicationError, which also stops the communicator.
        /// </summary>
        private GenericEventHandler<string> _serviceFailure;

        internal event GenericEventHandler<string> ServiceFailure
        {
            add
            {
                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[{0}]: Added subscriber to ServiceFailure event.", GetType().Name));
                _serviceFailure += value;
            }
            remove
            {
                _serviceFailure -= value;
            }
        }

        /// <summary>
        /// Signature used for messages after they have been deserialized from the transport.
        /// </summary>
        protected internal delegate void MessageReceivedHandler(SMApplicationMessage message);

        private MessageReceivedHandler MessageReceivedEvent;
        /// <summary>
        /// Private on purpose: it holds whatever single handler RedirectMessageReceivedCallback
        /// installed, which is ProcessReceivedMessage after construction.
        /// </summary>
        private event MessageReceivedHandler MessageReceived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.MessageReceivedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.MessageReceivedEvent -= value;
            }
        }

        /// <summary>
        /// Protected field so derived classes can raise it; nothing in this class raises it.
        /// </summary>
        protected EventHandler _connected;
        internal event EventHandler Connected
        {
            add
            {
                _connected += value;
            }
            remove
            {
                _connected -= value;
            }
        }
        #endregion Delegates and Events

        #region Constructors (1)

        /// <summary>
        /// Sets up the identity stamped on every command and the empty lookup tables. It leaves the
        /// communicator disabled until StartCommunication is called.
        /// </summary>
        internal Communicator()
        {
            // Generate a client ID
            Process currentProcess = Process.GetCurrentProcess();
            // Example: machine "HOST", session 1, process 4321 gives "HOST|1|4321".
            // ProcessReceivedMessage compares responses against this exact string.
            this._clientId = string.Format("{0}|{1}|{2}", Environment.MachineName, currentProcess.SessionId, currentProcess.Id);

            this._username = Environment.UserName;

            // Starts as true, so a timeout in Execute does not call RestartService while this
            // stays set; this class never clears it.
            this._serviceIsRestarting = true;

            this._nonRespondedCommandCount = 0;
            // Milliseconds; Execute uses it whenever a negative timeout is passed.
            this._commandTimeout = Settings.Default.CommandTimeoutMSec;

            this._randomNumberGenerator = new Random();

            this._responceWaitHandleDictionary = new Dictionary<string, AutoResetEvent>();
            this._responseMessageDictionary = new Dictionary<string, SMApplicationMessage>();

            this._subscribers = new List<ISubscriber>();
            this._notificationList = new Dictionary<MessageType, List<ISubscriber>>();

            this._enabled = false;

            // Replaces any existing handler so that every inbound message goes through
            // ProcessReceivedMessage.
            this.RedirectMessageReceivedCallback(ProcessReceivedMessage);
            SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator() init finished!");
        }

        #endregion Constructors

        #region Properties (1)

        internal bool IsRunning { get { return this._enabled; } }

        #endregion Properties

        #region Methods (21)

        /// <summary>
        /// Execute treats any exception thrown here as a failed send: it removes the pending wait
        /// handle and returns null.
        /// </summary>
        protected internal abstract void SendMessage(SMApplicationMessage message);

        /// <summary>
        /// Called while _subscribers is locked, once per subscriber registered for the
        /// notification's type.
        /// </summary>
        protected virtual void NotifySubscriberWithIncommingMessage(ISubscriber targetSubscriber, SMApplicationMessage incommingMessage)
        {
            targetSubscriber.Notify(incommingMessage);
        }

        /// <summary>
        /// Stops first, which sets the global stop signal, so every Execute blocked in WaitAny
        /// returns null before the error handlers run.
        /// </summary>
        protected void InvokeCommunicationError(object sender, CommunicationExceptionEventArgs e)
        {
            StopCommunication();

            if (CommunicationErrorEvent != null)
                CommunicationErrorEvent(sender, e);
        }

		/// <summary>
		/// An exception thrown by the handler is passed to
		/// Manager.RethrowExceptionInApplicationThread instead of propagating back to the caller,
		/// which is the transport's receive path.
		/// </summary>
		protected void InvokeMessageReceived(SMApplicationMessage message)
		{
			try
			{
				if (MessageReceivedEvent != null)
					MessageReceivedEvent(message);
			}
			catch (Exception ex)
			{
				Manager.RethrowExceptionInApplicationThread(ex);
			}
		}

        /// <summary>
        /// Removes every registered handler one by one, then installs the target, so at most this
        /// one handler remains. Passing null leaves none, and inbound messages are then dropped.
        /// </summary>
        protected internal void RedirectMessageReceivedCallback(MessageReceivedHandler targetHandler)
        {
            if (MessageReceivedEvent != null)
            {
                Delegate[] registeredInvocationList = MessageReceivedEvent.GetInvocationList();

                foreach (Delegate invocationItem in registeredInvocationList)
                    MessageReceivedEvent -= (MessageReceivedHandler)invocationItem;
            }

            if (targetHandler != null)
                MessageReceivedEvent += targetHandler;
        }

        /// <summary>
        /// -1 selects the configured CommandTimeoutMSec.
        /// </summary>
        internal SMApplicationMessage Execute(SMApplicationMessage message)
        {
            return Execute(message, -1);

        }

        /// <summary>
        /// Returns the response message, or null when disabled, when sending throws, on the global
        /// stop signal, on timeout, or when the handle was signalled without a buffered response.
        /// </summary>
        internal SMApplicationMessage Execute(SMApplicationMessage message, int timeoutInterval)
        {
            if (!this._enabled)
                return null;

            // Any negative value, not just -1, falls back to the configured timeout; 0 makes
            // WaitAny poll without waiting.
            if (timeoutInterval < 0)
                timeoutInterval = this._commandTimeout;

            message.ClientID = this._clientId;
            message.Timestamp = DateTime.Now;
            message.Username = this._username;

            // Must run before SendMessage. It assigns the CommandToken the responder echoes back,
            // and it registers the handle so a response arriving before WaitAny still finds it.
            // AutoResetEvent keeps that early signal until the wait consumes it.
            AutoResetEvent responceWaitHandle = CreateResponceWaitHandle(message);
            // Example: TypeId "X" with token "123" gives the key "X123". ProcessReceivedResponce
            // builds the same key from the response.
            string messageKey = message.TypeId + message.CommandToken;

            SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Submitting command: " + messageKey);

            try
            {
                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: Execute -> Starting SendMessage. MessageKey='{0}', Time='{1}'",
                    messageKey,
                    DateTime.Now.ToString("o")
                    ));

                SendMessage(message);

                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: Execute -> Finished SendMessage. MessageKey='{0}', Time='{1}'",
                    messageKey,
                    DateTime.Now.ToString("o")
                    ));
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(SMTraceCatType.Warning, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator.Execute() execution failed!");
                SMTraceUtility.Trace(SMTraceCatType.Warning, ex);

                KillResponceWaitHandle(messageKey);
                return null;
            }

            // WaitAny returns the lowest index when both handles are signalled, so a stop signal
            // wins over a response that arrives at the same moment.
            var waitHandles = new WaitHandle[2];
            waitHandles[0] = ThreadingHelper.GlobalStopEvent;
            waitHandles[1] = responceWaitHandle;

            SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: Execute -> Starting count for timeout. MessageKey='{0}', Time='{1}'",
                    messageKey,
                    DateTime.Now.ToString("o")
                    ));

            // Wait for command to be completed
            int index = WaitHandle.WaitAny(waitHandles, timeoutInterval);

            // Communicator should be stopped
            if (index == 0)
            {
                KillResponceWaitHandle(messageKey);
                return null;
            }

            // Response received
            if (index == 1)
            {
                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: Execute -> Response received. MessageKey='{0}', Time='{1}'",
                    messageKey,
                    DateTime.Now.ToString("o")
                    ));

                // Removing the handle first means a late duplicate response finds no handle and is
                // dropped instead of being buffered.
                KillResponceWaitHandle(messageKey);
                // Any response resets the consecutive-timeout streak.
                _nonRespondedCommandCount = 0;

                // Can still be null when the handle was signalled by ResetRequestWaitHandle after
                // a processing error, since nothing was buffered then.
                message = ExtractResponceMessage(messageKey);

                if (message != null)
                    SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Received response to command: " + messageKey);
            }
            else //Timeout occured
            {

                SMTraceUtility.Info(SMTraceCatType.Info, string.Format("[Communicator] :: Execute -> Message TIMEOUT. MessageKey='{0}', Time='{1}', Threads count: {2}",
                  messageKey,
                  DateTime.Now.ToString("o"),
                  Process.GetCurrentProcess().Threads.Count
                  ));

                // Removing the handle makes a response that arrives later get discarded by
                // ProcessReceivedResponce.
                KillResponceWaitHandle(messageKey);

                var trace = "Command Timeout: " + Settings.Default.CommandTimeoutSec + " seconds" + Environment.NewLine
                            + "Message Key: " + messageKey;

                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + trace);

                // Counts consecutive timeouts. Only a received response resets it, so once it
                // reaches 15 every further timeout reports a failure.
                _nonRespondedCommandCount++;

                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + string.Format("Non responded commands count = {0}", _nonRespondedCommandCount));

                // Example: timeouts 1 to 14 may request a restart, subject to the
                // _serviceIsRestarting guard; timeout 15 and each later one call
                // ReportServiceFailure.
                if (_nonRespondedCommandCount < 15)
                {
                    if (!_serviceIsRestarting)
                        RestartService();
                }
                else
                    ReportServiceFailure("Service is not responding to commands");

                message = null;
            }

            return message;
        }

        /// <summary>
        /// Ignores null and already registered subscribers. Otherwise it adds the subscriber to the
        /// list for each MessageType in its NotifyList, creating lists on first use. A type listed
        /// twice in NotifyList adds the subscriber twice, so it is notified twice.
        /// </summary>
        internal virtual void Accept(ISubscriber subscriber)
        {
            if (subscriber == null || _subscribers.Contains(subscriber))
                return;
            lock (this._subscribers)
            {
                _subscribers.Add(subscriber);

                if (subscriber.NotifyList != null)
                {
                    foreach (MessageType notification in subscriber.NotifyList)
                    {
                        if (!_notificationList.ContainsKey(notification))
                            this._notificationList.Add(notification, new List<ISubscriber>());
                        this._notificationList[notification].Add(subscriber);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Accept, this skips pairs that already exist and does not add the subscriber to
        /// _subscribers. A subscriber registered only here still receives these notification types.
        /// </summary>
        internal void ExtendSubscriberNotifications(ISubscriber subscriber, List<MessageType> notifications)
        {
            if (notifications == null || subscriber == null)
                return;
            foreach (var notification in notifications)
            {
                if (!_notificationList.ContainsKey(notification))
                    this._notificationList.Add(notification, new List<ISubscriber>());
                if (!this._notificationList[notification].Contains(subscriber))
                    this._notificationList[notification].Add(subscriber);
            }
        }

        /// <summary>
        /// The global stop event is reset before enabling, so a stop signal left from an earlier
        /// StopCommunication does not cancel the new Execute waits at once.
        /// </summary>
        internal virtual void StartCommunication()
        {
            ThreadingHelper.ResetGlobalStopWaitHandle();
            _enabled = true;
			SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator.StartCommunication() executed!");
        }

        /// <summary>
        /// Repeated calls do nothing. The global stop signal wakes every blocked Execute, and each
        /// of them returns null.
        /// </summary>
        internal virtual void StopCommunication()
        {
            if (!_enabled)
                return;

            _enabled = false;
            ThreadingHelper.SendGlobalStopSignal();

			SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator.StopCommunication() executed!");
        }

		/// <summary>
		/// Handles every inbound message. Notifications go to the subscribers registered for their
		/// type; responses for this client wake the waiting Execute call. Exceptions are never
		/// thrown back to the transport.
		/// </summary>
		protected void ProcessReceivedMessage(SMApplicationMessage message)
		{
			try
			{
				SMTraceUtility.Info(SMTraceCatType.All, "@@@@@@ message.TypeId=" + message.TypeId);

				if (message.IsNotification)
				{
					// Case-insensitive parse of TypeId. A TypeId that is not a MessageType name
					// throws and is handled by the catch below.
					MessageType notificationId = (MessageType)Enum.Parse(typeof(MessageType), message.TypeId, true);

					if (!_notificationList.ContainsKey(notificationId))
					{
						SMTraceUtility.Info(SMTraceCatType.All, "@@@@@@ Ignored @@@@@@");
						return;
					}

					SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" 
						+ "Got notification..." + "\t" + message.TypeId);

					// Notifications of a registered type are still dropped while the communicator
					// is disabled.
					if (_enabled)
					{
						// Notifying all subscribers
						lock (this._subscribers)
						{
							foreach (ISubscriber subscriber in _notificationList[notificationId])
								NotifySubscriberWithIncommingMessage(subscriber, message);
						}
						SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t"
							+ "Notification Processed..." + "\t" + message.TypeId);
					}
					else
					{
						SMTraceUtility.Info(SMTraceCatType.Notification, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t"
							+ "Notification was NOT Processed, because of communicator was stoped! " + message.TypeId);
					}
				}
				else
				{
					// Responses addressed to another communicator instance, for example another
					// process sharing the channel, carry a different client ID and are skipped.
					if (message.ClientID != _clientId)
						return;

					SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t"
						+ "Got response... " + "\t" + message.TypeId + message.CommandToken);

					ProcessReceivedResponce(message);

					SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t"
						+ "Response Processed... " + "\t" + message.TypeId + message.CommandToken);
				}
			}
			catch (Exception ex)
			{
				// All exceptions are routed to the main application thread for handling
				Manager.RethrowExceptionInApplicationThread(ex);
				// Signals the handle of a pending command with this key so its Execute wakes
				// early. Execute finds no buffered response and returns null.
				ResetRequestWaitHandle(message);

				SMTraceUtility.Info(SMTraceCatType.Warning, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator.ProcessReceivedMessage() execution failed!");
				SMTraceUtility.Trace(SMTraceCatType.Warning, ex);
			}
		}

        /// <summary>
        /// Stores the response before setting the handle, so the woken Execute can pick it up with
        /// ExtractResponceMessage.
        /// </summary>
        private void ProcessReceivedResponce(SMApplicationMessage message)
        {
            string messageKey = message.TypeId + message.CommandToken;

            SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: ProcessReceivedResponce -> Getting response WaitHandle. MessageKey='{0}', Time='{1}'", messageKey, DateTime.Now.ToString("o")));

            AutoResetEvent responceWaitHandle = GetResponceWaitHandle(messageKey);

            // No handle means Execute already timed out, hit the stop signal or failed to send and
            // removed it, so the late response is discarded.
            if (responceWaitHandle == null)
            {
                string trace = "Cannot find Wait Handle for Request ID: " + messageKey + ". It might have been removed due to timeout.";

                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + trace);
            }
            else
            {
                AddResponceMessage(message);

                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[Communicator] :: ProcessReceivedResponce -> Signalling response WaitHandle. MessageKey='{0}', Time='{1}'", messageKey, DateTime.Now.ToString("o")));

                // If Set reports failure, the buffered response is taken back out and the handle
                // is removed, leaving no leftover entries for this key.
                if (!responceWaitHandle.Set())
                {
                    string trace = "Failed to release Wait Handle for Wait ID: " + messageKey;

                    SMTraceUtility.Trace(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + trace);

                    ExtractResponceMessage(messageKey);
                    KillResponceWaitHandle(messageKey);
                }
            }
        }

        /// <summary>
        /// Signals and then closes the pending handle for the message's key. Any error is traced
        /// and swallowed so the caller's own catch block completes.
        /// </summary>
        private void ResetRequestWaitHandle(SMApplicationMessage message)
        {
            AutoResetEvent responceHandle = null;

            try
            {
                string messageKey = message.TypeId + message.CommandToken;

                responceHandle = GetResponceWaitHandle(messageKey);

                if (responceHandle != null)
                {
                    responceHandle.Set();
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Communicator.ResetRequestWaitHandle() execution failed!");
                SMTraceUtility.Trace(SMTraceCatType.Warning, ex);
            }
            finally
            {
                if (responceHandle != null)
                {
                    responceHandle.Close();
                }
            }
        }

        /*
         * Generates next responce waithandle by generating subsequent pseudo
         * random numbers until a unique number is found. The random number is used
         * as a command token for the command (message) and the waithandle is added to the collection of responce waithandles.
         */
        private AutoResetEvent CreateResponceWaitHandle(SMApplicationMessage message)
        {
            // The lock keeps key generation and insertion atomic across threads sending at the
            // same time, and serializes Random.
            lock (this._responceWaitHandleDictionary)
            {
                // Find subsequent randoms until no StateSensorRequestID with this random can be found
                AutoResetEvent responceHandle;
                string newCommandToken, newResponceID;
                do
                {
                    // Yields 0 to int.MaxValue - 1 as a decimal string. The loop retries until
                    // TypeId + token is not already pending.
                    newCommandToken = _randomNumberGenerator.Next(int.MaxValue).ToString();
                    newResponceID = message.TypeId + newCommandToken;
                }
                while (_responceWaitHandleDictionary.ContainsKey(newResponceID));

                message.CommandToken = newCommandToken;

                responceHandle = new AutoResetEvent(false);
                _responceWaitHandleDictionary.Add(newResponceID, responceHandle);

                return responceHandle;
            }
        }

        /// <summary>
        /// Closes and removes the handle for the key. A missing key is only traced, which happens
        /// when another path has already removed it.
        /// </summary>
        private void KillResponceWaitHandle(string messageKey)
        {
            lock (this._responceWaitHandleDictionary)
            {
                if (_responceWaitHandleDictionary.ContainsKey(messageKey))
                {
                    try
                    {
                        _responceWaitHandleDictionary[messageKey].Close();
                    }
                    catch (Exception ex)
                    {
                        SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "Can't close ResponceWaitHandle!");
                        SMTraceUtility.Trace(SMTraceCatType.Warning, ex);
                    }
                    _responceWaitHandleDictionary.Remove(messageKey);
                }
                else
                {
                    string notFoundWaitHandleInDictionaryTrace = "Already utilized ResponceWaitHandle wasn't found in collection on removing : " + messageKey;

                    SMTraceUtility.Trace(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + notFoundWaitHandleInDictionaryTrace);
                }
            }
        }

        /// <summary>
        /// Returns null when no command with this key is pending.
        /// </summary>
        private AutoResetEvent GetResponceWaitHandle(string messageKey)
        {
            lock (this._responceWaitHandleDictionary)
            {
                if (_responceWaitHandleDictionary.ContainsKey(messageKey))
                    return _responceWaitHandleDictionary[messageKey];

                return null;
            }
        }

        // Adds responce message to an internal collection, so that the sender can pick it up when it wakes up
        private void AddResponceMessage(SMApplicationMessage message)
        {
            lock (this._responseMessageDictionary)
            {
                string messageKey = message.TypeId + message.CommandToken;

                // A response already buffered under the same key is replaced by the newer one.
                if (_responseMessageDictionary.ContainsKey(messageKey))
                {
                    _responseMessageDictionary.Remove(messageKey);

                    var trace = "Probably duplicate Responce, because of unprocessed message is present in ResponseMessageDictionary for Request ID: " + messageKey;

                    SMTraceUtility.Trace(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + trace);
                }

                _responseMessageDictionary.Add(messageKey, message);
            }
        }

        // Retrieve responce based on request ID and remove it from an internal collection
        private SMApplicationMessage ExtractResponceMessage(string messageKey)
        {
            // Returns the buffered response once and removes it, so a second extract for the same
            // key returns null.
            lock (this._responseMessageDictionary)
            {
                if (_responseMessageDictionary.ContainsKey(messageKey))
                {
                    SMApplicationMessage responceMessage = _responseMessageDictionary[messageKey];
                    _responseMessageDictionary.Remove(messageKey);
                    return responceMessage;
                }
                string trace = "Missing response message: " + messageKey;

                SMTraceUtility.Trace(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + trace);

                return null;
            }
        }

        /// <summary>
        /// Raises ServiceStatusChanged with false only when no restart is pending and a handler
        /// exists. It sets the flag so later timeouts do not raise it again.
        /// </summary>
        private void RestartService()
        {
            if (!_serviceIsRestarting && ServiceStatusChangedEvent != null)
            {
                _serviceIsRestarting = true;
                ServiceStatusChangedEvent(this, new GenericEventArgs<bool>(false));
            }
        }

        /// <summary>
        /// Prefers the ServiceFailure handlers. Without any, it raises CommunicationError with a
        /// SocketException, which also stops the communicator.
        /// </summary>
        private void ReportServiceFailure(string failureReason)
        {
            SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + string.Format("Service Failure: {0}", failureReason));

            if (_serviceFailure != null)
                _serviceFailure(this, new GenericEventArgs<string>(failureReason));
            else
            {
                InvokeCommunicationError(this, new CommunicationExceptionEventArgs(new System.Net.Sockets.SocketException()));
                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "There is no subscribers for ServiceFailure event. Throwing ApplicationException.");
            }
        }

        #endregion Methods
    }
}
