/*
 * Wraps another communicator: callers queue outgoing messages, one dedicated output thread sends
 * them, and incoming messages are routed through this object's ProcessReceivedMessage.
 * StartCommunication creates the queue, its lock, the wait events and the thread before starting
 * the inner communicator, so SendMessage can only be called after a start; each start builds these
 * objects anew. StopCommunication stops the inner communicator, signals the output thread and
 * waits for it to end. With notifySubscribersInSeparateThreads set, each subscriber is notified on
 * a thread-pool thread, and any exception it throws is handed to
 * Manager.RethrowExceptionInApplicationThread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Communication
{
    internal class QueueCommunicator : Communicator
    {
        #region member variables

        readonly Communicator _innerCommunicator;
        AutoResetEvent _dataReady;
        bool _notifySubscribersInSeparateThreads;
        Thread _outputThread;
        ManualResetEvent _stopEvent;
        ReaderWriterLock _transmitLock;
        Queue<SMApplicationMessage> _transmitQueue;

        delegate void SeparateThreadSubscriberNotificationHandler(ISubscriber targetSubscriber, SMApplicationMessage incommingMessage);
        readonly SeparateThreadSubscriberNotificationHandler _incommingMessageNotifierCallback;

        #endregion

        #region constructor

        internal QueueCommunicator(Communicator innerCommunicator, bool notifySubscribersInSeparateThreads)
        {
            // Rejects a null inner communicator before any field is set.
            if (innerCommunicator == null) throw new Exception("QueueCommunicator constructor: Target Communicator for wrapping can't be null!");
            _notifySubscribersInSeparateThreads = notifySubscribersInSeparateThreads;
            _innerCommunicator = innerCommunicator;
            // Built once and reused for every asynchronous notification. Exceptions are caught
            // here and passed to the application thread, since nothing waits on the result of the
            // asynchronous call.
            _incommingMessageNotifierCallback = delegate(ISubscriber targetSubscriber, SMApplicationMessage incommingMessage)
            {
                try
                {
                    targetSubscriber.Notify(incommingMessage);
                }
                catch (Exception ex)
                {
                    Manager.RethrowExceptionInApplicationThread(ex);
                }
            };

            // From here on, messages received by the inner communicator are handled by this
            // wrapper's ProcessReceivedMessage, so subscribers registered on the wrapper receive
            // them.
            _innerCommunicator.RedirectMessageReceivedCallback(ProcessReceivedMessage);
        }

        #endregion

        #region properties

        /// <summary>
        /// Read on each notification, so a change affects only later messages.
        /// </summary>
        internal bool NotifySubscribersInSeparateThreads
        {
            get { return _notifySubscribersInSeparateThreads; }
            set { _notifySubscribersInSeparateThreads = value; }
        }

        #endregion

        #region protected members

        protected override void NotifySubscriberWithIncommingMessage(ISubscriber targetSubscriber, SMApplicationMessage incommingMessage)
        {
            // BeginInvoke returns at once, so several subscribers can run at the same time and in
            // any order.
            if (_notifySubscribersInSeparateThreads)
                _incommingMessageNotifierCallback.BeginInvoke(targetSubscriber, incommingMessage, null, null);
            else
                base.NotifySubscriberWithIncommingMessage(targetSubscriber, incommingMessage);
        }

        #endregion

        #region internal members

        /// <summary>
        /// Enqueues under the writer lock and signals _dataReady after releasing it. Several calls
        /// before the output thread wakes leave the AutoResetEvent set only once, which is enough
        /// because the thread drains the whole queue. A failed enqueue is traced, not rethrown.
        /// </summary>
        protected internal override void SendMessage(SMApplicationMessage message)
        {
            _transmitLock.AcquireWriterLock(-1);
            try
            {
                try
                {
                    _transmitQueue.Enqueue(message);
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.SendMessage() execution failed!"));
                    SMTraceUtility.Trace(0, ex);
                }
            }
            finally
            {
                _transmitLock.ReleaseWriterLock();
            }

            _dataReady.Set();
        }

        internal override void StartCommunication()
        {
            // Does nothing while _enabled is set, so a second start creates no second output
            // thread or queue.
            if (_enabled) return;

            SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.StartCommunication() execution started!"));
            base.StartCommunication();

            // New objects are created on every start, so messages still queued at the last stop
            // are discarded.
            _transmitLock = new ReaderWriterLock();
            _transmitQueue = new Queue<SMApplicationMessage>();

            _stopEvent = new ManualResetEvent(false);
            _dataReady = new AutoResetEvent(false);

            try
            {
                _outputThread = new Thread(OutputThreadStart) { Priority = ThreadPriority.Normal };
                _outputThread.Start();
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.StartCommunication() execution failed!"));
                SMTraceUtility.Trace(0, ex);
            }

            // Handlers are attached before the inner communicator starts, so a connection or error
            // during startup is not missed.
            _innerCommunicator.Connected += new EventHandler(_innerCommunicator_Connected);
            _innerCommunicator.CommunicationError += new EventHandler<Common.CommunicationExceptionEventArgs>(_innerCommunicator_CommunicationError);
            _innerCommunicator.StartCommunication();


            SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.StartCommunication() executed!"));
        }

        void _innerCommunicator_Connected(object sender, EventArgs e)
        {
            // Removes itself after the first connection, so _connected is raised once per start,
            // and StartCommunication attaches it again. The new EventHandler matches the attached
            // one because delegates with the same target and method compare equal.
            _innerCommunicator.Connected -= new EventHandler(_innerCommunicator_Connected);
            if (_connected != null)
                _connected(this, EventArgs.Empty);
        }

        void _innerCommunicator_CommunicationError(object sender, Common.CommunicationExceptionEventArgs e)
        {
            InvokeCommunicationError(this, e);
        }

        internal override void StopCommunication()
        {
            if (!_enabled) return;
            SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.StopCommunication() execution started!"));
            _innerCommunicator.CommunicationError -= new EventHandler<Common.CommunicationExceptionEventArgs>(_innerCommunicator_CommunicationError);
            // The inner communicator is stopped before the output thread is signalled. Join then
            // blocks until the thread has finished any send batch it is in.
            _innerCommunicator.StopCommunication();

            _stopEvent.Set();

            _outputThread.Join();
            _outputThread = null;

            base.StopCommunication();
            SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.StopCommunication() executed!"));
        }
        #endregion

        #region threading members
        /// <summary>
        /// Runs until the stop event or ThreadingHelper.GlobalStopEvent is signalled. Any exception
        /// outside a single send ends the thread after tracing; later SendMessage calls then only
        /// fill the queue.
        /// </summary>
        private void OutputThreadStart()
        {
            try
            {
                Queue<SMApplicationMessage> messagesToSendQueue = new Queue<SMApplicationMessage>();
                ReaderWriterLock messagesToSendLockline = new ReaderWriterLock();
                WaitHandle[] waitHandles = new WaitHandle[3];

                while (true)
                {
                    waitHandles[0] = _stopEvent;
                    waitHandles[1] = _dataReady;
                    waitHandles[2] = ThreadingHelper.GlobalStopEvent;

                    // WaitAny reports the lowest signalled index, so a stop wins over pending
                    // data, and any messages still queued are left unsent.
                    int index = WaitHandle.WaitAny(waitHandles);

                    if (index == 0 || index == 2) //stop event or End app event signaled
                    {
                        break;
                    }

                    messagesToSendLockline.AcquireWriterLock(-1);
                    try
                    {
                        // The shared queue is emptied into the local one under the lock. The lock
                        // is released before sending, so callers of SendMessage are not blocked by
                        // slow sends.
                        _transmitLock.AcquireWriterLock(-1);
                        try
                        {
                            while (_transmitQueue.Count > 0)
                                messagesToSendQueue.Enqueue(_transmitQueue.Dequeue());
                        }
                        finally
                        {
                            if (_transmitLock.IsWriterLockHeld)
                                _transmitLock.ReleaseWriterLock();
                        }

                        // A send failure is traced and the remaining messages are still sent.
                        while (messagesToSendQueue.Count > 0)
                        {
                            try
                            {
                                _innerCommunicator.SendMessage(messagesToSendQueue.Dequeue());
                            }
                            catch (Exception ex)
                            {
                                SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.OutputThreadStart() send failed!"));
                                SMTraceUtility.Trace(0, ex);
                            }
                        }
                    }
                    finally
                    {
                        if (messagesToSendLockline.IsWriterLockHeld)
                            messagesToSendLockline.ReleaseWriterLock();
                    }

                    // Messages that arrive during a send batch or this pause leave _dataReady set,
                    // so they go out on the next pass.
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Info(1, string.Format("\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}", GetType().Name, "QueueCommunicator.OutputThreadStart() execution failed!"));
                SMTraceUtility.Trace(0, ex);
            }
        }

        #endregion
    }
}
