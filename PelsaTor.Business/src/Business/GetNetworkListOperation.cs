/*
 * Scans for available WWAN networks by sending a ScanWWAN request and waiting for the controller's
 * NetworkScanDone event. The static Invoke creates and starts the operation, because the
 * constructor is private. The received list replaces Networks, and it is handed to the optional
 * callback when the operation finishes. The operation then clears its reference. The user may
 * cancel the scan.
 */
using System.Collections.Generic;
using PelsaTor.Presentation;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business
{
    internal class GetNetworkListOperation : WaitForNotificationAsyncOperation<List<WwanNetworkInfo>>
    {
        readonly GenericEventHandler<List<WwanNetworkInfo>> _onFinished;
        /// <summary>
        /// Starts as an empty list, so if no scan result arrives, Networks and the callback both
        /// get an empty list rather than null.
        /// </summary>
        private List<WwanNetworkInfo> networks = new List<WwanNetworkInfo>();

        GetNetworkListOperation(WwanDeviceController controller, GenericEventHandler<List<WwanNetworkInfo>> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            timeout = 120;
            takeAction = TakeAction.None;
            _onFinished = onFinished;
            CancelAllowed = true;
            // The scan request is built here, so the static Invoke can start the operation
            // immediately.
            operationCommand = SMApplicationMessage.GenerateApplicationRequest("", ProfileAction.ScanWWAN);
        }

        public WwanDeviceController Controller
        {
            get { return base.Controller as WwanDeviceController; }
        }

        public List<WwanNetworkInfo> Networks
        {
            get { return networks; }
        }
  
        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.GetWwanNetworkList; }
        }

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                Controller.NetworkScanDone += Communicator_Notification;
            }
        }
        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                Controller.NetworkScanDone -= Communicator_Notification;
            }
        }

        protected override void CheckOperationStatus(List<WwanNetworkInfo> newStatus)
        {
            // An empty scan counts as failure, yet the empty list still replaces Networks.
            // Mended: the list is stored before the result, which wakes the thread that reports it.
            networks = newStatus;
            // Example: a scan that returns 3 networks is a Success, and one that returns 0
            // networks is a Failure.
            OperationResult = newStatus.Count > 0 ? OperationResults.Success : OperationResults.Failure;
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            if (_onFinished != null)
                _onFinished(Controller, new GenericEventArgs<List<WwanNetworkInfo>>(Networks));
            ClearReference();
        }

        public static GetNetworkListOperation Invoke(WwanDeviceController controller, GenericEventHandler<List<WwanNetworkInfo>> onFinished, bool showProgressWindow, object owner)
        {
            GetNetworkListOperation _operation = new GetNetworkListOperation(controller, onFinished, showProgressWindow, owner);
            // Invoke runs before the operation is returned, so the caller gets an operation that
            // has already started.
            _operation.Invoke();
            return _operation;
        }
    }
}
