/*
 * Unblocks a SIM through an asynchronous SIM operation. Invoke builds a BroadbandChangeCode
 * request from the two codes, starts the operation and returns it while it runs.
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    internal sealed class UnblockSimOperation : SimOperation
    {
        /// <summary>
        /// Private, so instances come only from Invoke. The timeout for this operation is set to
        /// 30.
        /// </summary>
        private UnblockSimOperation(WwanDeviceController controller, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(controller, onFinished, showProgressWindow, owner)
        {
            timeout = 30;
        }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.UnblockSim; }
        }

        public static UnblockSimOperation Invoke(WwanDeviceController controller, string newPin, string puk, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            BroadbandChangeCode msg = new BroadbandChangeCode();
            msg.OldCode = newPin;
            msg.NewCode = puk;
            UnblockSimOperation operation = new UnblockSimOperation(controller, onFinished, showProgressWindow, owner);
            // The new PIN is also stored on the operation itself, apart from the request message.
            operation.pin = newPin;
            operation.operationCommand = SMApplicationMessage.GenerateApplicationRequest(msg, ProfileAction.BroadbandChangeCode);
            operation.Invoke();
            return operation;
        }
    }
}
