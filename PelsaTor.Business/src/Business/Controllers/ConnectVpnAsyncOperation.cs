/*
 * Connects a VPN profile and waits for the VPN controller's connection notification to decide the
 * outcome. The connect call runs on a thread pool thread while the base class waits. The first
 * VpnConnectionChanged notification received while still processing sets Success for a Connected
 * state and Failure for any other. Cancelling disconnects, and when the operation finishes the
 * caller's callback gets the result before the subscription is cleared.
 */
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business.Controllers
{
    internal class ConnectVpnAsyncOperation : WaitForNotificationAsyncOperation<VpnConnectionEventArgs>
    {
        /// <summary>
        /// Assigned to the base timeout field, which AsyncOperationSetHardware also fills from a
        /// value given in seconds.
        /// </summary>
        private const int VPN_TIMEOUT = 90;
        private readonly GenericEventHandler<OperationResults> _onFinished;
        private VpnProfile _profile;

        /// <summary>
        /// The base constructor subscribes before _onFinished and _profile are set.
        /// SubscribeToNotification uses only VpnController.Instance, so that order does no harm.
        /// </summary>
        public ConnectVpnAsyncOperation(VpnProfile profile, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
            : base(null, showProgressWindow, owner)
        {
            timeout = VPN_TIMEOUT;
            _onFinished = onFinished;
            _profile = profile;
        }


        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.ConnectVpn; }
        }


        protected override void SubscribeToNotification()
        {
            VpnController.Instance.VpnConnectionChanged += Communicator_Notification;
        }


        protected override void UnsubscribeFromNotification()
        {
            VpnController.Instance.VpnConnectionChanged -= Communicator_Notification;
        }

        protected override void CheckOperationStatus(VpnConnectionEventArgs newStatus)
        {
            if (newStatus.Connected == VpnConnectionEventArgs.VpnConnectionState.Connected)
                OperationResult = OperationResults.Success;
            else
                OperationResult = OperationResults.Failure;
        }

        protected override void StartAsyncOperation()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(StartVpn, _profile);
        }

        protected override void CancelAction()
        {
            VpnController.Instance.Disconnect();
        }

        private static void StartVpn(object profile)
        {
            VpnController.Instance.Connect(profile as VpnProfile);
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();

            try
            {
                if (_onFinished != null)
                    _onFinished(this, new GenericEventArgs<OperationResults>(OperationResult));

            }
            finally
            {
                // Placed in finally so the notification handler is detached even if the callback
                // throws.
                ClearReference();
            }
        }

        public static ConnectVpnAsyncOperation Invoke(VpnProfile profile, 
                                                      GenericEventHandler<OperationResults> onFinished, 
                                                      bool showProgressWindow, 
                                                      object owner)
        {
            var operation = new ConnectVpnAsyncOperation(profile, onFinished, showProgressWindow, owner);
            operation.Invoke();
            return operation;
        }
    }
}
