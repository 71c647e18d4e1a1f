using System;
using System.Threading;

namespace PelsaTor.Common
{
	/// <summary>
	/// EventArgs containing information on whether the port has been successfully connected to, or has been terminated. This information
	/// is used in the client's handler to set buttoms etc.
	/// </summary>
	public class PortOpenChangedEventArgs
	{
		private Port port = null;
		private bool open = false;

		/// <summary>
		/// Constructor for PortOpenChangedEventArgs
		/// </summary>
		/// <param name="port">Port instance associated with this PortOpenChangedEventArgs</param>
		/// <param name="open">bool indicating whether the port is open or closed</param>
		public PortOpenChangedEventArgs(Port port, bool open)
		{
			this.port = port;
			this.open = open;
		}
		/// <summary>
		/// The port associated with this PortOpenChangedEventArgs.
		/// </summary>
		public Port Port
		{
			get { return port; }
		}
		/// <summary>
		/// bool indicating whether port is open or closed
		/// </summary>
		public bool Open
		{
			get { return open; }
		}
	}

	/// <summary>
	/// EventArgs containing information concerning a communication exception
	/// </summary>
	public class CommunicationExceptionEventArgs : EventArgs
	{
		private readonly System.Net.Sockets.SocketException _socketException;
		/// <summary>
		/// Constructor for CommunicationExceptionEventArgs
		/// </summary>
		public CommunicationExceptionEventArgs(System.Net.Sockets.SocketException socketException)
		{
			_socketException = socketException;
		}
		/// <summary>
		/// The SocketException associated with the communication error
		/// </summary>
		public System.Net.Sockets.SocketException SocketException
		{
			get { return _socketException; }
		}
	}

	/// <summary>
	/// Abstract <see cref="Port"/> class that defines a stateful <see cref="Open" />, <see cref="Close" />, and send methods.
	/// </summary>
	public abstract class Port
	{
		/// <summary>
		/// Set by Stop and checked by the retry loop in Start so that a pending connect can be
		/// abandoned between attempts.
		/// </summary>
		private bool cancelConnect = false;

		/// <summary>
		/// delegate for handling a new message received from the port. Message is simply the bytes read from the stream.
		/// </summary>
		public delegate void MessageReceivedFromPortHandler(byte[] message);
		/// <summary>
		/// the handler for handling MessageReceivedFromPortHandler events
		/// </summary>

		private event MessageReceivedFromPortHandler i_MessageReceivedFromPort;

		/// <summary>
		/// delegate for handling changes the state of the Port's open/close flag.
		/// </summary>
		public delegate void PortOpenChangedEventHandler(object sender, PortOpenChangedEventArgs eventArgs);

		/// <summary>
		/// the handler for handling PortOpenChangedEventHandler events
		/// </summary>
		private event PortOpenChangedEventHandler i_PortOpenChanged;

		/// <summary>
		/// the handler for handling CommunicationExceptionEventHandler events
		/// </summary>

		private event EventHandler<CommunicationExceptionEventArgs> i_CommunicationError;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Port()
		{ }

		/// <summary>
		/// constructor that adds a handle to the i_MessagedReceivedFromPort event delegate
		/// </summary>
		/// <param name="handler">the handler to be invoked by this port's i_MessageReceivedFromPort delegate.</param>
		public Port(MessageReceivedFromPortHandler handler)
		{
			i_MessageReceivedFromPort += handler;
		}

		/// <summary>
		/// Virtual send message to port.
		/// </summary>
		/// <param name="message">message encapsulating the string to send to the port</param>
		public abstract void SendMessageToPort(byte[] message);

		/// <summary>
		/// Virtual method for opening a port. This must be implemented by the derived class.
		/// </summary>
		abstract protected bool Open();

		/// <summary>
		/// Virtual method for closing a port. This must be implemented by the derived class.
		/// </summary>
		abstract protected void Close();


		/// <summary>
		/// Event to be fired when a derived port has received a message from a device attached to the port. 
		/// </summary>
		public event MessageReceivedFromPortHandler MessageReceivedFromPhysicalPort
		{
			add { i_MessageReceivedFromPort += value; }
			remove { i_MessageReceivedFromPort -= value; }
		}

		/// <summary>
		/// Event to be fired when the state of the PortOpen bit is changed, signalling to the client that the Port is open or closed
		/// </summary>
		public event PortOpenChangedEventHandler PortOpenChanged
		{
			add { i_PortOpenChanged += value; }
			remove { i_PortOpenChanged -= value; }
		}

		/// <summary>
		/// Event to be fired when a communication exception has been thrown
		/// </summary>
		public event EventHandler<CommunicationExceptionEventArgs> CommunicationError
		{
			add { i_CommunicationError += value; }
			remove { i_CommunicationError -= value; }
		}

		private bool portOpen = false;

		/// <summary>
		/// Indicates whether the port has been opened. Always false at beginning. Set to true after the derived-class port has been opened.
		/// </summary>
		public bool PortOpen
		{
			get { return portOpen; }
			protected set
			{
				// prevent raising the event again if the state doesn't change.
				if (value == portOpen)
				{
					portOpen = value;
				}
				else
				{
					portOpen = value;
					if (i_PortOpenChanged != null)
						i_PortOpenChanged(this, new PortOpenChangedEventArgs(this, value));
				}
			}
		}
		/// <summary>
		/// Invokes registered event handlers for CommunicationError
		/// </summary>
		/// <param name="sender">the sender of the object, ususally the management controller</param>
		/// <param name="eventArgs">the <see cref="CommunicationExceptionEventArgs"/> describing the event</param>		
		protected virtual void OnCommunicationError(object sender, CommunicationExceptionEventArgs eventArgs)
		{
			if (i_CommunicationError != null)
				i_CommunicationError(sender, eventArgs);
		}

		/// <summary>
		/// Virtual group that opens a derived port.
		/// </summary>
		public virtual bool Start(int maxAttempts)
		{
			// Clears any cancel left by an earlier Stop so that a new Start can retry.
			cancelConnect = false;
			bool attemptSuccess = false; // every time we try this its false  
			int attempts = 0;

			// Tries Open up to maxAttempts times, waiting one second after each failure. A
			// maxAttempts of zero or less makes no attempt and returns false.
			while (!attemptSuccess && attempts < maxAttempts && !cancelConnect)
			{
				if (Open()) // if our attempt succeeded, 
				{
					attemptSuccess = true; // set our flag to true and we're done!
				}
				else // if our attempt failed
				{
					attemptSuccess = false; // set our flag to false.
					attempts++;
					Thread.Sleep(1000);
				}

			}
			if (!attemptSuccess)
			{
				// After giving up, Close is called only if a derived class has marked the port
				// open.
				if (PortOpen) Close();
			}

			return attemptSuccess;
		}

		/// <summary>
		/// Virtual metohd that closes a derived port.
		/// </summary>
		public void Stop()
		{
			// The cancel flag is set before Close so that a Start loop on another thread ends
			// after its current attempt.
			cancelConnect = true;
			Close();
		}

		/// <summary>
		/// Handles the execution of event <see cref="MessageReceivedFromPortHandler"/> encapsulated by <see cref="AsyncMessageReceiverHandler"/>.
		/// </summary>
		/// <param name="message">the message encapsulating the string passed as a parameter to the execution of asynchronous handler</param>
		protected virtual void OnMessageReceivedFromPort(byte[] message)
		{
			// Handlers run on a thread-pool thread, so the reading thread is not blocked; delivery
			// order between messages is not guaranteed.
			MessageReceivedFromPortHandler handler = new MessageReceivedFromPortHandler(AsyncMessageReceiverHandler);
			Thread.Sleep(5);
			handler.BeginInvoke(message, null, null);
		}
		/// <remarks>
		/// Raises the event asynchronously and passes the message to the observers.
		/// </remarks>		
		private void AsyncMessageReceiverHandler(byte[] buffer)
		{
			if (i_MessageReceivedFromPort != null)
				i_MessageReceivedFromPort(buffer);
		}
	}
}
