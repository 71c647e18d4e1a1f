/*
 * Turns the SIM PIN check on or off by sending a BroadbandSIMPIN, holding the Enabled flag and the
 * PIN, under the set-PIN action. Invoke constructs the operation, starts it and returns it.
 * CheckSimStatus is overridden so that a timeout records a timeout error and nothing else. Because
 * of this, a failed response keeps the result and error from the WWANError instead of going
 * through the WWAN state query that SimOperation runs.
 */
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Defining specific Set pin status operation
    /// </summary>
    internal class SetPinStatus : SimOperation
    {
        private SetPinStatus(bool enablePin, string pin, WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, onFinished, showProgressWindow, owner)
        {
            // The response wait limit is 60, matching ChangePinOperation.
            timeout = 60;

            SMApplicationMessage appMsg = new SMApplicationMessage();
            appMsg.TypeId = ProfileAction.ActionSetPIN.ToString();
            BroadbandSIMPIN setPasswordRequest = new BroadbandSIMPIN();
            setPasswordRequest.Enabled = enablePin;
            setPasswordRequest.PIN = pin;
            appMsg.Param = setPasswordRequest;
            operationCommand = appMsg;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.SetPinStatus; }
        }

        public static SetPinStatus Invoke(
            bool enablePin,
            string pin,
            WwanDeviceController controller,
            GenericEventHandler<OperationResults> onFinished,
            bool showProgressWindow,
            object owner)
        {
            var simOperation = new SetPinStatus(enablePin, pin, controller, onFinished, showProgressWindow, owner);
            simOperation.Invoke();
            
            return simOperation;
        }

        #region SimOperation Implementation
        protected override void CheckSimStatus()
        {
            // Only a timeout is handled here. On failure, the result and error description stay as
            // CheckOperationStatus set them from the response.
            if (OperationResult == OperationResults.Timeout)
            {
                SMTraceUtility.Info((int)DIAG_CNTRL_BITS.DIAG_UTILITY, "ERROR: SetPinStatus command timed out!");
                // A fresh WWANError with the timeout error ID replaces the missing response, so
                // anything reading notificationArgs sees a timeout code.
                notificationArgs = new WWANError();
                notificationArgs.ErrorID = CM_ERROR.CM_API_OP_TIMEOUT;
            }
        }
        #endregion
    }
}
