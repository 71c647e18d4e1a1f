/*
 * Reads the contacts stored on the SIM by sending one request and waiting for the controller's
 * SimContactsReceived event. The static Invoke is the only way to create the operation, because
 * the constructor is private. The received list is kept in _contacts and passed to the optional
 * callback when the operation finishes. The operation then clears its reference.
 */
namespace PelsaTor.Business.Controllers
{
    using System.Collections.Generic;
    using PelsaTor.Presentation;
    using PelsaTor.Common;

    internal class GetSimContactsOperation : WaitForNotificationAsyncOperation<List<SIMContact>>
    {
        readonly GenericEventHandler<List<SIMContact>> _onFinished;
        List<SIMContact> _contacts;

        /// <summary>
        /// Private, so callers must go through the static Invoke, which sets operationCommand
        /// before starting. The timeout value is 300.
        /// </summary>
        GetSimContactsOperation(WwanDeviceController controller, GenericEventHandler<List<SIMContact>> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            timeout = 300;
            _onFinished = onFinished;
        }

        public WwanDeviceController Controller
        {
            get { return base.Controller as WwanDeviceController; }
        }

        public static GetSimContactsOperation Invoke(bool cacheEnabled, WwanDeviceController controller, GenericEventHandler<List<SIMContact>> onFinished, bool showProgressWindow, object owner)
        {
            GetSimContactsOperation _operation = new GetSimContactsOperation(controller, onFinished, showProgressWindow, owner);
            // The cache flag is sent as text: true becomes "1" and false becomes "0".
            _operation.operationCommand = SMApplicationMessage.GenerateApplicationRequest(cacheEnabled?"1":"0", ProfileAction.ReadContactsFromSIM);
            _operation.Invoke();
            return _operation;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.GetSimContacts; }
        }

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                Controller.SimContactsReceived += Communicator_Notification;
            }
        }
        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                Controller.SimContactsReceived -= Communicator_Notification;
            }
        }

        protected override void CheckOperationStatus(List<SIMContact> newStatus)
        {
            // A non-null list counts as Success even when it is empty; only null is a Failure.
            if (newStatus != null)
            {
                // Mended: stored before the result, which wakes the thread that reports them.
                _contacts = newStatus;
                OperationResult = OperationResults.Success;
            }
            else
                OperationResult = OperationResults.Failure;
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            if (_onFinished != null)
                _onFinished(Controller, new GenericEventArgs<List<SIMContact>>(_contacts));
            ClearReference();
        }
    }
}
