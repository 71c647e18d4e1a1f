/*
 * Runs a firmware auto-switch as an operation that starts itself when the device controller
 * reports that an automatic firmware change has begun. StartListen attaches only the start
 * handler. When a start event arrives, the operation attaches the success and failure handlers and
 * calls Invoke. Whichever end event comes first detaches both end handlers, records the result and
 * passes the event to the base notification handler. The derived class uses the controller's
 * CurrentFirmwareSwitchingOperation as a one-slot lock, so only one switching operation runs at a
 * time. The slot is released when that operation ends.
 */
using PelsaTor.Presentation;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Base async operation subscribing for operation start and operation end notifications. 
    /// </summary>
    internal abstract class AutoStartAutoStopAsyncOperation<TEventArgs>
        : WaitForNotificationAsyncOperation<TEventArgs>
        where TEventArgs : class
    {
        /// <summary>
        /// Attaches the handler for the event that begins an operation; StartListen is the only
        /// caller shown.
        /// </summary>
        protected abstract void SubscribeToStartNotifications();
        /// <summary>
        /// Attaches the success and failure handlers; it is called from the start handler just
        /// before Invoke.
        /// </summary>
        protected abstract void SubscribeToEndNotifications();
        /// <summary>
        /// Detaches only the success and failure handlers and leaves the start handler attached.
        /// </summary>
        protected abstract void UnsubscribeFromEndNotifications();

        protected AutoStartAutoStopAsyncOperation(Controller controller, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
        }

        /// <summary>
        /// Left empty so the base flow attaches nothing itself; subscriptions are driven by
        /// StartListen and the start event.
        /// </summary>
        protected override void SubscribeToNotification() { }

        protected override void BeforeProcessResults() { }

        /// <summary>
        /// Detaches the end handlers before setting the result, so a later success or failure event
        /// cannot reach this run twice.
        /// </summary>
        protected virtual void Communicator_SuccessNotification(object sender, GenericEventArgs<TEventArgs> e)
        {
            UnsubscribeFromEndNotifications();
            OperationResult = OperationResults.Success;
            Communicator_Notification(sender, e);
        }

        /// <summary>
        /// Same order as the success path, but with a Failure result.
        /// </summary>
        protected virtual void Communicator_FailNotification(object sender, GenericEventArgs<TEventArgs> e)
        {
            UnsubscribeFromEndNotifications();
            OperationResult = OperationResults.Failure;
            Communicator_Notification(sender, e);
        }

        protected virtual void Communicator_StartNotification(object sender, GenericEventArgs<TEventArgs> e)
        {
            // End handlers are attached before Invoke, so an end event raised during or right
            // after the start is not missed.
            SubscribeToEndNotifications();
            Invoke();
        }

        public void StartListen()
        {
            SubscribeToStartNotifications();
        }

        public void StopListen()
        {
            // Calls the full unsubscribe, which in the derived class removes the start handler as
            // well as both end handlers.
            UnsubscribeFromNotification();
        }
    }

    
    /// <summary>
    /// The base class of firmware auto-switching async operation. 
    /// This operation is much similar to FirmwareSwitchOperation except it watches for Operation started notification 
    /// to become initiator of operation watching of operation end. Timeout is described according to the fact
    /// that auto-switching is normally occures immediately after device insertion.
    /// </summary>
    internal class FirmwareAutoSwitchOperation : AutoStartAutoStopAsyncOperation<WWANImageInfo>
    {
        public FirmwareAutoSwitchOperation(Controller controller, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            // A timeout of 90 is used, no cancel is offered, and the result is shown when the
            // operation finishes.
            timeout = 90;
            ShowResults = true;
            CancelAllowed = false;
        }

        public WwanDeviceController Controller
        {
            get { return base.Controller as WwanDeviceController; }
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.FirmwareAutoSwitch; }
        }

        protected override void UnsubscribeFromNotification()
        {
            Controller.FirmwareAutoChangeStarted -= Communicator_StartNotification;
            Controller.FirmwareChangeFailed -= Communicator_FailNotification;
            Controller.FirmwareChangeSucceeded -= Communicator_SuccessNotification;
        }

        protected override void UnsubscribeFromEndNotifications()
        {
            Controller.FirmwareChangeFailed -= Communicator_FailNotification;
            Controller.FirmwareChangeSucceeded -= Communicator_SuccessNotification;
        }

        /// <summary>
        /// Empty because the success and failure handlers set OperationResult before forwarding the
        /// event.
        /// </summary>
        protected override void CheckOperationStatus(WWANImageInfo newStatus) { }

        protected override void SubscribeToStartNotifications()
        {
            Controller.FirmwareAutoChangeStarted += Communicator_StartNotification;
        }

        protected override void SubscribeToEndNotifications()
        {
            Controller.FirmwareChangeFailed += Communicator_FailNotification;
            Controller.FirmwareChangeSucceeded += Communicator_SuccessNotification;
        }

        /// <summary>
        /// Empty: no request is sent, and the operation only observes controller events.
        /// </summary>
        protected override void StartAsyncOperation() { }

        protected override void Communicator_StartNotification(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            // A non-null slot means another switching operation owns the switch, so this start
            // event is ignored and no end handlers are attached.
            if (Controller.CurrentFirmwareSwitchingOperation != null)
            {
                // don't start a second asynchronous firmware switch. firmware switching request is already running
                return;
            }
            // otherwise set current operation to this operation and start
            Controller.CurrentFirmwareSwitchingOperation = this;
            base.Communicator_StartNotification(sender, e);
        }

        protected override void Communicator_SuccessNotification(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            // The base handler runs first, so the result is set and the event forwarded before the
            // slot is released.
            base.Communicator_SuccessNotification(sender, e);
            // The slot is cleared only if this instance still owns it, so it never releases
            // another operation's claim.
            if (Controller.CurrentFirmwareSwitchingOperation == this)
            {
                Controller.CurrentFirmwareSwitchingOperation = null;
            }
        }

        protected override void Communicator_FailNotification(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            base.Communicator_FailNotification(sender, e);
            // Same release rule as the success path.
            if (Controller.CurrentFirmwareSwitchingOperation == this)
            {
                Controller.CurrentFirmwareSwitchingOperation = null;
            }
        }
    }
}
