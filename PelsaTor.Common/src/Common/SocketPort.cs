using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace PelsaTor.Common
{
	/// <summary>
	/// This class was derived from the Port class to enable messaging between WWAN UI and Network Services
	/// through Sockets.
	/// </summary>
	public class SocketPort : Port
	{
		/// <summary>
		/// Receive chunk size; a message longer than this arrives over several callbacks and is
		/// joined through tempBuffer.
		/// </summary>
		private const int		MaxSocketSize = 1024;   // Bytes

		private Socket			socket = null;
		private string			address = "";
		private int				port = 0;
		private object			socketLock = new object();
		/// <summary>
		/// Holds an incomplete trailing message until the next receive completes it; null when
		/// nothing is pending.
		/// </summary>
		private byte[]			tempBuffer = null;

		public SocketPort(MessageReceivedFromPortHandler handler, string address, int port)
			: base(handler)
		{
			this.address = address;
			this.port = port;
		}

		public SocketPort(string address, int port)
			{
				this.address = address;
				this.port = port;
			}

		public override void SendMessageToPort(byte[] message)
		{


			try
			{
				

				if (socket != null && socket.Connected)
				{
					socket.Send(message, message.Length, SocketFlags.None);
				}
				else
				{
					SMTraceUtility.Trace(SMTraceUtility.TraceLevel.ERR, "Sending message to invalid Socket Port, Message: " + Environment.NewLine +
						GetMessageXmlFromByteArray(message));

				}				
			}
			catch (SocketException socketEx)
			{
				SMTraceUtility.Trace(SMTraceUtility.TraceLevel.EXCEPT, socketEx);
				SMTraceUtility.Info(SMTraceUtility.TraceLevel.ERR, "Error calling Socket.Send(), Message: " + Environment.NewLine +
					GetMessageXmlFromByteArray(message));

				// Stops the port only for reset, abort or timeout errors; other errors leave it
				// open before listeners are told.
				this.CloseSocketPortOnError(socketEx);
				this.OnCommunicationError(this, new CommunicationExceptionEventArgs(socketEx));
			}
		}

		private static string GetMessageXmlFromByteArray(byte[] message)
		{
			string messageXml = string.Empty;

			if (message != null)
			{
				try
				{
					// Used only to make trace text readable; decoding failures leave the text
					// empty.
					messageXml = System.Text.Encoding.UTF8.GetString(message);
				}
				catch { }
			}
			
			return messageXml;

		}

		protected override bool Open()
		{
			// Repeated calls reuse the existing connection instead of opening another.
			if (this.PortOpen == true) {

				return true;
			}

			System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry(this.address);

			foreach (System.Net.IPAddress ipAddress in host.AddressList)
			{                
				//IPV6 connection throwing an SocketPermission exception so skipping this address.
				if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
					continue;
				System.Net.IPEndPoint remoteEndPointIPv4 = new System.Net.IPEndPoint(ipAddress, this.port);

				Socket currentSocket;

				// Each address gets its own socket; a refused connection moves on to the next
				// address, any other socket error propagates.
				currentSocket = new System.Net.Sockets.Socket(remoteEndPointIPv4.AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				try
				{
					currentSocket.Connect(remoteEndPointIPv4);
				}
				catch (SocketException ex)
				{
					//Ignoring exception SocketError.ConnectionRefused.
					//Found a host name which resulted in multiple IP address. The code tries to connect to each IP address and fails to connect to certain ones.

					//http://msdn.microsoft.com/en-us/library/system.net.sockets.socketerror.aspx
					if (ex.SocketErrorCode != SocketError.ConnectionRefused)
						throw ex;
				}

				if (currentSocket.Connected)
				{
					this.socket = currentSocket;
					this.PortOpen = true;

					byte[] inBuffer = new Byte[MaxSocketSize];

					// The buffer is passed as the state so the callback can reuse it for the next
					// receive.
					this.socket.BeginReceive(
						inBuffer,
						0,
						MaxSocketSize,
						SocketFlags.None,
						new AsyncCallback(this.SocketReadCallback),
						inBuffer);
					break; //once connected we can quit the loop
				}
			}

			return this.PortOpen;
		}

		/// <summary>
		/// This method cuts buffer by "SMApplicationMessage" tag and sends it separately to MessageReceivedFromPort to handle.
		/// It also sends the next part of buffer in case of multiple "SMApplicationMessage" tag occurrence recursively.
		/// The recursion stops when buffer doesn't contain "SMApplicationMessage" tag.
		/// In the case of last message isn't included into buffer it's holds in tempBuffer and concats with the next buffer.
		/// </summary>		
		private void MessageCutter(byte[] buffer)
		{
			string bufferStr = System.Text.Encoding.UTF8.GetString(buffer);
			// A message ends at the closing SMApplicationMessage tag; data without one is kept as
			// an incomplete fragment.
			int endTagPos = bufferStr.IndexOf("</SMApplicationMessage>");


			if (endTagPos < 0)  //The loss of the tail of the message also is possible
			{
				// Replaces any earlier fragment; the read callback has already merged it in front
				// of this buffer.
				tempBuffer = buffer;
			}
			else
			{
				if (bufferStr.Length == endTagPos + "</SMApplicationMessage>".Length) //buffer consists of one message
				{
					OnMessageReceivedFromPort(buffer);
				}
				else //buffer contains more then one message divided by "</SMApplicationMessage>"
				{
					string message = bufferStr.Substring(0, endTagPos + "</SMApplicationMessage>".Length);
					// Splitting by string then re-encoding assumes the message bytes round-trip
					// through UTF-8 unchanged, otherwise the cut offset is wrong.
					byte[] messageBuf = System.Text.Encoding.UTF8.GetBytes(message);
					OnMessageReceivedFromPort(messageBuf);

					//Cut the part of buffer
					byte[] cutBuffer = new byte[buffer.Length - messageBuf.Length];
					Array.Copy(buffer, messageBuf.Length, cutBuffer, 0, cutBuffer.Length);

					//Process the rest of the buffer
					MessageCutter(cutBuffer);
				}
			}
		}

		private void SocketReadCallback(IAsyncResult asyncResult)
		{
			// Serialises receive handling with Close so the socket is not closed while a receive
			// is being finished.
			lock (this.socketLock)
			{
				if (this.socket == null)
				{
					SMTraceUtility.Trace(SMTraceUtility.TraceLevel.ERR, "Socket is null.");
					return;
				}

				try
				{
					byte[] inBuffer = (byte[])asyncResult.AsyncState;
					int replyCount = this.socket.EndReceive(asyncResult);

					if (replyCount > 0)
					{
						byte[] buffer = null;

						if (this.tempBuffer != null) //new part of multi-message package
						{
							// Joins the pending fragment in front of the new bytes, e.g. a
							// 300-byte fragment plus 724 new bytes gives a 1024-byte buffer.
							buffer = new byte[replyCount + this.tempBuffer.Length];
							Array.Copy(this.tempBuffer, 0, buffer, 0, this.tempBuffer.Length);
							Array.Copy(inBuffer, 0, buffer, this.tempBuffer.Length, replyCount);

							this.tempBuffer = null;
						}
						else
						{
							buffer = new byte[replyCount];
							Array.Copy(inBuffer, buffer, replyCount);
						}

						int start = 0;
						// Leading zero bytes are skipped, which also drops the single zero byte
						// sent as a keep-alive probe.
						while (start < buffer.Length && buffer[start] == 0)
							start++;

						if (start != buffer.Length)
						{
							byte[] realBuffer = new byte[buffer.Length - start];
							Array.Copy(buffer, start, realBuffer, 0, realBuffer.Length);

							MessageCutter(realBuffer);
						}
					}
					else
					{
						// sending 1 byte of message just to check if socket is still alive
						SendMessageToPort(new byte[1]);
					}

					// The socket may have been cleared by the error handling above, so the next
					// receive is only posted while it exists.
					if (this.socket != null)
					{
						this.socket.BeginReceive(
							inBuffer,
							0,
							MaxSocketSize,
							SocketFlags.None,
							new AsyncCallback(this.SocketReadCallback),
							inBuffer);
					}
				}
				catch (SocketException socketEx)
				{
					SMTraceUtility.Trace(SMTraceUtility.TraceLevel.EXCEPT, socketEx);
					this.CloseSocketPortOnError(socketEx);
					this.OnCommunicationError(this, new CommunicationExceptionEventArgs(socketEx));
				}
			}
		}

		private void CloseSocketPortOnError(SocketException socketEx)
		{
			if (socketEx.SocketErrorCode == SocketError.ConnectionReset || socketEx.SocketErrorCode == SocketError.ConnectionAborted ||
				socketEx.SocketErrorCode == SocketError.OperationAborted || socketEx.SocketErrorCode == SocketError.TimedOut)
			{
				Stop();
			}
		}

		protected override void Close()
		{
			// Checked again inside the lock so two concurrent closes close the socket only once.
			if (this.PortOpen == true)
			{
				lock (this.socketLock)
				{
					if (this.PortOpen == true)
					{
						this.PortOpen = false;
						this.socket.Close();
						this.socket = null;
					}
				}
			}
		}
	}
}
