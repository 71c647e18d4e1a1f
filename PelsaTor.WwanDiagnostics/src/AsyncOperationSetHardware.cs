/*
 * Runs one reset or LDF command for the device as a progress-dialog operation and hands the caller
 * a typed response. The static Invoke packs the caller's request into an SMApplicationMessage,
 * configures a new instance, starts it through the base class's Invoke, then reads the response
 * back out of the same message. StartAsyncOperation picks the concrete type id from the request's
 * runtime type, submits the message through Utility.SubmitCommand, and turns the returned status
 * and result value into an operation result. The notification hooks and the failure action are
 * left empty.
 */
using System;
using PelsaTor.Presentation;
using System.Windows.Forms;
using PelsaTor.Common;
using IXVEVO.Controls;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Defines a class that is derived from WaitforNotificationOperation.
    /// Defines some additional properties, methods and events to use it
    /// to show the results of an operation. 
    /// </summary>
    public class AsyncOperationSetHardware : WaitForNotificationOperation<EventArgs>
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        protected AsyncOperationSetHardware()
        {
            // Every instance shows a progress dialog with its Cancel button disabled, acts on
            // success, failure and timeout alike, and keeps results out of a child window.
            showProgressDialog = true;
            takeAction = TakeAction.SuccessAction | TakeAction.FailureAction | TakeAction.TimeoutAction;
            disableCancelButton = true;
            showResultsInChildWindow = false;

        }
        /// <summary>
        /// Invoke the given operation.
        /// </summary>
        public static AsyncOperationSetHardware Invoke(
            HPForm ownerForm, object param, PoundPoundCommandType ti, 
            string strOpTitleKey, int intTimoutInSec, string strAdditionalAdviceMessageKey, ref object output)
        {
            PoundPoundCommandRequestRESET req1 = null;
            PoundPoundCommandRequestLDF req2 = null;

            AsyncOperationSetHardware ret = new AsyncOperationSetHardware();
            SMApplicationMessage app = new SMApplicationMessage();

            // This generic type id does not last: StartAsyncOperation overwrites it with PPC_RESET
            // or PPC_LDF according to the type of Param.
            app.TypeId = ProfileAction.PPC.ToString();


            // ti must match param's runtime type, a PoundPoundCommandRequestRESET for RESET and a
            // PoundPoundCommandRequestLDF for LDF, or the cast throws InvalidCastException; any
            // other command type leaves Param unset here.
            switch (ti)
            {
                case PoundPoundCommandType.PPC_RESET:
                   req1 = (PoundPoundCommandRequestRESET)param;
                   app.Param = req1;
                    break;

                case PoundPoundCommandType.PPC_LDF:
                   req2 = (PoundPoundCommandRequestLDF)param; 
                    app.Param = req2;
                    break;

            }
            // The message, owner form, title key and timeout in seconds are stored on the instance
            // before the progress form is created and Invoke starts it.
            ret.operationCommand = app;
            ret.parentForm = ownerForm;
            ret.DebugMode = true;
            ret.operationTitle = strOpTitleKey;
            ret.timeout = intTimoutInSec;
            // to open the progress dialog modelessly in an expandable way.
            ret.additionalAdviceMessageKey = strAdditionalAdviceMessageKey;
            // The progress form receives the configured operation itself.
            ret.progressForm = new FormCustomAsyncOperationProgress(ret);

            // Output is read only after this call returns, from the message that
            // StartAsyncOperation may have replaced during submission.
            ret.Invoke();

            // Each branch falls back to a newly created empty response of the matching type, for
            // instance when Param still holds the request object rather than a response.
            switch (ti)
            {
                case PoundPoundCommandType.PPC_RESET:
                    // After submission, Param holds the response object. When no response survives,
                    // an empty response is returned so the caller never gets null.
                    if (ret.operationCommand != null && ret.operationCommand.Param is PoundPoundCommandResponseRESET)
                        output = (PoundPoundCommandResponseRESET)ret.operationCommand.Param;
                    else
                        {
                            PoundPoundCommandResponseRESET rsp = new PoundPoundCommandResponseRESET();
                            output = rsp;
                        }
                    break;

                case PoundPoundCommandType.PPC_LDF:
                    if (ret.operationCommand != null && ret.operationCommand.Param is PoundPoundCommandResponseLDF)
                        output = (PoundPoundCommandResponseLDF)ret.operationCommand.Param;
                    else
                    {
                        PoundPoundCommandResponseLDF rsp = new PoundPoundCommandResponseLDF();
                        output = rsp;
                    }
                    break;
            }           
            // The caller also gets the finished operation, so its state can be inspected beside
            // the output.
            return ret;
        }

        /// <summary>
        /// Event handler called when operation has finished.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Events arguments</param>
        private static void operation_OperationFinished(object sender, EventArgs e)
        {
        }

        #region Overrides

        /// <summary>
        /// No notification subscription is made; the result comes from the reply to the command
        /// submitted in StartAsyncOperation.
        /// </summary>
        protected override void SubscribeToNotification()
        {
        }

        protected override void UnsubscribeFromNotification()
        {
        }

        /// <summary>
        /// The result starts as Processing and is only ever changed to Failure, so a command
        /// answered with OK returns Processing.
        /// </summary>
        protected override AsyncOperation.OperationResults StartAsyncOperation()
        {
            OperationResults opResult = OperationResults.Processing;

            CommandStatus cs = default(CommandStatus);

            PoundPoundCommandResponseRESET rsp2;
            PoundPoundCommandResponseLDF rsp3;

            rsp2 = null;
            rsp3 = null;

            // The request's runtime type selects the concrete type id; if Param is neither request
            // type, nothing is submitted and cs keeps its default value.
            if (this.operationCommand.Param is PoundPoundCommandRequestLDF)
            {
                this.operationCommand.TypeId = ProfileAction.PPC_LDF.ToString ();
                // SubmitCommand takes the message by ref, so operationCommand may afterwards be a
                // different object whose Param holds the response.
                cs = Utility.SubmitCommand( ref operationCommand );
                if ( cs == CommandStatus.REPLYIN )
                {
                    // Command is submitted and the result comes back before timeout
                    if ( this.operationCommand != null )
                        rsp3 = (PoundPoundCommandResponseLDF)this.operationCommand.Param;
                }
            }
            else if (this.operationCommand.Param is PoundPoundCommandRequestRESET)
            {
                this.operationCommand.TypeId = ProfileAction.PPC_RESET.ToString ();
                cs = Utility.SubmitCommand( ref operationCommand );
                if ( cs == CommandStatus.REPLYIN )
                {
                    // Command is submitted and the result comes back before timeout
                    if ( this.operationCommand != null )
                        rsp2 = (PoundPoundCommandResponseRESET)this.operationCommand.Param;
                }
            }

            // Any status other than REPLYIN fails the operation: TIMEDOUT gives the description
            // Timeout and every other status gives Failed before processing.
            if ( cs != CommandStatus.REPLYIN )
            {
                opResult = this.OperationResult = OperationResults.Failure;
                this.errorDescription = (cs==CommandStatus.TIMEDOUT) ? "Timeout" : "Failed before processing";
            }
            else
            {
                // A reply arrived, but only a result value of exactly OK counts as success; any
                // other value becomes the error description as it stands.
                if (this.operationCommand.Result.value != "OK")
                {
                    opResult = this.OperationResult = OperationResults.Failure;
                    this.errorDescription = operationCommand.Result.value;
                }
            }

            return opResult;
        }

        /// <summary>
        /// Replaces the base class's failure handling with nothing.
        /// </summary>
        protected override void FailureAction()
        {
        }

        #endregion Overrides

    }
}
