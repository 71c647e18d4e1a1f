/*
 * Runs a manual SIM provisioning activation and waits for its outcome in device error
 * notifications. Invoke wraps the WWANActivation in an UpdateSIMProvisioning request and starts
 * the operation. While it runs, the operation listens to the controller's WwanError event.
 * CheckOperationStatus maps each notification to Success, Failure or Processing, and Processing
 * keeps the operation waiting. On success the hardware details are refreshed, and at the end the
 * caller's handler receives the controller and the final OperationResult.
 */
using System.Linq;

using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    class ManualActivationOperation : WaitForNotificationAsyncOperation<WWANError>
    {
        readonly GenericEventHandler<OperationResults> _onFinished;

        public WwanDeviceController Controller { get { return base.Controller as WwanDeviceController; } }

        private bool updatePrl = false;

        protected ManualActivationOperation(WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            timeout = 150;
            _onFinished = onFinished;
            // Success, failure and timeout each get their follow-up action, unlike the automatic
            // activation, which requests only the success action.
            takeAction = AsyncOperation.TakeAction.SuccessAction | AsyncOperation.TakeAction.FailureAction | TakeAction.TimeoutAction;
            ShowResults = true;
            CancelAllowed = false;
            CloseDialogAllowed = false;
        }

        public static ManualActivationOperation Invoke(WwanDeviceController controller, WWANActivation activation, bool updatePrl, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            ManualActivationOperation operation = new ManualActivationOperation(controller, onFinished, showProgressWindow, owner);

            // The request is built before Invoke, so it is ready when the base sends it.
            operation.operationCommand = SMApplicationMessage.GenerateApplicationRequest(activation, ProfileAction.UpdateSIMProvisioning);
            operation.updatePrl = updatePrl;
            
            operation.Invoke();
            return operation;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.ManualWwanActivation; }
        }
        protected override void SubscribeToNotification()
        {
            // Subscribing and unsubscribing must use the same handler method, or the -= in
            // UnsubscribeFromNotification removes nothing.
            Controller.WwanError += new GenericEventHandler<WWANError>(Communicator_Notification);
        }

        protected override void UnsubscribeFromNotification()
        {
            Controller.WwanError -= Communicator_Notification;
        }

        protected override void CheckOperationStatus(WWANError newStatus)
        {
            // Only the PRL-update code counts as success. The PRL-update-fail and CSF-fail codes
            // count as failure. Every other error ID leaves the operation in Processing.
            switch (newStatus.ErrorID)
            {
                case CM_ERROR.ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE: OperationResult = OperationResults.Success; break;
                case CM_ERROR.ERROR_VEN_SPECIFIC_CMD_RUN_PRL_UPDATE_FAIL:
                case CM_ERROR.ERROR_VEN_SPECIFIC_CMD_RUN_CSF_FAIL: OperationResult = OperationResults.Failure; break;
                default: OperationResult = OperationResults.Processing; break;
            }
        }

        protected override void SuccessAction()
        {
            // first just get branding from device since it looks like it changes, then trigger a notification...
            Controller.UpdateHardwareDetails();

            base.SuccessAction();
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            if (_onFinished != null) _onFinished(Controller, new GenericEventArgs<OperationResults>(OperationResult));
            // Called last, after the handler has been given Controller as sender.
            ClearReference();
        }
        
    }
}
