/*
 * Sends a GetSimStatus request for a WWAN device and finishes when the controller raises
 * SimStatusChecked, judging success from the reported SIM status. Invoke builds the request,
 * passing "true" or "false" for querySIMCard, before starting the operation. On finish, the stored
 * status is handed to the caller's callback and the operation then clears its reference.
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    internal class GetSimStatusOperation : WaitForNotificationAsyncOperation<BroadbandSIMStatus>
    {
        readonly GenericEventHandler<BroadbandSIMStatus> _onFinished;

        public GetSimStatusOperation(WwanDeviceController controller, GenericEventHandler<BroadbandSIMStatus> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            // Sets the inherited timeout to 15 before the operation is started.
            timeout = 15;
            _onFinished = onFinished;
        }

        public WwanDeviceController Controller
        {
            // Null when the base controller is not a WwanDeviceController; in that case no
            // notification handler is attached or removed.
            get { return base.Controller as WwanDeviceController; }
        }
        public BroadbandSIMStatus SimStatus { get; set; }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.GetSimStatus; }
        }

        public static GetSimStatusOperation Invoke(bool querySIMCard, WwanDeviceController controller, GenericEventHandler<BroadbandSIMStatus> onFinished, bool showProgressWindow, object owner)
        {
            var op = new GetSimStatusOperation(controller, onFinished, showProgressWindow, owner);
            // The command must be set before Invoke, which starts the operation.
            op.operationCommand = SMApplicationMessage.GenerateApplicationRequest(querySIMCard ? "true" : "false", ProfileAction.GetSimStatus);
            op.Invoke();
            return op;
        }

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                Controller.SimStatusChecked += Communicator_Notification;
            }
        }

        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                Controller.SimStatusChecked -= Communicator_Notification;
            }
        }

        protected override void CheckOperationStatus(BroadbandSIMStatus newStatus)
        {
            SimStatus = newStatus;
            // Only AtLeastOneSimCardFound counts as success. Any other status is a failure, but
            // SimStatus keeps it either way.
            if (newStatus.Status == WwanSimStatus.AtLeastOneSimCardFound)
                OperationResult = OperationResults.Success;
            else
                OperationResult = OperationResults.Failure;
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            if (_onFinished != null)
                _onFinished(this, new GenericEventArgs<BroadbandSIMStatus>(SimStatus));
            // ClearReference runs after the callback, so the callback can still use this
            // operation.
            ClearReference();
        }
    }
}
