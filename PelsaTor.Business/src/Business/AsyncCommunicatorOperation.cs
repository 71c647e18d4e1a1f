/*
 * Base for operations that send one SMApplicationMessage through a Controller and turn the outcome
 * into an operation result. StartAsyncOperation hands the submission to a background delegate, and
 * the callback calls EndInvoke on that delegate to finish the asynchronous call. A timeout or
 * failed submit yields a localized error text, and a reply whose Result is missing or not "OK"
 * yields that reply's value as the error; both set the result to Failure. Exceptions on the
 * background thread are re-raised on the application thread.
 */
using System;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;


namespace PelsaTor.Business
{
    public abstract class AsyncCommunicatorOperation : AsyncOperation
    {
        private Controller _controller;
        /// <summary>
        /// The request to send; SubmitCommand takes it by ref, so after a submit this field may
        /// refer to the reply message instead.
        /// </summary>
        protected SMApplicationMessage operationCommand;


        protected AsyncCommunicatorOperation(Controller controller, bool showProgressWindow, object owner)
            : base(showProgressWindow, owner)
        {
            Controller = controller;
        }


        protected AsyncCommunicatorOperation(Controller controller, int timeout,
            SMApplicationMessage operationCommand, bool showProgressWindow, object owner)
            : base(timeout, showProgressWindow, owner)
        {
            Controller = controller;
            this.operationCommand = operationCommand;
        }


        protected Controller Controller
        {
            get { return _controller; }
            private set { _controller = value; }
        }


        protected override void StartAsyncOperation()
        {
            // Subclasses built with the constructor that takes no command must set this field
            // before starting; otherwise nothing is sent and the result is left unchanged.
            if (operationCommand == null)
            {
                return;
            }
            
            VoidDelegate startAsyncOperation = () =>
            {
                try
                {
                    OperationResults status = OperationResults.Processing;
                    CommandStatus commandStatus = Controller.SubmitCommand(ref operationCommand);
                    if (commandStatus != CommandStatus.Success)
                    {
                        // Only CommandStatus.Timeout gets the timeout text; every other
                        // non-success status is reported as failing before processing.
                        errorDescription = commandStatus == CommandStatus.Timeout ?
                            SR_AppController.GetString("AsyncCommunicatorOperation_Timeout") :
                            SR_AppController.GetString("AsyncCommunicatorOperation_Failed_BeforeProcessing");
                        status = OperationResults.Failure;

                        OperationResult = status;
                    }
                    else
                    {
                        // The controller accepted the message, but the service's own answer must
                        // also be exactly "OK" for the operation to count as successful.
                        if (operationCommand.Result == null || operationCommand.Result.value != "OK")
                        {
                            errorDescription = operationCommand.Result != null ? operationCommand.Result.value : "Result is null.";
                            status = OperationResults.Failure;

                            OperationResult = status;
                        }
                    }
                }
                catch (Exception e)
                {
                    // This runs on a pool thread, so the exception is wrapped and thrown on the
                    // WPF dispatcher thread instead.
                    ApplicationManager.RethrowExceptionInApplicationThread(e);
                }
            };

            // The delegate itself is passed as the state so that the callback can call EndInvoke
            // on it.
            startAsyncOperation.BeginInvoke(new AsyncCallback(AsyncOperationCallback), startAsyncOperation);
        }


        private void AsyncOperationCallback(IAsyncResult ar)
        {
            VoidDelegate action = ar.AsyncState as VoidDelegate;
            if (action != null)
            {
                action.EndInvoke(ar);
                return;
            }

            SMTraceUtility.Trace(SMTraceSeverity.SM_INTERNAL_INFO,
                "object 'AsyncState' is not of Type 'VoidDelegate'");
        }
    }
}
