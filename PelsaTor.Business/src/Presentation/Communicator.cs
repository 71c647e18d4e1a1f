/*
 * Runs a blocking request/response exchange over a transport that subclasses supply. Execute
 * stamps a message with this process's identity and registers a send handle and a response handle,
 * both keyed by TypeId plus CommandToken. It hands the message to SendMessage, then waits first
 * for the send callback and then for the matching reply. Incoming messages reach
 * ProcessReceivedMessage through the MessageReceived event: notifications fan out to subscribers
 * while communication is enabled, and replies addressed to this client are stored and their
 * waiting handle is signalled. Three dictionaries, each locked on itself, hold the state that the
 * calling thread and the receiving thread share. Consecutive send or reply timeouts are counted,
 * and the third in a row raises an exception or a service failure report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Presentation.Properties;

namespace PelsaTor.Presentation
{
	internal abstract class Communicator
	{
        #region event handler definition

        public delegate void MessageSentDelegate(SMApplicationMessage message);

		protected internal delegate void MessageReceivedHandler(SMApplicationMessage message);

		#endregion
		/// <summary>
		/// Fixed wait for the send callback in milliseconds (200 000 ms), applied whatever
		/// timeoutInterval Execute is given.
		/// </summary>
		private const int SEND_TIMEOUT = 200 * 1000; // default send timeout 200 seconds

		#region private members

		/// <summary>
		/// Built as "machine|session|pid", for example "HOST|1|4242"; it is stamped on each
		/// outgoing message and compared with each incoming reply, so replies meant for another
		/// process are ignored.
		/// </summary>
		private readonly string _clientId;
		/// <summary>
		/// Replies stored by the receiving thread under TypeId+CommandToken until the waiting
		/// Execute call removes them.
		/// </summary>
		private readonly Dictionary<string, SMApplicationMessage> _responseMessageDictionary;
		private readonly int _commandTimeout;
		/// <summary>
		/// Response handles keyed like the reply dictionary; Execute waits on them and
		/// ProcessReceivedResponce signals them.
		/// </summary>
		private readonly Dictionary<string, AutoResetEvent> _responceWaitHandleDictionary;
		/// <summary>
		/// Send handles under the same key; OnMessageSent signals them once the transport reports
		/// the message as sent.
		/// </summary>
		private readonly Dictionary<string, AutoResetEvent> _sendWaitHandleDictionary;
		private readonly Random _randomNumberGenerator;
		private readonly string _username;

		protected bool _enabled;
		/// <summary>
		/// Count of consecutive reply timeouts; a received reply resets it to zero.
		/// </summary>
		private int _nonRespondedCommandCount;
        /// <summary>
        /// Count of consecutive send timeouts; a completed send resets it to zero.
        /// </summary>
        private int _nonSentCommandCount;
         /// <summary>
         /// Starts true, and RestartService acts only while it is false.
         /// </summary>
         private bool _serviceIsRestarting;
		/// <summary>
		/// Guarded by locking the list itself, both when adding and while notifying.
		/// </summary>
		protected List<ISubscriber>	_subscribers;

		#endregion

		#region public members

        internal event GenericEventHandler<bool> ServiceStatusChanged;
		internal event EventHandler<CommunicationExceptionEventArgs> CommunicationError;
        internal event GenericEventHandler<string> ServiceFailure;
		private event MessageReceivedHandler MessageReceived;
		/// <summary>
		/// Protected so subclasses can raise it directly; the Connected event below only forwards
		/// add and remove to it.
		/// </summary>
		protected EventHandler _connected;

		internal event EventHandler Connected
		{
			add { _connected += value; }
			remove { _connected -= value; }
		}

		#endregion

		#region constructor

		internal Communicator()
		{
			var process = Process.GetCurrentProcess();
			_clientId = String.Format("{0}|{1}|{2}", Environment.MachineName, process.SessionId, process.Id);
			_username = Environment.UserName;
            _serviceIsRestarting = true;
            _nonRespondedCommandCount = 0;
			_commandTimeout = Settings.Default.CommandTimeoutMSec;
			_randomNumberGenerator = new Random();
			_responceWaitHandleDictionary = new Dictionary<string, AutoResetEvent>();
			_sendWaitHandleDictionary = new Dictionary<string, AutoResetEvent>();
			_responseMessageDictionary = new Dictionary<string, SMApplicationMessage>();
			_subscribers = new List<ISubscriber>();
			_enabled = false;
			// Makes ProcessReceivedMessage the only MessageReceived handler, so every message
			// raised through InvokeMessageReceived reaches the subscriber and wait-handle logic.
			RedirectMessageReceivedCallback(ProcessReceivedMessage);
			SMTraceUtility.Info(1,
                string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "Communicator() init finished!"));

		}

		#endregion

		#region properties

		internal bool IsRunning
		{
			get { return _enabled; }
		}

		#endregion

		#region notification stuff

		protected virtual void NotifySubscriberWithIncommingMessage(ISubscriber targetSubscriber, SMApplicationMessage incommingMessage)
		{
			targetSubscriber.Notify(incommingMessage);
		}

		#endregion

		#region communication stuff

		protected void InvokeCommunicationError(object sender, CommunicationExceptionEventArgs e)
		{
			if (CommunicationError != null)
				CommunicationError.Invoke(sender, e);
		}

		protected void InvokeMessageReceived(SMApplicationMessage message)
		{
			if (MessageReceived != null)
				MessageReceived.Invoke(message);
		}

		/// <summary>
		/// Removes every current handler before adding the target, so at most one handler stays
		/// attached; passing null leaves the event empty.
		/// </summary>
		protected internal void RedirectMessageReceivedCallback(MessageReceivedHandler targetHandler)
		{
			if (MessageReceived != null)
			{
                Delegate[] invocationList = MessageReceived.GetInvocationList();
				foreach (var d in invocationList)
				{
					MessageReceived -= (MessageReceivedHandler) d;
				}
			}

			if (targetHandler != null)
				MessageReceived += targetHandler;
		}


		internal SMApplicationMessage Execute(SMApplicationMessage message)
		{
			// A negative interval tells the overload below to use the configured
			// CommandTimeoutMSec.
			return Execute(message, -1);
		}

		internal SMApplicationMessage Execute(SMApplicationMessage message, int timeoutInterval)
		{

            if (timeoutInterval < 0)
				timeoutInterval = _commandTimeout;

			// ClientID has to be set before sending, because ProcessReceivedMessage drops replies
			// whose ClientID differs from _clientId.
			message.ClientID = _clientId;
			message.Timestamp = DateTime.Now;
			message.Username = _username;
			// The response handle is registered before sending, so a fast reply still finds it.
			// This call also picks a random CommandToken when the message has none, and
			// CreateSendWaitHandle then reuses that token.
			var responceWaitHandle = CreateResponceWaitHandle(message);
			var sendWaitHandle = CreateSendWaitHandle(message);
			// Computed only after the handles exist, because the token may have just been
			// assigned; TypeId "Ping" with token "12345" gives "Ping12345".
			var key = message.TypeId + message.CommandToken;

			SMTraceUtility.Info(1, "Sending Message " + key);

			//send the message
			try
			{
                // OnMessageSent is passed as the callback so the transport can signal the send
                // handle after delivery.
                SendMessage(message, OnMessageSent);
			}
			catch (Exception ex)
			{
				//log trace the exception
				SMTraceUtility.Trace(0,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException:\t{2}",
					this.GetType().Name, "Communicator.Execute() execution failed!", SMTraceUtility.FormatException(ex)));
				// Both the response handle and the send handle are removed here.
				KillResponceWaitHandle(key);
				KillSendWaitHandle(key);
				// Any exception from SendMessage ends the call with null once both handles are
				// removed.
				return null;
			}

			//wait for send to complete
			if (sendWaitHandle.WaitOne(SEND_TIMEOUT, false))
			{
				//remove the send wait handle
				KillSendWaitHandle(key);
				// A completed send clears the run of send timeouts.
				_nonSentCommandCount = 0;
			}
			else //SendWaitHandle timed out
			{
				KillSendWaitHandle(key);
				string exceptionMessage = "Communicator :: Execute. Message is not sent in time. Timeout: " + timeoutInterval + " seconds" + Environment.NewLine + "Command Token: " +
					message.CommandToken + "MessageKey: " + key;
				SMTraceUtility.Info(0,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				// A single send timeout does not abort: execution still falls through to wait for
				// the reply. On the third consecutive one, the response handle is removed and
				// Execute throws.
				_nonSentCommandCount++;
				if (_nonSentCommandCount >= 3)
				{
					KillResponceWaitHandle(key);
					throw new ApplicationException(exceptionMessage);
				}
			}

			//wait for the responce
			if (responceWaitHandle.WaitOne(timeoutInterval, false))
			{
				SMTraceUtility.Info(1, "Recvied Message Response For " + key);
				//remove the responce wait handle
				KillResponceWaitHandle(key);
				_nonRespondedCommandCount = 0;
				//get responce message
				message = ExtractResponceMessage(key);
			}
			else //ResponceWaitHandle timed out
			{
				KillResponceWaitHandle(key);
				string exceptionMessage = "Communicator :: Execute. Response is not received in time. Command Timeout: " +
					Settings.Default.CommandTimeoutSec + " seconds" + Environment.NewLine + "Command Token: " +
					message.CommandToken + "MessageKey: " + key;

				//log trace the exception
				SMTraceUtility.Info(0,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));

				// On the third consecutive reply timeout ReportServiceFailure runs, and it throws
				// out of Execute when no ServiceFailure handler is attached.
				_nonRespondedCommandCount++;
				if (_nonRespondedCommandCount >= 3)
				{
					ReportServiceFailure("Service is not responding to commands");
				}
                else if (!_serviceIsRestarting)
                {
                    RestartService();
                }
				// Any reply timeout makes Execute return null.
				message = null;
			}
			return message;
		}

		#region MessageSent callback

		/// <summary>
		/// Called by the transport after delivery. It rebuilds the key from the message, and an
		/// absent handle means Execute already gave up and removed it.
		/// </summary>
		private void OnMessageSent(SMApplicationMessage message)
		{
			string key = message.TypeId + message.CommandToken;
			var wh = GetSendWaitHandle(key);
			if (wh == null)
			{
				string exceptionMessage = "Cannot find Wait Handle for Sending ID: " + key + ". It might have been removed due to timeout.";
				//log trace the exception
				SMTraceUtility.Trace(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				return;
			}

			//set the wait handle
			if (!wh.Set())
			{
				string exceptionMessage = "Failed to release Wait Handle for Wait ID: " + key;
				//log trace the exception
				SMTraceUtility.Trace(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				KillSendWaitHandle(key);
			}

		}

		#endregion

		#region subscription methods

		/// <summary>
		/// Null and already-added subscribers are ignored; the Contains check runs before the lock
		/// is taken.
		/// </summary>
		internal virtual void Accept(ISubscriber subscriber)
		{
			if (subscriber != null && !_subscribers.Contains(subscriber))
			{
				lock (_subscribers)
				{
					_subscribers.Add(subscriber);
				}
			}
		}

		#endregion

		#region message sending methods

		/// <summary>
		/// Only sets the flag here; subclasses add the transport start around it.
		/// </summary>
		internal virtual void StartCommunication()
		{
			_enabled = true;
			SMTraceUtility.Info(1,
				string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "Communicator.StartCommunication() executed!"));
		}

		internal virtual void StopCommunication()
		{
			_enabled = false;
			SMTraceUtility.Info(1,
				string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "Communicator.StopCommunication() executed!"));
		}

		/// <summary>
		/// Execute relies on implementations calling onMessageSent once the message is out and
		/// throwing on failure; without the callback Execute waits the full SEND_TIMEOUT.
		/// </summary>
		protected abstract internal void SendMessage(SMApplicationMessage message, MessageSentDelegate onMessageSent);

		#endregion

		#region received message processing

		/// <summary>
		/// Notifications are dropped while _enabled is false. Replies are handled whatever the flag
		/// is, but only when addressed to this client.
		/// </summary>
		protected void ProcessReceivedMessage(SMApplicationMessage message)
		{
			try
			{
				if (message.IsNotification)
				{
					if (_enabled)
					{
						// The lock is held while every subscriber is notified, so Accept blocks
						// until notification finishes.
						lock (_subscribers)
						{
							foreach (ISubscriber subscriber in _subscribers)
							{
								NotifySubscriberWithIncommingMessage(subscriber, message);
							}
						}
					}
				}
				else //response
				{
					if (message.ClientID != _clientId)
						return;

					ProcessReceivedResponce(message);
				}
			}
			catch (Exception ex)
			{
				// On failure this wakes any Execute waiting on this message's key, so it returns
				// null instead of waiting out the timeout.
				ResetRequestWaitHandle(message);
				SMTraceUtility.Trace(0,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException:\t{2}",
					this.GetType().Name, "Communicator.ProcessReceivedMessage() execution failed!", SMTraceUtility.FormatException(ex)));
			}
		}

		/// <summary>
		/// The reply is stored before the handle is set, so Execute finds it as soon as it wakes.
		/// </summary>
		private void ProcessReceivedResponce(SMApplicationMessage message)
		{
			string key = message.TypeId + message.CommandToken;

			var wh = GetResponceWaitHandle(key);

			if (wh == null)
			{
				// missed responce
				// because wait handle closed by TIMEOUT

				string exceptionMessage = "Cannot find Wait Handle for Request ID: " + key + ". It might have been removed due to timeout.";
				//log trace the exception
				SMTraceUtility.Trace(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				return;
			}

			//set responce message
			AddResponceMessage(message);

			// If the handle cannot be set, the stored reply and the handle are both removed,
			// because no waiter will collect them.
			if (!wh.Set())
			{
				// failed to release wait handle

				//log trace the exception
				string exceptionMessage = "Failed to release Wait Handle for Wait ID: " + key;
				SMTraceUtility.Trace(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				//remove unprocessed messge
				ExtractResponceMessage(key);
				//remove wait handle
				KillResponceWaitHandle(key);
			}
		}

		/// <summary>
		/// Sets the response handle for the message's key and then closes it; the handle stays in
		/// the dictionary until Execute's KillResponceWaitHandle removes it.
		/// </summary>
		private void ResetRequestWaitHandle(SMApplicationMessage message)
		{
			AutoResetEvent requestWaitHandle = null;
			try
			{
				string requestKey = message.TypeId + message.CommandToken;
				requestWaitHandle = GetResponceWaitHandle(requestKey);
				if (requestWaitHandle != null)
					requestWaitHandle.Set();
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException:\t{2}",
					this.GetType().Name, "Communicator.ResetRequestWaitHandle() execution failed!", SMTraceUtility.FormatException(ex)));
			}
			finally
			{
				if (requestWaitHandle != null)
					requestWaitHandle.Close();
			}
		}

		#endregion

		/// <summary>
		/// Under the lock it draws random non-negative tokens below int.MaxValue until TypeId+token
		/// is unused, then registers a new unsignalled handle. A token supplied by the caller that
		/// is already in use makes Add throw ArgumentException.
		/// </summary>
		private AutoResetEvent CreateResponceWaitHandle(SMApplicationMessage message)
		{
			AutoResetEvent waitHandle;
			lock (_responceWaitHandleDictionary)
			{
				if (String.IsNullOrEmpty(message.CommandToken))
				{
					string token;
					string waitHandleKey;
					do
					{
						token = _randomNumberGenerator.Next(int.MaxValue).ToString();
						waitHandleKey = message.TypeId + token;
					} while (_responceWaitHandleDictionary.ContainsKey(waitHandleKey));
					message.CommandToken = token;
				}
				string key = message.TypeId + message.CommandToken;
				waitHandle = new AutoResetEvent(false);
				_responceWaitHandleDictionary.Add(key, waitHandle);
			}
			return waitHandle;
		}

		/// <summary>
		/// Same scheme for send handles; when Execute calls it after CreateResponceWaitHandle, the
		/// token is already set and no new one is drawn.
		/// </summary>
		private AutoResetEvent CreateSendWaitHandle(SMApplicationMessage message)
		{
			AutoResetEvent waitHandle;
			lock (_sendWaitHandleDictionary)
			{
				if (String.IsNullOrEmpty(message.CommandToken))
				{
					string token;
					string waitHandleKey;
					do
					{
						token = _randomNumberGenerator.Next(int.MaxValue).ToString();
						waitHandleKey = message.TypeId + token;
					} while (_sendWaitHandleDictionary.ContainsKey(waitHandleKey));
					message.CommandToken = token;
				}
				string key = message.TypeId + message.CommandToken;
				waitHandle = new AutoResetEvent(false);
				_sendWaitHandleDictionary.Add(key, waitHandle);
			}
			return waitHandle;
		}

		/// <summary>
		/// Closes and removes the handle. A missing key is only traced, for example when
		/// OnMessageSent already removed the handle after a failed Set.
		/// </summary>
		private void KillResponceWaitHandle(string messageKey)
		{
			lock (_responceWaitHandleDictionary)
			{
				if (_responceWaitHandleDictionary.ContainsKey(messageKey))
				{
					try
					{
						_responceWaitHandleDictionary[messageKey].Close();
					}
					catch(Exception ex)
					{
						SMTraceUtility.Trace(1,
							string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException:\t{2}",
							this.GetType().Name, "Can't close ResponceWaitHandle!", SMTraceUtility.FormatException(ex)));
					}
					_responceWaitHandleDictionary.Remove(messageKey);
				}
				else
				{
					string exceptionMessage = "Already utilized ResponceWaitHandle wasn't found in collection on removing : " + messageKey;
					//log trace the exception
					SMTraceUtility.Trace(1,
						string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				}
			}
		}

		private void KillSendWaitHandle(string messageKey)
		{
			lock (_sendWaitHandleDictionary)
			{
				if (_sendWaitHandleDictionary.ContainsKey(messageKey))
				{
					try
					{
						_sendWaitHandleDictionary[messageKey].Close();
					}
					catch (Exception ex)
					{
						SMTraceUtility.Trace(1,
							string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException:\t{2}",
							this.GetType().Name, "Can't close SendWaitHandle!", SMTraceUtility.FormatException(ex)));
					}
					_sendWaitHandleDictionary.Remove(messageKey);
				}
				else
				{
					string exceptionMessage = "Already utilized SendWaitHandle wasn't found in collection on removing : " + messageKey;
					//log trace the exception
					SMTraceUtility.Trace(1,
						string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				}
			}
		}

		/// <summary>
		/// Returns null for an unknown key rather than throwing, so callers can detect handles
		/// removed by a timeout.
		/// </summary>
		private AutoResetEvent GetResponceWaitHandle(string messageKey)
		{
			AutoResetEvent waitHandle;
			lock (_responceWaitHandleDictionary)
			{
				if (_responceWaitHandleDictionary.ContainsKey(messageKey))
				{
					waitHandle = _responceWaitHandleDictionary[messageKey];
				}
				else
				{
					waitHandle = null;
				}
			}
			return waitHandle;
		}

		private AutoResetEvent GetSendWaitHandle(string messageKey)
		{
			AutoResetEvent waitHandle;
			lock (_sendWaitHandleDictionary)
			{
				if (_sendWaitHandleDictionary.ContainsKey(messageKey))
				{
					waitHandle = _sendWaitHandleDictionary[messageKey];
				}
				else
				{
					waitHandle = null;
				}
			}
			return waitHandle;
		}

		#region responce message management

		/// <summary>
		/// A reply already stored under the key is replaced by the newer one and traced as a
		/// probable duplicate.
		/// </summary>
		private void AddResponceMessage(SMApplicationMessage message)
		{
			lock (_responseMessageDictionary)
			{
				string key = message.TypeId + message.CommandToken;
				if (_responseMessageDictionary.ContainsKey(key))
				{
					_responseMessageDictionary.Remove(key);
					string exceptionMessage = "Probably duplicate Responce, because of unprocessed message is present in ResponseMessageDictionary for Request ID: " + key;
					SMTraceUtility.Trace(1,
						string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
				}
				_responseMessageDictionary.Add(key, message);
			}
		}

		/// <summary>
		/// Removes the reply as it is read, so each reply is handed out at most once; an unknown
		/// key yields null.
		/// </summary>
		private SMApplicationMessage ExtractResponceMessage(string messageKey)
		{
			SMApplicationMessage message;
			lock (_responseMessageDictionary)
			{
				if (_responseMessageDictionary.ContainsKey(messageKey))
				{
					message = _responseMessageDictionary[messageKey];
					_responseMessageDictionary.Remove(messageKey);
				}
				else
				{
					string exceptionMessage = "Missing response message: " + messageKey;
					SMTraceUtility.Trace(1,
						string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, exceptionMessage));
					message = null;
				}
			}
			return message;
		}

		#endregion

		#region service management

		/* command timeout - restart service */
		private void RestartService()
		{
            // Raises ServiceStatusChanged(false) and sets the restarting flag, only when the flag
            // is clear and a handler is attached.
            if (!_serviceIsRestarting && ServiceStatusChanged != null)
            {
                //disable 
                _serviceIsRestarting = true;
                //notify subscribers
                ServiceStatusChanged.Invoke(this, new GenericEventArgs<bool>(false));
            }
		}

		/* restart limit exceeded */
		private void ReportServiceFailure(string failureReason)
		{
			// With no ServiceFailure handler the failure becomes an ApplicationException thrown to
			// the caller.
			SMTraceUtility.Trace(0,
				string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
					this.GetType().Name, string.Format("Service Failure: {0}", failureReason)));

			// after 3 iterations, report error
            if (ServiceFailure != null)
                ServiceFailure.Invoke(this, new GenericEventArgs<string>(failureReason));
            else
                throw new ApplicationException(failureReason);
		}

		#endregion

		#endregion
	}
}
