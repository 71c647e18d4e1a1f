/*
 * Opens a SocketPort to the stored address and port without blocking the caller, then reports the
 * outcome through the communicator's events. StartCommunication runs the base start and then
 * Connect, which runs BeginConnect asynchronously through a delegate. BeginConnect returns either
 * a started port or null. EndConnect collects that result; for a port it calls SetupPort, runs the
 * base start again and raises _connected, and for null it raises a communication error carrying a
 * new SocketException.
 */
using System;
using System.Net;
using System.Net.Sockets;

using PelsaTor.Common;

namespace PelsaTor.Business.Communication
{
    internal class SocketCommunicator : PortCommunicator<SocketPort>
    {
        readonly string _ipAddress;
        readonly int _port;
        readonly int _connectRetries;

        internal SocketCommunicator(string IPAddress, int port, int connectRetries)
        {
            _ipAddress = IPAddress;
            _port = port;
            _connectRetries = connectRetries;
        }

        internal override void StartCommunication()
        {
            base.StartCommunication();
            Connect();
        }

        void Connect()
        {
            ConnectEventHandler connectEvent = new ConnectEventHandler(BeginConnect);
            // The delegate itself is passed as the async state so that EndConnect can call
            // EndInvoke on the same instance, as the asynchronous delegate pattern requires.
            connectEvent.BeginInvoke(new AsyncCallback(EndConnect), connectEvent);
        }

        delegate SocketPort ConnectEventHandler();

        SocketPort BeginConnect()
        {
            try
            {
                var result = new SocketPort(this._ipAddress, this._port);
                // Start gets the retry count given to the constructor. A false result raises the
                // error event here and then also returns null to EndConnect.
                if (result.Start(_connectRetries))
                    return result;
                InvokeCommunicationError(this, new CommunicationExceptionEventArgs(new SocketException()));
            }
            catch (Exception e)
            {
                // Exceptions are logged here rather than rethrown, so the caller only sees the
                // null result in EndConnect.
                SMTraceUtility.Info(SMTraceLevel.Error, String.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name,
                    "SocketCommunicator.BeginConnect() execution failed!"));
                SMTraceUtility.Trace(SMTraceLevel.Off, e);
            }
            return null;
        }

        void EndConnect(IAsyncResult result)
        {
            ConnectEventHandler connectEvent = (ConnectEventHandler)result.AsyncState;
            if (connectEvent == null)
            {
                InvokeCommunicationError(this, new CommunicationExceptionEventArgs(new SocketException()));
                return;
            }

            SocketPort port = connectEvent.EndInvoke(result);
            if (port != null)
            {
                SetupPort(port);
                // This second base start runs only after SetupPort has attached the new port.
                base.StartCommunication();
                if (_connected != null)
                    _connected(this, EventArgs.Empty);
            }
            else
            {
                InvokeCommunicationError(this, new CommunicationExceptionEventArgs(new SocketException()));
            }
        }
    }
}
