/*
 * Connects the abstract communicator to a Port. Outgoing messages are XML-serialized to bytes and
 * written to the port, and incoming byte buffers are deserialized and passed into the base receive
 * path. Port errors go to InvokeCommunicationError, which stops communication. SetupPort must be
 * called before StartCommunication. StopCommunication stops the port and clears it, so SetupPort
 * is needed again before a restart.
 */
using System;
using PelsaTor.Common;
using PelsaTor.Business.Communication;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Communication
{
    internal abstract class PortCommunicator<T> : Communicator
        where T : Port
    {
        #region Fields (1)

        /// <summary>
        /// Null until SetupPort is called and again after StopCommunication.
        /// </summary>
        private T _port;

        #endregion Fields

        #region Methods (6)

        internal virtual void SetupPort(T port)
        {
            _port = port;
            SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "PortCommunicator.SetupPort() executed!");
        }

        /// <summary>
        /// A null port or a failed serialization returns without sending, so Execute then waits
        /// until its timeout. Exceptions from the port are rethrown, making Execute return null.
        /// </summary>
        protected internal override void SendMessage(SMApplicationMessage message)
        {
            if (_port == null)
            {
                SMTraceUtility.Trace(SMTraceCatType.Info, "Accessing closed communication port");
                return;
            }

            SMTraceUtility.Info(SMTraceCatType.All, string.Format("[PortCommunicator] :: SendMessage -> Sending message to socket. MessageKey='{0}', Time='{1}'",
                (message.TypeId + message.CommandToken),
                DateTime.Now.ToString("o")
                ));

            byte[] messageBuffer;

            if (!XmlData.Serialize(message, out messageBuffer))
                return;

            try
            {
                SMTraceUtility.Info(SMTraceCatType.All, string.Format("[PortCommunicator] :: SendMessage -> Message serialized. Perform send. MessageKey='{0}', Time='{1}'",
                    (message.TypeId + message.CommandToken),
                    DateTime.Now.ToString("o")
                    ));
                _port.SendMessageToPort(messageBuffer);
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "QueueCommunicator.SendMessage() execution failed!");
                SMTraceUtility.Trace(SMTraceCatType.Warning, ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when already running or when no port is set. The port's events are hooked
        /// only after the base enables the communicator.
        /// </summary>
        internal override void StartCommunication()
        {
            if (_enabled)
                return;

            if (_port == null)
            {
                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "PortCommunicator.StartCommunication() _port == null !");
                return;
            }

            base.StartCommunication();

            _port.MessageReceivedFromPhysicalPort += OnPortMessageReceivedFromPhysicalPort;
            _port.CommunicationError += OnPortCommunicationError;

            SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "PortCommunicator.StartCommunication() executed!");
        }

        /// <summary>
        /// The base stop runs first, signalling the global stop so waiting Execute calls return
        /// before the port is unhooked and stopped. Errors from the port are traced, not thrown.
        /// </summary>
        internal override void StopCommunication()
        {
            if (!_enabled)
                return;

            base.StopCommunication();

            try
            {
                if (_port == null)
                {
                    SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "PortCommunicator.StopCommunication() _port == null !");
                    return;
                }

                _port.MessageReceivedFromPhysicalPort -= OnPortMessageReceivedFromPhysicalPort;
                _port.CommunicationError -= OnPortCommunicationError;

                _port.Stop();
                _port = null;

                SMTraceUtility.Info(SMTraceCatType.All, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "PortCommunicator.StopCommunication() executed!");
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(SMTraceCatType.Info, "\nCOMMUNICATION\n\tType:\t" + GetType().Name + "\n\tMess:\t" + "QueueCommunicator.StopCommunication() execution failed!");
                SMTraceUtility.Trace(SMTraceCatType.Info, ex);
            }
        }

        private void OnPortCommunicationError(object sender, CommunicationExceptionEventArgs e)
        {
            InvokeCommunicationError(sender, e);
        }

        /// <summary>
        /// Buffers that fail to deserialize are dropped without notice.
        /// </summary>
        private void OnPortMessageReceivedFromPhysicalPort(byte[] buffer)
        {
            SMApplicationMessage message;

            if (!XmlData.Deserialize(buffer, typeof(SMApplicationMessage), out message))
                return;

            InvokeMessageReceived(message);
        }

        #endregion Methods
    }
}
