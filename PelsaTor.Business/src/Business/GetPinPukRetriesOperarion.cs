/*
 * Asynchronous operation that asks a WWAN controller for PIN/PUK retry counts and returns the
 * result through a callback. Invoke builds the operation, sets a GetPinPukRetries application
 * request whose argument says whether to query the SIM card, and starts it. The operation
 * subscribes to the controller's PinPukRetriesDelivered event and stores any delivered value. When
 * it finishes, the base finish handling runs first, then the callback gets the stored value, then
 * ClearReference is called.
 */
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    /// <summary>
    /// Async operation for Getting PinPukRetries
    /// </summary>
    internal class GetPinPukRetriesOperarion : WaitForNotificationAsyncOperation<PinPukRetries>
    {
        private readonly GenericEventHandler<PinPukRetries> _onFinished;
        private PinPukRetries _pinPukRetries;

        private GetPinPukRetriesOperarion(WwanDeviceController controller,
                                          GenericEventHandler<PinPukRetries> onFinished,
                                          bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            _onFinished = onFinished;
        }

        public WwanDeviceController Controller
        {
            // Null when the base controller is not a WwanDeviceController; subscribing and
            // unsubscribing then do nothing.
            get { return base.Controller as WwanDeviceController; }
        }

        public static GetPinPukRetriesOperarion Invoke(bool querySIMCard, WwanDeviceController controller, GenericEventHandler<PinPukRetries> onFinished, bool showProgressWindow, object owner)
        {
            GetPinPukRetriesOperarion operation = new GetPinPukRetriesOperarion(controller, onFinished, showProgressWindow, owner);
            // The querySIMCard flag travels as the text "true" or "false" in the request.
            operation.operationCommand = SMApplicationMessage.GenerateApplicationRequest(querySIMCard ? "true" : "false", ProfileAction.GetPinPukRetries);
            operation.Invoke();
            return operation;
        }

        public PinPukRetries PinPukRetries
        {
            get { return _pinPukRetries; }
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.GetPinPukRetries; }
        }

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                Controller.PinPukRetriesDelivered +=
                    new GenericEventHandler<PinPukRetries>(Communicator_Notification);
            }
        }

        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                // A new delegate over the same method still matches the one added in
                // SubscribeToNotification, so removal works.
                Controller.PinPukRetriesDelivered -=
                    new GenericEventHandler<PinPukRetries>(Communicator_Notification);
            }
        }

        /// <summary>
        /// Any delivered value is stored, and the result is marked Success. The caller gets
        /// the value through onFinished.
        /// </summary>
        protected override void CheckOperationStatus(PinPukRetries newStatus)
        {
            _pinPukRetries = newStatus;
            OperationResult = OperationResults.Success;
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            // The callback receives the stored value, which stays at its default if no
            // notification was delivered.
            if (_onFinished != null)
                _onFinished(this, new GenericEventArgs<PinPukRetries>(PinPukRetries));
            ClearReference();
        }
    }
}
