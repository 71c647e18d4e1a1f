/*
 * Sends a change-PIN request to the WWAN device as a SIM operation. The private constructor packs
 * the old and new codes into a BroadbandChangeCode, and an application message tagged with the
 * change-PIN action carries it. The static Invoke builds the operation, starts it and returns it.
 * Response handling, timeout handling and the finish callback all come from SimOperation.
 */
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    internal class ChangePinOperation : SimOperation
    {
        private ChangePinOperation(
            string oldPin, string newPin,
            WwanDeviceController controller,
            GenericEventHandler<OperationResults> onFinished,
            bool showProgressWindow, object owner)
            : base(controller, onFinished, showProgressWindow, owner)
        {
            // Sets the response wait limit to 60, the same as SetPinStatus and twice
            // UnlockSimOperation's 30.
            timeout = 60;

            SMApplicationMessage appMsg = new SMApplicationMessage();
            appMsg.TypeId = ProfileAction.ActionChangePIN.ToString();
            BroadbandChangeCode changePasswordRequest = new BroadbandChangeCode();
            changePasswordRequest.OldCode = oldPin;
            changePasswordRequest.NewCode = newPin;
            appMsg.Param = changePasswordRequest;
            // The message is stored as the operation's command, which Invoke later sends.
            operationCommand = appMsg;
        }

        public override AsyncOperationType OperationType { get { return AsyncOperationType.ChangePin; } }

        public static ChangePinOperation Invoke(
            string oldPin, string newPin, WwanDeviceController controller,
            GenericEventHandler<OperationResults> onFinished,
            bool showProgressWindow, object owner)
        {
            // The operation is started before it is returned, so the caller receives an operation
            // that is already running, which it can keep as a reference.
            ChangePinOperation changePin = new ChangePinOperation(oldPin, newPin, controller, onFinished, showProgressWindow, owner);
            changePin.Invoke();

            return changePin;
        }
    }
}
