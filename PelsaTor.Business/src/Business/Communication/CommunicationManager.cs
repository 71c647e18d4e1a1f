/*
 * Gives the application one shared communicator, built on first use. It is a socket communicator
 * to the configured host and port, wrapped in a queue communicator that sends from its own thread
 * and notifies subscribers on separate threads. Every public member goes through GetCommunicator,
 * so subscribing to an event or reading the running state is enough to create it. The IPAddress
 * and PortNumber settings are read only at that moment.
 */
using System;
using Interop = PelsaTor.Interop;
using System.Windows.Threading;

namespace PelsaTor.Business.Communication
{
    public static class CommunicationManager
    {
        private static readonly object _locker = new object();
        /// <summary>
        /// Passed to SocketCommunicator as its connect retry count. The host and port below are
        /// defaults, replaced by the IPAddress and PortNumber app settings when those are
        /// non-empty.
        /// </summary>
        private const int _connectRetries = 5;
        private static string _serviceHost = @"localhost";
        private static int _port = 3979;
        /// <summary>
        /// Marked volatile so the unlocked null check sees a communicator fully published by
        /// another thread.
        /// </summary>
        private static volatile Communicator _communicator;
        private static SocketCommunicator _innerSocketCommunicator;

        internal static Communicator GetCommunicator()
        {
            if (_communicator == null)
            {
                // Checked again inside the lock so that two threads cannot build two socket
                // communicators or two queue communicators.
                lock (_locker)
                {
                    if (_innerSocketCommunicator == null)
                    {
                        string port = System.Configuration.ConfigurationManager.AppSettings["PortNumber"];
                        if (!string.IsNullOrEmpty(port))
                        {
                            // int.Parse throws FormatException for a non-numeric PortNumber, and
                            // no communicator is created.
                            _port = int.Parse(port);
                        }
                        string address = System.Configuration.ConfigurationManager.AppSettings["IPAddress"];
                        if (!string.IsNullOrEmpty(address))
                        {
                            _serviceHost = address;
                        }

                        _innerSocketCommunicator = new SocketCommunicator(_serviceHost, _port, _connectRetries);
                    }
                    if (_communicator == null)
                        _communicator = new QueueCommunicator(_innerSocketCommunicator, true);
                }
            }
            return _communicator;
        }
        public static event Controllers.GenericEventHandler<bool> ServiceStatusChanged
        {
            add { GetCommunicator().ServiceStatusChanged += value; }
            remove { GetCommunicator().ServiceStatusChanged -= value; }
        }

        public static event EventHandler<Common.CommunicationExceptionEventArgs> ComminucationError
        {
            add { GetCommunicator().CommunicationError += value; }
            remove { GetCommunicator().CommunicationError -= value; }
        }

        public static event Controllers.GenericEventHandler<string> ServiceFailure
        {
            add { GetCommunicator().ServiceFailure += value; }
            remove { GetCommunicator().ServiceFailure -= value; }
        }

        public static void StartCommunicator()
        {
            GetCommunicator().StartCommunication();
        }

        public static void StopCommunicator()
        {
            GetCommunicator().StopCommunication();
        }

        public static bool IsCommunicatorRunning
        {
            get { return GetCommunicator().IsRunning; }
        }

        /// <summary>
        /// Stops the queue communicator, which stops the inner socket communicator and the output
        /// thread if they are running. It then changes the port and starts again. The first
        /// GetCommunicator call ensures _innerSocketCommunicator exists before it is used.
        /// </summary>
        public static void SetupSocketPort(Common.SocketPort port)
        {
            GetCommunicator().StopCommunication();
            _innerSocketCommunicator.SetupPort(port);
            GetCommunicator().StartCommunication();
        }

    }
}
