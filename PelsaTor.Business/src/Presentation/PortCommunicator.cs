/*
 * Binds Communicator to a port of type T. Outgoing messages are XML-serialized to bytes and
 * written to the port, and incoming byte buffers are deserialized and passed to the base class's
 * received-message path. SetupPort has to supply a port before StartCommunication, which only
 * subscribes to the port's receive and error events when a port is present. StopCommunication
 * unsubscribes and stops the port.
 */
using System;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	internal abstract class PortCommunicator<T> : Communicator where T : Port
	{
		#region private stuff

		private T _port;

		#endregion

		#region communication control

		internal virtual void SetupPort(T port)
		{
			// Only stores the port; events are not attached until StartCommunication.
			_port = port;
			SMTraceUtility.Info(1,
				string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "PortCommunicator.SetupPort() executed!"));
		}

		protected internal override void SendMessage(SMApplicationMessage message, MessageSentDelegate onMessageSent)
		{
			byte[] messageBuffer;

			// If serialization fails the method returns without calling onMessageSent, so Execute
			// waits until its send timeout.
			if (!XmlData.Serialize(message, out messageBuffer))
				return;
			try
			{
				// The callback runs only after the write returns without throwing; write
				// exceptions are traced and rethrown to Execute.
				_port.SendMessageToPort(messageBuffer);
                if( onMessageSent != null )
				    onMessageSent.Invoke(message);
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(0, ex);
				throw;
			}
		}

		internal override void StartCommunication()
		{
			// Repeated starts while enabled do nothing, so handlers are not attached twice.
			if (_enabled == true) return;

			// Without a port the method returns before the base call, so _enabled stays false.
			if (_port == null)
			{
				SMTraceUtility.Trace(0,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "PortCommunicator.StartCommunication() _port == null !"));
				return;
			}
			base.StartCommunication();	//use this to set the flag "_enabled = true"
			_port.MessageReceivedFromPhysicalPort += OnPortMessageReceivedFromPhysicalPort;
			_port.CommunicationError += OnPortCommunicationError;
                SMTraceUtility.Info(0,
				string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "PortCommunicator.StartCommunication() executed!"));
		}

		internal override void StopCommunication()
		{
			if (_enabled == false) return;

			// The flag is cleared first, so IsRunning reads false even when the port is missing or
			// stopping throws.
			base.StopCommunication();	//use this to set the flag "_enabled = false"
			try
			{

				if (_port == null)
				{
					SMTraceUtility.Trace(1,
					               string.Format(
						               "\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
						               this.GetType().Name,
						               "PortCommunicator.StopCommunication() _port == null !"));
					return;
				}
				_port.MessageReceivedFromPhysicalPort -= OnPortMessageReceivedFromPhysicalPort;
				_port.CommunicationError -= OnPortCommunicationError;
				_port.Stop();
				SMTraceUtility.Info(1,
					string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", this.GetType().Name, "PortCommunicator.StopCommunication() executed!"));
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(0, ex);
				throw;
			}
		}

		#endregion

		#region event handlers

		private void OnPortCommunicationError(System.Object sender, CommunicationExceptionEventArgs e)
		{
			InvokeCommunicationError(sender, e);
		}

		private void OnPortMessageReceivedFromPhysicalPort(byte[] buffer)
		{
			SMApplicationMessage message;
			// Buffers that do not deserialize into a message are dropped silently.
			if (!XmlData.Deserialize(buffer, typeof(SMApplicationMessage), out message))
			{
				return;
			}
			InvokeMessageReceived(message);
		}


		#endregion
	}
}
