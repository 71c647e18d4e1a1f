/*
 * Unlocks the SIM with a PIN. Invoke stores the PIN on the operation, builds the request with the
 * unlock action, and starts the operation. The response wait limit is 30. Result handling comes
 * from SimOperation, including the device-state query after a failure and the timeout error.
 */
using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business
{
    /// <summary>
    /// Defining specific Unlock sim operation
    /// </summary>
    internal sealed class UnlockSimOperation : SimOperation
    {
        private UnlockSimOperation(WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, onFinished, showProgressWindow, owner)
        {
            timeout = 30;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.UnlockSim; }
        }

        public static UnlockSimOperation Invoke(
            WwanDeviceController controller, string pin, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            var simOperation = new UnlockSimOperation(controller, onFinished, showProgressWindow, owner);

                // The PIN is stored in the protected base field before the request is built from
                // it.
                simOperation.pin = pin;
                simOperation.operationCommand = SMApplicationMessage.GenerateApplicationRequest(pin, ProfileAction.ActionUnlock);

                // The command is assigned before the operation is started.
                simOperation.Invoke();
            return simOperation;
        }
    }
}
