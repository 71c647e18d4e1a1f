/*
 * Runs work that finishes elsewhere and, on a background thread, waits for its result or a timeout
 * before running follow-up actions. Invoke resets the shared AutoResetEvent and the result, lets
 * the subclass start its work, and announces the start through the static OperationStarted event.
 * It then starts a thread that waits up to timeout seconds. Subclasses report progress through
 * CheckState and CheckOperationStatus, and setting OperationResult to anything but Processing
 * wakes that thread. The thread then calls BeforeProcessResults, runs the action chosen by the
 * result and the takeAction flags, and raises OperationFinished, passing any exception to
 * Manager.RethrowExceptionInApplicationThread.
 */
using System;
using System.Windows.Threading;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business
{
    public abstract class AsyncOperation
    {
        #region Static Properties and Events
        /// <summary>
        /// Static, so one subscription hears the start of every operation of every subclass; it is
        /// raised on the thread that calls Invoke.
        /// </summary>
        public static event EventHandler OperationStarted;
        #endregion
        #region Events
        /// <summary>
        /// Raised on the background waiting thread, not on the thread that called Invoke, so
        /// handlers that touch UI have to marshal to it themselves.
        /// </summary>
        public event EventHandler OperationFinished; 
        #endregion
        #region Protected Members

        protected readonly object _owner;

        /// <summary>
        /// Wait limit in seconds; Invoke multiplies it by 1000 for WaitOne, so 10 gives 10 000 ms.
        /// </summary>
        protected int timeout;
        #endregion
        #region Abstract Methods

        public abstract AsyncOperationType OperationType { get; }

        protected abstract void StartAsyncOperation();

        protected abstract void CheckOperationStatus(object newStatus);


        #endregion

        #region Debug

        public bool DebugMode { get { return mbDebugMode; } set{mbDebugMode=value;} }
        private bool mbDebugMode = false;
        #endregion

        #region Private Members

        /// <summary>
        /// Signalled by the OperationResult setter. An AutoResetEvent stays set until a wait
        /// consumes it, so a result set before the waiting thread starts is not lost.
        /// </summary>
        readonly AutoResetEvent _asyncOperationEvent = null;

        private object _operationStateLocker = new object();

        private OperationResults _operationResult = OperationResults.Processing;
        #endregion

        #region Protected Fields
        protected string errorDescription = string.Empty;

        /// <summary>
        /// Selects which result actions Invoke runs; the default runs the action for every result.
        /// </summary>
        protected TakeAction takeAction = TakeAction.AllActions;

        protected bool isBlocking = false;
        #endregion

        #region Constructors

        /// <summary>
        /// The default timeout is 10 seconds, and the event starts unsignalled.
        /// </summary>
        protected AsyncOperation(bool showProgress, object owner)            
        {
           
            ShowProgressWindow = showProgress;
            _owner = owner;
            timeout = 10;

            _asyncOperationEvent = new AutoResetEvent(false);
        }

        protected AsyncOperation(int timeout, bool showProgress, object owner)
            : this(showProgress, owner)
        {
            this.timeout = timeout;
        }
        #endregion

        #region Flags
        /// <summary>
        /// Bit flags tested with a mask in Invoke. AllActions is 15 (1|2|4|8); Resubmit is 16 and
        /// lies outside that mask.
        /// </summary>
        [Flags]
        protected enum TakeAction
        {
            None = 0,
            DoNothing = None,
            SuccessAction = 1,
            FailureAction = 2,
            TimeoutAction = 4,
            CancelAction = 8,
            AllActions = SuccessAction | FailureAction | TimeoutAction | CancelAction,
            Resubmit = 16
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Advice text looked up by OperationType in the AsyncOperations registry; it is empty when
        /// the type has no entry.
        /// </summary>
        public string AddtionalAdvisaryMessage
        {
            get
            {
                AsyncOperationInfo operationInfo = AsyncOperations.Instance[OperationType];
                if (operationInfo == null)
                {
                    return string.Empty;
                }
                return operationInfo.AdviceMessage;
            }
        }
        public string ResultMessage
        {
            get
            {
                AsyncOperationInfo operationInfo = AsyncOperations.Instance[OperationType];

                if (operationInfo == null)
                {
                    return string.Empty;
                }

                // Only Success, Timeout and Failure have messages; Cancel and Processing fall
                // through to an empty string.
                switch (OperationResult)
                {
                    case OperationResults.Success:
                        return operationInfo.SuccessMessage;
                    case OperationResults.Timeout:
                        return operationInfo.TimeoutMessage;
                    case OperationResults.Failure:
                        return operationInfo.FailureMessage;
                }

                return string.Empty;
            }
        }

        public object Owner
        {
            get { return _owner; }
        }

        public OperationResults OperationResult
        {
            get
            {
                return _operationResult;
            }
            // Processing is ignored, so only a final result can be stored and wake the waiter.
            // Setting the same final value again still signals the event.
            protected set
            {
                lock (_operationStateLocker)
                {
                    if (value == OperationResults.Processing)
                    {
                        return;
                    }

                    if (_operationResult == value)
                    {
                        _asyncOperationEvent.Set();
                    }
                    else
                    {
                        _operationResult = value;
                        _asyncOperationEvent.Set();
                    }
                }
            }
        }

        public string ErrorDescription { get { return errorDescription; } }

        public bool CancelAllowed { get; protected set; }

        public bool CloseDialogAllowed
        {
            get { return _closeDialogAllowed; }
            protected set { _closeDialogAllowed = value; }
        }

        public bool ShowResults { get; protected set; }

        public bool ShowProgressWindow { get; protected set; }

        /// <summary>
        /// Runs on the waiting thread after the wait ends and before the result action is chosen;
        /// the switch reads OperationResult afterwards, so a change made here decides the action.
        /// </summary>
        virtual protected void BeforeProcessResults()
        {
        }
       
        #endregion

        #region Methods
        bool _closeDialogAllowed = true;

        /// <summary>
        /// The event is reset and the result written straight to the field, because the setter
        /// refuses Processing. StartAsyncOperation runs before the waiting thread exists; a result
        /// it sets at once is stored, and the event stays set for the wait to consume.
        /// </summary>
        protected void Invoke()
        {
            _asyncOperationEvent.Reset();
            _operationResult = OperationResults.Processing;
            StartAsyncOperation();

            OnOperationStarted(this);

            new Thread(() =>
            {
                try
                {
                    // WaitOne returns false only on timeout. The result is then turned into
                    // Timeout unless a final result arrived between the end of the wait and this
                    // check.
                    if (!_asyncOperationEvent.WaitOne(timeout * 1000))
                    {
                        if (OperationResult == OperationResults.Processing)
                        {
                            OperationResult = OperationResults.Timeout;
                        }
                    }
                    BeforeProcessResults();
                    // Example: with takeAction = FailureAction | TimeoutAction (6), a Success
                    // result tests 6 & 1 = 0 and runs no action, while Timeout tests 6 & 4 = 4 and
                    // calls TimeoutAction.
                    switch (OperationResult)
                    {
                        case OperationResults.Success:
                            if ((takeAction & TakeAction.SuccessAction) == TakeAction.SuccessAction) SuccessAction();
                            break;
                        case OperationResults.Failure:
                            if ((takeAction & TakeAction.FailureAction) == TakeAction.FailureAction) FailureAction();
                            break;
                        case OperationResults.Timeout:
                            if ((takeAction & TakeAction.TimeoutAction) == TakeAction.TimeoutAction) TimeoutAction();
                            break;
                        case OperationResults.Cancel:
                            if ((takeAction & TakeAction.CancelAction) == TakeAction.CancelAction) CancelAction();
                            break;
                    }

                    // Reached only when no exception escaped an action; otherwise the catch runs
                    // and OperationFinished is not raised.
                    OnOperationFinished();
                }
                catch (Exception ex)
                {
                    // An unhandled exception on this background thread would end the process, so
                    // it is handed to the manager instead.
                    Manager.RethrowExceptionInApplicationThread(ex);
                }
            }) { Name = "Async Command", IsBackground = true }.Start();
        }

        /// <summary>
        /// Each of the four result actions defaults to DefaultAction, which does nothing, so any
        /// behaviour comes from overrides.
        /// </summary>
        protected virtual void CancelAction()
        {
            DefaultAction();
        }

        protected virtual void TimeoutAction()
        {
            DefaultAction();
        }

        protected virtual void FailureAction()
        {
            DefaultAction();
        }

        protected virtual void SuccessAction()
        {
            DefaultAction();
        }

        protected static void OnOperationStarted(AsyncOperation sender)
        {
            if (OperationStarted != null)
                OperationStarted(sender, EventArgs.Empty);
        }

        protected virtual void OnOperationFinished()
        {
            if (OperationFinished != null)
                OperationFinished(this, EventArgs.Empty);
        }
        /// <summary>
        /// Public route for status updates; the subclass decides from newStatus whether to set a
        /// final result.
        /// </summary>
        public void CheckState(object newStatus)
        {
            CheckOperationStatus(newStatus);
        }

        /// <summary>
        /// Wakes the waiting thread with a Cancel result, which runs CancelAction when that flag is
        /// set in takeAction.
        /// </summary>
        public void Cancel()
        {
            OperationResult = OperationResults.Cancel;
        }

        public void DefaultAction()
        {

        }
        #endregion
    }
}
