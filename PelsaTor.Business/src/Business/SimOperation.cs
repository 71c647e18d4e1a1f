/*
 * Base for SIM operations that wait for a WWANError notification from the WWAN controller.
 * CheckOperationStatus maps the error ID to Success or Failure and keeps the error for listeners.
 * On timeout or failure, CheckSimStatus runs. A timeout gets a new timeout error. Otherwise the
 * device state is queried: an idle device turns the result into Success, and a failed query gives
 * Failure with a device-not-ready description. OnOperationFinished calls the callback with the
 * final result and then clears the reference.
 */
using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business
{
    /// <summary>
    /// Base class for operations on the sim card
    /// </summary>
    internal abstract class SimOperation : WaitForNotificationAsyncOperation<WWANError>
    {
        private readonly GenericEventHandler<OperationResults> _onFinished;
        /// <summary>
        /// UnlockSimOperation.Invoke assigns this field; nothing in this class reads it.
        /// </summary>
        protected string pin;

        protected SimOperation(WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            _onFinished = onFinished;
        }

        public WwanDeviceController Controller
        {
            get { return base.Controller as WwanDeviceController; }
        }

        protected override void CheckOperationStatus(WWANError newStatus)
        {
            // The whole response is kept so that readers of notificationArgs get the error ID.
            notificationArgs = newStatus;
            if (newStatus.ErrorID != 0)
                OperationResult = OperationResults.Failure;
            else
                OperationResult = OperationResults.Success;
            // The error description is filled on success as well, from the same error ID.
            errorDescription = newStatus.ErrorID.ToString();
        }

        protected override void TimeoutAction()
        {
            CheckSimStatus();
        }

        protected override void FailureAction()
        {
            CheckSimStatus();
        }

        /// <summary>
        /// Success needs no follow-up, because the result is already set.
        /// </summary>
        protected override void SuccessAction()
        {
        }

        /// <summary>
        /// Subclasses may override this. SetPinStatus handles only the timeout case.
        /// </summary>
        protected virtual void CheckSimStatus()
        {
            if (OperationResult == OperationResults.Timeout)
            {
                SMTraceUtility.Info((int)DIAG_CNTRL_BITS.DIAG_UTILITY, string.Format("ERROR: {0} command timed out!", GetType()));
                notificationArgs = new WWANError();
                notificationArgs.ErrorID = CM_ERROR.CM_API_OP_TIMEOUT;
            }
            else
            {
                SMApplicationMessage.GenerateApplicationRequest("wwan", ProfileAction.ActionGetState);
                SMApplicationMessage stateMessage;
                // The state query goes through the controller for the wwan profile and returns the
                // reply message through the out parameter.
                if (Controller.SendRequest("wwan", ProfileAction.ActionGetState, out stateMessage) == CommandStatus.Success)
                {
                    // A failed operation counts as Success when the device reports STATE_IDLE; any
                    // other state leaves the Failure in place.
                    if ((stateMessage.Param as BaseDeviceState).StateDesc == "STATE_IDLE")
                        OperationResult = OperationResults.Success;
                }
                else
                {
                    // A state query that does not succeed replaces the description with
                    // device-not-ready.
                    OperationResult = OperationResults.Failure;
                    errorDescription = CM_ERROR.CM_API_DEVICE_NOT_READY.ToString();
                }
            }
        }

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                // WWAN error notifications from the controller are routed to
                // Communicator_Notification, which feeds CheckOperationStatus.
                Controller.WwanError += Communicator_Notification;
            }
        }

        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                Controller.WwanError -= Communicator_Notification;
            }
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();

            // The callback receives the result after any Timeout or Failure adjustment made by
            // CheckSimStatus.
            if (_onFinished != null)
                _onFinished(this, new GenericEventArgs<OperationResults>(OperationResult));

            ClearReference();
        }
    }
}
