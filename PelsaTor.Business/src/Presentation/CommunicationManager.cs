namespace PelsaTor.Presentation {
    using System;

    using PelsaTor.Common;

    /// <summary>
    /// Singleton to provides access to <see cref="ICommunicationService"/>
    /// </summary>
    public static class CommunicationManager {
        /// <summary>
        /// Service endpoint and connect retry count used by the single socket communicator.
        /// </summary>
        private const string _localhost = "localhost";
        private const int _port = 3979;
        private const int _connectRetries = 44;

        private static readonly object _locker = new object();
        private static volatile Communicator _communicator;

        private static SocketCommunicator _innerSocketCommunicator;

        internal static Communicator GetCommunicator() {
            // The outer check is unlocked; both the socket communicator and the
            // QueueCommunicator are created under the lock, so only one of each is built.
            if (_communicator == null) {
                lock (_locker) {
                    if (_communicator == null) {
                        SMTraceUtility.Info(TraceLevel.Normal, "UCM::CommunicationManager GetCommunicator functio");
                        if (_innerSocketCommunicator == null) {
                            _innerSocketCommunicator = new SocketCommunicator(_localhost, _port, _connectRetries);
                        }
                        SMTraceUtility.Info(TraceLevel.Normal, "UCM::CommunicationManager Created  SocketCommunicator");
                        _communicator = new QueueCommunicator(_innerSocketCommunicator, true);
                        SMTraceUtility.Info(TraceLevel.Normal, "UCM::CommunicationManager Created  Queue Communicator");
                    }
                }
            }
            return _communicator;
        }

        /// <summary>
        /// Raised when the service connection health status is changed.
        /// </summary>
        public static event GenericEventHandler<Boolean> ServiceStatusChanged {
            add {
                // Accessors forward to the current communicator, so even removing a handler
                // creates it on first use.
                GetCommunicator().ServiceStatusChanged += value;
            }
            remove {
                GetCommunicator().ServiceStatusChanged -= value;
            }
        }

        /// <summary>
        /// Raised when there is an exception trying to talk to the service.
        /// </summary>
        public static event EventHandler<CommunicationExceptionEventArgs> ComminucationError {
            add {
                GetCommunicator().CommunicationError += value;
            }
            remove {
                GetCommunicator().CommunicationError -= value;
            }
        }

        /// <summary>
        /// Indicates a service failure (the service may have died).
        /// </summary>
        public static event GenericEventHandler<String> ServiceFailure {
            add {
                GetCommunicator().ServiceFailure += value;
            }
            remove {
                GetCommunicator().ServiceFailure -= value;
            }
        }

        /// <summary>
        /// Starts the communication with the Client Service.
        /// </summary>
        public static void StartCommunicator() {
            GetCommunicator().StartCommunication();
        }

        /// <summary>
        /// Stops the communication with the Client Service.
        /// </summary>
        public static void StopCommunicator() {
            GetCommunicator().StopCommunication();
        }

        /// <summary>
        /// Gets a value indicating whether the connection with Client Service is running.
        /// </summary>
        public static Boolean IsCommunicatorRunning {
            get {
                return GetCommunicator().IsRunning;
            }
        }

        /// <summary>
        /// Setups the socket port. Use set SocketPort parameters prior to StartCommunicator
        /// call.
        /// 
        /// SHOULD NOT BE CALLED ON UI THREAD.
        /// </summary>
        /// <param name="port">The port.</param>
        public static void SetupSocketPort(SocketPort port) {
            // The port is changed only while communication is stopped and then restarted; this
            // blocks, hence not for the UI thread.
            GetCommunicator().StopCommunication();
            _innerSocketCommunicator.SetupPort(port);
            GetCommunicator().StartCommunication();
        }
    }
}
