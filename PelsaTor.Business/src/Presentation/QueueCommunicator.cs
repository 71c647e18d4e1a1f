/*
 * Wraps another Communicator so that sending does not block the caller on the inner transport.
 * SendMessage puts each message and its sent-callback into a locked queue and signals an event. A
 * dedicated output thread drains the queue in batches and hands each item to the inner
 * communicator's SendMessage. StartCommunication creates the queue, lock and events, starts that
 * thread and then the inner communicator; StopCommunication stops the inner communicator, signals
 * the thread to exit and joins it. Received messages are routed from the inner communicator to
 * this instance, and subscriber notification can run on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    internal sealed class QueueCommunicator : Communicator
    {
        /// <summary>
        /// Pairs a message with the callback passed to SendMessage, so the output thread can
        /// forward both unchanged to the inner communicator.
        /// </summary>
        private struct QueueItem
        {
            public SMApplicationMessage Message;
            public Communicator.MessageSentDelegate OnMessageSent;

            public QueueItem(SMApplicationMessage message, Communicator.MessageSentDelegate onMessageSent)
            {
                Message = message;
                OnMessageSent = onMessageSent;
            }
        }

        /// <summary>
        /// This signature exists so that BeginInvoke can run one subscriber's Notify call
        /// asynchronously on a thread-pool thread.
        /// </summary>
        private delegate void SeparateThreadSubscriberNotificationHandler(ISubscriber targetSubscriber,
            SMApplicationMessage incommingMessage);

        /// <summary>
        /// Built once in the constructor; its only target calls Notify on the subscriber it is
        /// given.
        /// </summary>
        private readonly SeparateThreadSubscriberNotificationHandler _incommingMessageNotifierCallback;
        private readonly Communicator _innerCommunicator;
        /// <summary>
        /// Auto-reset, so each Set allows one wake-up and several Sets before a wake collapse into
        /// one; nothing is lost because each wake drains the whole queue.
        /// </summary>
        private AutoResetEvent _dataReady;
        private bool _notifySubscribersInSeparateThreads;
        private Thread _outputThread;
        /// <summary>
        /// _stopEvent, _dataReady, _transmitLock and _transmitQueue are null until
        /// StartCommunication creates them, so SendMessage relies on a prior start.
        /// </summary>
        private ManualResetEvent _stopEvent;
        private ReaderWriterLock _transmitLock;
        private Queue<QueueItem> _transmitQueue;

        internal QueueCommunicator(Communicator innerCommunicator, bool notifySubscribersInSeparateThreads)
        {
            // Every send and receive goes through the inner communicator, so the wrapper cannot
            // work without one.
            if (innerCommunicator == null)
            {
                throw new Exception("QueueCommunicator constructor: Target Communicator for wrapping can't be null!");
            }

            _notifySubscribersInSeparateThreads = notifySubscribersInSeparateThreads;
            _innerCommunicator = innerCommunicator;

            // The anonymous method is the only target of this delegate; += on the still-null field
            // simply assigns it.
            _incommingMessageNotifierCallback += delegate(ISubscriber targetSubscriber,
                                                          SMApplicationMessage incommingMessage)
                                                     {
                                                         targetSubscriber.Notify(incommingMessage);
                                                     }
                ;
            // Registered in the constructor, so received messages are routed to this wrapper's
            // ProcessReceivedMessage before StartCommunication ever starts the inner communicator.
            _innerCommunicator.RedirectMessageReceivedCallback(
                new MessageReceivedHandler(ProcessReceivedMessage));
        }


        /// <summary>
        /// Can be changed at any time; each notification reads the current value.
        /// </summary>
        internal bool NotifySubscribersInSeparateThreads
        {
            get { return _notifySubscribersInSeparateThreads; }
            set { _notifySubscribersInSeparateThreads = value; }
        }

        protected override void NotifySubscriberWithIncommingMessage(ISubscriber targetSubscriber,
            SMApplicationMessage incommingMessage)
        {
            // When true, BeginInvoke queues Notify on a thread-pool thread and returns at once, so
            // a slow subscriber does not hold up the caller, but notifications can then run
            // concurrently and in any order.
            if (_notifySubscribersInSeparateThreads)
            {
                _incommingMessageNotifierCallback.BeginInvoke(targetSubscriber, incommingMessage, null, null);
            }
            else
            {
                base.NotifySubscriberWithIncommingMessage(targetSubscriber, incommingMessage);
            }
        }

        protected internal override void SendMessage(SMApplicationMessage message,
            MessageSentDelegate onMessageSent)
        {
            // The writer lock is held only for the enqueue, so callers never wait on the network;
            // -1 means wait with no timeout.
            _transmitLock.AcquireWriterLock(-1);
            try
            {
                _transmitQueue.Enqueue(new QueueItem(message, onMessageSent));
            }
            catch (Exception e)
            {
                // A failed enqueue is traced and not rethrown to the caller.
                PelsaTor.Common.SMTraceUtility.Trace(SeverityLevel.Fatal, e);
            }
            finally
            {
                _transmitLock.ReleaseWriterLock();
            }

            // Signalled after the lock is released and the item is in the queue, so the woken
            // output thread finds it.
            _dataReady.Set();
        }

        internal override void StartCommunication()
        {
            PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Draft, "UCM::QueueCommunicator Calling StartCommunication");

            // Prevents a second start; _enabled is a base-class field that this method does not
            // set itself.
            if (!_enabled)
            {
                PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Notification,
                                                      string.Format(
                                                          "\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
                                                          GetType().Name,
                                                          "QueueCommunicator.StartCommunication() execution started!"));

                base.StartCommunication();

                // The queue, lock and events must exist before the output thread starts, because
                // it waits on the events immediately.
                _transmitLock = new ReaderWriterLock();
                _transmitQueue = new Queue<QueueItem>();
                _stopEvent = new ManualResetEvent(false);
                _dataReady = new AutoResetEvent(false);

                try
                {
                    // A failure to create or start the thread is traced and startup continues.
                    _outputThread = new Thread(OutputThreadStart);
                    _outputThread.Name = "QueueCommunicator.OutputThread";
                    _outputThread.Priority = ThreadPriority.Normal;
                    _outputThread.Start();
                }
                catch (Exception e)
                {
                    PelsaTor.Common.SMTraceUtility.Trace(SeverityLevel.Fatal, e.Message);
                }

                // Subscribed before the inner communicator starts, so a Connected raised during
                // that start still reaches this handler.
                _innerCommunicator.Connected += new EventHandler(_innerCommunicator_Connected);

                PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Draft,
                                                      "UCM::QueueCommunicator Calling SocketCommunicator::StartCommunication");
                _innerCommunicator.StartCommunication();

                PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Notification,
                                                      string.Format(
                                                          "\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
                                                          GetType().Name,
                                                          "QueueCommunicator.StartCommunication() executed!"));
            }
        }

        /// <summary>
        /// Relays the inner communicator's Connected event once as this wrapper's own, with the
        /// wrapper as sender, then unsubscribes; StartCommunication subscribes again on each start.
        /// </summary>
        private void _innerCommunicator_Connected(object sender, EventArgs e)
        {
            PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Draft, "UCM::QueueCommunicator SocketCommunicator is Connected ");
            _innerCommunicator.Connected -= new EventHandler(_innerCommunicator_Connected); //clear it, until need again;

            // _connected is null when no handler is attached.
            if (null != _connected)
            {
                _connected(this, EventArgs.Empty);
            }
        }

        internal override void StopCommunication()
        {
            PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Notification, "UCM::QueueCommunicator Stopping SocketCommunicator ");
            if (_enabled)
            {
                PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Notification,
                                                      string.Format(
                                                          "\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
                                                          GetType().Name,
                                                          "QueueCommunicator.StopCommunication() execution started!"));

                // The inner communicator is stopped before the output thread is told to exit.
                _innerCommunicator.StopCommunication();

                // Join blocks until the output thread sees the stop event, including finishing any
                // batch it is sending at that moment.
                _stopEvent.Set();
                _outputThread.Join();
                _outputThread = null;

                base.StopCommunication();

                PelsaTor.Common.SMTraceUtility.Info(SeverityLevel.Notification,
                                                      string.Format(
                                                          "\nCOMMUNICATION\n\tType:\t{0}\n\tMess:\t{1}",
                                                          GetType().Name,
                                                          "QueueCommunicator.StopCommunication() executed!"));
            }
        }

        /// <summary>
        /// Runs on the output thread until the stop event fires or an exception escapes outside the
        /// per-message try.
        /// </summary>
        private void OutputThreadStart()
        {
            try
            {
                // Local batch queue: items are moved here under _transmitLock and sent after that
                // lock is released, so SendMessage callers only wait for the move, never for the
                // sends.
                Queue<QueueItem> messagesToBeSent = new Queue<QueueItem>();
                ReaderWriterLock messagesToBeSentLock = new ReaderWriterLock();
                WaitHandle[] eventsArray = new WaitHandle[2];

                while (true)
                {
                    // Stop sits at index 0: when both events are signalled WaitAny returns the
                    // lowest index, so the loop exits rather than sending another batch.
                    eventsArray[0] = _stopEvent;
                    eventsArray[1] = _dataReady;
                    if (WaitHandle.WaitAny(eventsArray) == 0)
                    {
                        break;
                    }

                    messagesToBeSentLock.AcquireWriterLock(-1);
                    try
                    {
                        _transmitLock.AcquireWriterLock(-1);

                        try
                        {
                            // Moves everything queued so far in FIFO order. Example: three
                            // SendMessage calls before one wake give a single pass that moves all
                            // three items.
                            while (_transmitQueue.Count > 0)
                            {
                                messagesToBeSent.Enqueue(_transmitQueue.Dequeue());
                            }
                        }
                        finally
                        {
                            // Checked so the release only runs if the lock was actually acquired.
                            if (_transmitLock.IsWriterLockHeld)
                            {
                                _transmitLock.ReleaseWriterLock();
                            }
                        }

                        while (messagesToBeSent.Count > 0)
                        {
                            QueueItem item = messagesToBeSent.Dequeue();
                            try
                            {
                                // Each send has its own try, so a failing message is traced and
                                // the rest of the batch is still sent.
                                _innerCommunicator.SendMessage(item.Message, item.OnMessageSent);
                            }
                            catch (Exception sendError)
                            {
                                PelsaTor.Common.SMTraceUtility.Trace(SeverityLevel.Fatal, sendError);
                            }
                        }
                    }
                    finally
                    {
                        if (messagesToBeSentLock.IsWriterLockHeld)
                        {
                            messagesToBeSentLock.ReleaseWriterLock();
                        }
                    }

                    // Brief pause between batches; sends arriving meanwhile leave _dataReady
                    // signalled, so they are taken on the next pass.
                    Thread.Sleep(10);
                }
            }
            catch (Exception e)
            {
                // An exception outside a single send ends the thread for good. Later messages stay
                // queued until the next restart.
                PelsaTor.Common.SMTraceUtility.Trace(SeverityLevel.Fatal, e);
            }
        }
    }
}
