/*
 * Switches a WWAN device to another carrier firmware image as an asynchronous operation that waits
 * for device notifications. Invoke refuses to start if the controller already holds a firmware
 * switching operation; otherwise it registers the new one there, attaches a GetWWANImageFileInfo
 * message when image info is given, and starts it. While it runs, physical state updates and base
 * profile changes both go to the base class's Communicator_Notification, and CheckOperationStatus
 * maps the controller's base profile flag or the reported state to Processing, Success or Failure.
 * OnOperationFinished refreshes the controller, notifies the caller and frees the controller's
 * slot.
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    internal class SetWwanCarrierImageOp : WaitForNotificationAsyncOperation<DeviceStateTransitPair>
    {
        protected SetWwanCarrierImageOp(WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            // The base class interprets the timeout value. All three outcome flags are set, so
            // success, failure and timeout each trigger their action.
            timeout = 300;
            takeAction = TakeAction.SuccessAction | TakeAction.FailureAction | TakeAction.TimeoutAction;
            _onFinished = onFinished;
            ShowResults = true;
        }

        public WwanDeviceController Controller
        {
            get { return base.Controller as WwanDeviceController; }
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.SetWwanCarrierImage; }
        }

        /// <summary>
        /// Shortcut with no image info, so no command is attached, no callback is given and the
        /// progress window is shown.
        /// </summary>
        public static SetWwanCarrierImageOp Invoke(WwanDeviceController controller)
        {
            return Invoke(controller, null, null, true);
        }

        public static SetWwanCarrierImageOp Invoke(WwanDeviceController controller, WWANImageInfo imageInfo, GenericEventHandler<OperationResults> onFinished, bool showProgress)
        {
            return Invoke(controller, imageInfo, onFinished, showProgress, null);
        }

        public static SetWwanCarrierImageOp Invoke(WwanDeviceController controller, WWANImageInfo imageInfo, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            // Only one firmware switching operation is allowed per controller: while one is
            // registered, Invoke returns null and starts nothing, so callers must check for null.
            if (controller.CurrentFirmwareSwitchingOperation != null) 
                return null;
            SetWwanCarrierImageOp op = new SetWwanCarrierImageOp(controller, onFinished, showProgressWindow, owner);
            // Registered before the operation starts, so any call made in the meantime is refused;
            // OnOperationFinished clears it.
            controller.CurrentFirmwareSwitchingOperation = op;
            if (imageInfo != null)
            {
                op.operationCommand = new SMApplicationMessage()
                {
                    TypeId = ProfileAction.GetWWANImageFileInfo.ToString(),
                    Param = imageInfo
                };
            }
            else
            {
                op.operationCommand = null;
            }
            SMTraceUtility.Info(SMTraceUtility.SMTraceLevel.Info, "SetWwanCarrierImageOp::Invoke called.");
            op.Invoke();
            return op;
        }

        readonly GenericEventHandler<OperationResults> _onFinished;

        /// <summary>
        /// Refresh gets true when no base profile change was seen. The callback runs before the
        /// controller's slot is cleared, so a callback that calls Invoke again gets null.
        /// </summary>
        protected override void OnOperationFinished()
        {
            Controller.Refresh(!Controller.IsBaseProfileChanged);
            base.OnOperationFinished();

            if (_onFinished != null)
            {
                _onFinished(Controller, new GenericEventArgs<OperationResults>(OperationResult));
            }

            Controller.CurrentFirmwareSwitchingOperation = null;
            ClearReference();
        }

        protected override void SubscribeToNotification()
        {
            Controller.PhysicalStateUpdated += Communicator_Notification;
            // Reset before listening for base profile changes, so a flag left over from an earlier
            // change cannot mark this operation successful at once.
            Controller.IsBaseProfileChanged = false;
            Controller.BaseProfileChanged += Communicator_Notification;
        }

        protected override void UnsubscribeFromNotification()
        {
            Controller.PhysicalStateUpdated -= Communicator_Notification;
            Controller.BaseProfileChanged -= Communicator_Notification;
        }

        /// <summary>
        /// A base profile change counts as success whatever the state. Otherwise Initializing stays
        /// Processing, Searching or RadioOff count as Success, RadioError is Failure, and any state
        /// not listed, Connected included, stays Processing.
        /// </summary>
        protected override void CheckOperationStatus(DeviceStateTransitPair e)
        {
            if (Controller.IsBaseProfileChanged)
            {
                SMTraceUtility.Info(SMTraceUtility.SMTraceLevel.Info,
                    string.Format("SetWwanCarrierImageOp::CheckOperationStatus, baseProfileChanged={0}, OperationResult=Success",
                    Controller.IsBaseProfileChanged.ToString()));
                OperationResult = OperationResults.Success;
            }
            else
            {

                switch (e.CurrentState.State)
                {
                    case PhysicalState.Initializing:
                        OperationResult = OperationResults.Processing;
                        break;
                    case PhysicalState.RadioOff:
                    case PhysicalState.Searching:
                    case PhysicalState.Unregistered:
                    case PhysicalState.Registering:
                    case PhysicalState.Detaching:
                    case PhysicalState.Unregistering:
                        OperationResult = OperationResults.Success;
                        break;
                    case PhysicalState.RadioError:
                        OperationResult = OperationResults.Failure;
                        break;
                    default:
                        OperationResult = OperationResults.Processing;
                        break;
                }

                SMTraceUtility.Info(SMTraceUtility.SMTraceLevel.Info,
                    string.Format("SetWwanCarrierImageOp::CheckOperationStatus in switch, baseProfileChanged={0}, OperationResult={1}, RawDeviceState={2}",
                    Controller.IsBaseProfileChanged,
                    OperationResult,
                    e.CurrentState.State));
            }
        }
    }
}
