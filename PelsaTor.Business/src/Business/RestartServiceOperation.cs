/*
 * Restarts the SMManager service as a blocking asynchronous operation. Invoke builds the
 * operation, sets forceRestart and starts it. StartAsyncOperation then runs a delegate through
 * BeginInvoke that pauses application monitoring and restarts the service when forced or when it
 * is not running. The completion callback sets OperationResult from whether the service now runs,
 * and OnOperationFinished passes that result to the caller's handler.
 */
using System;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business
{
    internal class RestartServiceOperation : AsyncOperation
    {
        private readonly GenericEventHandler<OperationResults> _onFinished;
        /// <summary>
        /// Invoke overwrites this default from its argument before starting the operation.
        /// </summary>
        private bool forceRestart = true;
        /// <summary>
        /// The background delegate assigns this before the completion callback runs, and
        /// CheckOperationStatus depends on that.
        /// </summary>
        private Service service;

        protected RestartServiceOperation(GenericEventHandler<OperationResults> onFinished,
            bool showProgressWindow, object owner)
            : base(showProgressWindow, owner)
        {
            // The same timeout is also passed to Stop as seconds, so changing it alters both the
            // operation limit and the stop wait.
            timeout = 30;
            takeAction = TakeAction.FailureAction | TakeAction.TimeoutAction;
            isBlocking = true;
            _onFinished = onFinished;
        }

        protected override void StartAsyncOperation()
        {
            EventHandler stopService = (s, p) =>
                {
                    ApplicationManager.Instance.Stop(); // stop monitoring service
                    service = new Service("SMManager");
                    // restart service if this is what the client wants or else the service is already stopped.
                    // i.e if the service is stopped restart it because it may be down
                    if (forceRestart || !service.IsRunning())
                    {
                        // wait for the service to stop.
                        if (service.Stop(TimeSpan.FromSeconds(timeout)))
                        {
                            if (service.Start())
                            {
                                // start monitoring service
                                ApplicationManager.Instance.Start();
                            }
                        }
                    }
                    else
                    {
                        ApplicationManager.Instance.Start();
                    }
                };

            // AsyncState carries the delegate itself so that AsyncCallback can call EndInvoke on
            // it; the lambda ignores the null sender and the empty arguments.
            stopService.BeginInvoke(null, EventArgs.Empty, AsyncCallback, stopService);
        }

        private void AsyncCallback(IAsyncResult asyncResult)
        {
            if (asyncResult != null)
            {
                var callbackInfo = asyncResult.AsyncState as EventHandler;
                if (callbackInfo != null) callbackInfo.EndInvoke(asyncResult);
            }
            // If the delegate threw, EndInvoke rethrows that exception and this status check is
            // not reached.
            CheckOperationStatus(null);
        }

        #region Overrides of AsyncOperation

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.RestartService; }
        }

        /// <summary>
        /// The newStatus argument is ignored. For example, a forced restart whose Start returns
        /// false leaves the service stopped, which yields Failure.
        /// </summary>
        protected override void CheckOperationStatus(object newStatus)
        {
            OperationResult = service.IsRunning() ? OperationResults.Success : OperationResults.Failure;
        }

        /// <summary>
        /// Returns an operation that is already running; onFinished receives the final result
        /// later, through OnOperationFinished.
        /// </summary>
        public static RestartServiceOperation Invoke(bool forceRestart, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            SMTraceUtility.Info(TraceType.Information, "Restarting Service. While this might resovle the problem. The actual problem causing the service to malfunction should be fixed.");
            var operation = new RestartServiceOperation(onFinished, showProgressWindow, owner);
            operation.forceRestart = forceRestart;
            operation.Invoke();
            return operation;
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            // The caller's handler runs after the base finishing logic, with this operation as the
            // sender.
            if (_onFinished != null) _onFinished(this, new GenericEventArgs<OperationResults>(OperationResult));
        }

        #endregion
    }
}
