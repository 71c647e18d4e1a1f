/*
 * Sends a production hardware command, either a RESET or an LDF request, to the service and
 * returns the matching response through a ref parameter. Invoke builds the message around the
 * caller's request object, sets debug mode and the timeout, starts the operation, and then reads
 * the reply back from the message's Param. The StartAsyncOperation override picks the message type
 * from the request's type and submits it directly instead of through the base class's background
 * delegate. Success needs both a successful submit and a reply value of "OK".
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;


namespace PelsaTor.Business
{
    internal class AsyncOperationSetHardware : AsyncCommunicatorOperation
    {
        protected AsyncOperationSetHardware(Controller controller, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            takeAction = TakeAction.FailureAction | TakeAction.SuccessAction | TakeAction.TimeoutAction;
        }

        /// <summary>
        /// The param must be the request class that matches ti, or the cast throws
        /// InvalidCastException. For any other ti value, Param stays null and output is not
        /// assigned.
        /// </summary>
        public static AsyncOperationSetHardware Invoke(Controller controller, object param,
                PoundPoundCommandType ti,
                string strOpTitleKey, int intTimoutInSec, ref object output, bool showProgressWindow, object owner)
        {
            PoundPoundCommandRequestRESET reset = null;
            PoundPoundCommandRequestLDF ldf = null;

            var operation = new AsyncOperationSetHardware(controller, showProgressWindow, owner);
            operation.operationCommand = new SMApplicationMessage();
            // This is a placeholder: StartAsyncOperation replaces TypeId according to the type of
            // Param.
            operation.operationCommand.TypeId = ProfileAction.AirplaneMode.ToString();


            switch (ti)
            {
                case PoundPoundCommandType.PP_RESET:
                    {
                        reset = (PoundPoundCommandRequestRESET)param;

                        operation.operationCommand.Param = reset;
                        break;
                    }
                case PoundPoundCommandType.PP_LDF:
                    {
                        ldf = (PoundPoundCommandRequestLDF)param;
                        
                        operation.operationCommand.Param = ldf;
                        break;
                    }
            }

            operation.DebugMode = true;
            operation.timeout = intTimoutInSec;
            operation.Invoke();

            switch (ti)
            {
                case PoundPoundCommandType.PP_RESET:
                    {
                        // After a successful submit Param holds the reply; a reply of another type,
                        // or none, gives an empty response.
                        if (operation.operationCommand != null)
                            output = operation.operationCommand.Param as PoundPoundCommandResponseRESET ?? new PoundPoundCommandResponseRESET();
                        else
                            output = new PoundPoundCommandResponseRESET();
                        break;
                    }
                // Same rule as RESET: a missing reply, or one of another type, leaves an empty LDF
                // response.
                case PoundPoundCommandType.PP_LDF:
                    {
                        if (operation.operationCommand != null)
                            output = operation.operationCommand.Param as PoundPoundCommandResponseLDF ?? new PoundPoundCommandResponseLDF();
                        else
                            output = new PoundPoundCommandResponseLDF();
                        break;
                    }
            }

            return operation;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.SetHardware; }
        }

        protected override void StartAsyncOperation()
        {
            var commandStatus = CommandStatus.NotSet;
            PoundPoundCommandResponseRESET resetResponse = null;
            PoundPoundCommandResponseLDF ldfResponse = null;

            // An LDF request is sent as HardwareProductionEnd and a RESET request as
            // HardwareProduction.
            if (operationCommand.Param is PoundPoundCommandRequestLDF)
            {
                operationCommand.TypeId = ProfileAction.HardwareProductionEnd.ToString();
                commandStatus = Controller.SubmitCommand(ref operationCommand);
                if (commandStatus == CommandStatus.Success)
                {
                    if (operationCommand != null)
                        ldfResponse = operationCommand.Param as PoundPoundCommandResponseLDF;
                }
            }
            else if (operationCommand.Param is PoundPoundCommandRequestRESET)
            {
                operationCommand.TypeId = ProfileAction.HardwareProduction.ToString();
                commandStatus = Controller.SubmitCommand(ref operationCommand);
                if (commandStatus == CommandStatus.Success)
                {
                    if (operationCommand != null)
                        resetResponse = operationCommand.Param as PoundPoundCommandResponseRESET;
                }
            }

            // If Param is neither request type, nothing is submitted and commandStatus stays
            // NotSet, so the operation fails with the before-processing text.
            if (commandStatus != CommandStatus.Success)
            {
                OperationResult = OperationResults.Failure;

                errorDescription = commandStatus == CommandStatus.Timeout ?
                    SR_AppController.GetString("AsyncCommunicatorOperation_Timeout") :
                    SR_AppController.GetString("AsyncCommunicatorOperation_Failed_BeforeProcessing");
            }
            else
            {
                // A reply value other than "OK" is copied as the error description.
                if (operationCommand.Result.value != "OK")
                {
                    OperationResult = OperationResults.Failure;
                    errorDescription = operationCommand.Result.value;
                }
                else
                    OperationResult = OperationResults.Success;
            }
        }

        /// <summary>
        /// Left empty because the outcome is decided entirely in StartAsyncOperation, so status
        /// updates passed here are ignored.
        /// </summary>
        protected override void CheckOperationStatus(object newStatus)
        {
        }
    }
}
