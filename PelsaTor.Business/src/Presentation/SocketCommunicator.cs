/*
 * Connects to a socket endpoint in the background through the delegate's BeginInvoke, and once a
 * SocketPort starts it installs the port and enables communication. StartCommunication returns
 * before the connection exists; success raises Connected and failure raises CommunicationError.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	internal class SocketCommunicator : PortCommunicator<SocketPort>
	{
		#region private stuff

		private readonly string _ipAddress;
		private readonly int _port;
		private readonly int _connectRetries;

		#endregion

		#region constructor

		internal SocketCommunicator(string IPAddress, int port, int connectRetries)
		{
			_ipAddress = IPAddress;
			_port = port;
			_connectRetries = connectRetries;
		}

		#endregion

		#region private methods

		private delegate SocketPort ConnectEventHandler();

		#endregion

		#region connect

		internal override void StartCommunication()
		{
			// On a first start no port is set yet, so PortCommunicator's start only logs and
			// returns without enabling; the real enabling happens in EndConnect.
			base.StartCommunication();
			Connect();
		}

		private void Connect()
		{
			ConnectEventHandler connect = BeginConnect;
			// The delegate itself is passed as the async state so EndConnect can call EndInvoke on
			// it.
			connect.BeginInvoke(EndConnect, connect);
		}

		private SocketPort BeginConnect()
		{
			try
			{
                Stopwatch sw = Stopwatch.StartNew();
				var port = new SocketPort(_ipAddress, _port);
				// A port that fails to start within the given retries, or that throws, gives null.
				if (port.Start(_connectRetries))
				{
                    sw.Stop();
                    SMTraceUtility.Info(0, "UCM::SocketCommunicator Socket started in " + sw.ElapsedMilliseconds);
					return port;
				}
			}
			catch (Exception ex)
			{
				SMTraceUtility.Trace(0,
						string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}\n\tException: {2}",
					this.GetType().Name, "SocketCommunicator.BeginConnect() execution failed! Exception", SMTraceUtility.FormatException(ex)));
			}
			return null;
		}

        private void EndConnect(IAsyncResult result)
        {
            var connect = (ConnectEventHandler)result.AsyncState;
            // EndInvoke returns the port made by BeginConnect, or null on failure.
            SocketPort port = connect.EndInvoke(result);
            if (port != null)
            {
                SetupPort(port);
                // Now that SetupPort has set the port, this call enables communication and
                // attaches the port's receive and error handlers.
                base.StartCommunication();
                if (_connected != null)
                    _connected.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A failed connect is reported as a default SocketException through
                // CommunicationError.
                InvokeCommunicationError(this, new CommunicationExceptionEventArgs(new SocketException()));
            }
        }

		#endregion
	}
}
