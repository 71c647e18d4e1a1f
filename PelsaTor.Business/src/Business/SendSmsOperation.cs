/*
 * Sends one SMS request to a list of recipients and waits for one send-response notification per
 * recipient. Invoke creates the operation, sets a counter to the recipient count and builds an
 * ActionSendMessage request with a one-day validity period. It then starts the operation. Each
 * response reaches CheckOperationStatus, which lowers the counter and remembers whether any
 * earlier response carried a network error. The last response decides the result.
 * OnOperationFinished passes the final response to the caller's callback and then clears the
 * operation's reference.
 */
using System.Collections.Generic;
using PelsaTor.Presentation;
using PelsaTor.Common;

namespace PelsaTor.Business
{
    /// <summary>
    /// Defining specific Send SMS operation
    /// </summary>
    internal class SendSmsOperation : WaitForNotificationAsyncOperation<BroadbandSendSMSResponse>
    {
        #region Members

        /// <summary>
        /// Holds the number of responses still expected; it starts at the recipient count.
        /// </summary>
        private int _contactResponseCounter;
        private readonly Controllers.GenericEventHandler<BroadbandSendSMSResponse> _onFinished;
        /// <summary>
        /// Once set, this flag stays set, so one failed response before the last makes the whole
        /// operation fail.
        /// </summary>
        private bool _isExistFailedSend;
        /// <summary>
        /// Because this lock is static, counter updates on every SendSmsOperation instance take
        /// turns with each other.
        /// </summary>
        private static readonly object _countLocker = new object();

        #endregion

        #region Properties

        public Controllers.WwanDeviceController Controller
        {
            get { return base.Controller as Controllers.WwanDeviceController; }
        }

        #region IAsyncCommand Implementation

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.SendSms; }
        }
        #endregion

        #endregion

        #region .ctor

        protected SendSmsOperation(Controllers.WwanDeviceController controller, Controllers.GenericEventHandler<BroadbandSendSMSResponse> onFinished, bool showProgressWindow, object owner, int multiSegmentCount)
            : base(controller, showProgressWindow, owner)
        {
            // The wait limit is the larger of 25 per segment and 120. For example, 3 segments give
            // 75, so 120 is used, and 6 segments give 150.
            timeout = 25 * multiSegmentCount > 120 ? 25 * multiSegmentCount : 120;
            takeAction = TakeAction.DoNothing;
            CancelAllowed = false;
            CloseDialogAllowed = false;
            _onFinished = onFinished;

            ShowProgressWindow = showProgressWindow;
            // Results are not shown; the outcome reaches the caller only through the finish
            // callback.
            ShowResults = false;
        }
        #endregion

        public BroadbandSendSMSResponse SendSMSResponse
        {
            // This is set only when the final response arrives, so the callback gets null if the
            // operation ends before that.
            get;
            private set;
        }

        /// <summary>
        /// Static factory
        /// </summary>
        /// <param name="recipiants">List of recipiants to whom the sms should be delivered</param>
        /// <param name="text">Sms text</param>
        /// <param name="priority">Sms priority</param>
        /// <param name="source">Message source</param>
        /// <param name="onFinished">Callback</param>
        public static SendSmsOperation Invoke(
            Controllers.WwanDeviceController controller,
            List<string> recipiants,
            string text,
            SMSSendPriority priority,
            string source,
            Controllers.GenericEventHandler<BroadbandSendSMSResponse> onFinished,
            bool showProgressWindow,
            object owner, int multiSegmentCount)
        {
            #region Set command parameters

            var operation = new SendSmsOperation(controller, onFinished, showProgressWindow, owner, multiSegmentCount);

            lock (_countLocker)
            {
                // The counter is filled before the operation starts, so every response counts down
                // from the full total. An empty list sets it to 0, and the first response would
                // then take it to -1, which never meets the zero test.
                operation._contactResponseCounter = recipiants.Count;
            }

            // ActionSendMessage - Command to send a new request
            SMApplicationMessage sendSmsRequestMsg = new SMApplicationMessage();
            sendSmsRequestMsg.TypeId = ProfileAction.ActionSendMessage.ToString();
            sendSmsRequestMsg.Param = new BroadbandSendSMS() { DestinationMDNs = recipiants, Text = text, Proirity = priority, SourceMDN = source, ValidityPeriod = ValidityPeriod.OneDay };
            // The request is stored as the operation's command, which Invoke sends.
            operation.operationCommand = sendSmsRequestMsg;
            #endregion

            operation.Invoke();
            return operation;
        }

        #region Operation Implementation

        protected override void SubscribeToNotification()
        {
            if (Controller != null)
            {
                // Send responses from the controller are routed to Communicator_Notification,
                // which feeds CheckOperationStatus.
                Controller.SendSmsResponse += Communicator_Notification;
            }
        }

        protected override void UnsubscribeFromNotification()
        {
            if (Controller != null)
            {
                Controller.SendSmsResponse -= Communicator_Notification;
            }
        }

        protected override void CheckOperationStatus(BroadbandSendSMSResponse newStatus)
        {
            lock (_countLocker)
            {
                // For example, with 3 recipients and responses carrying errors 0, 5 and 0, the
                // counter goes 2, then 1 with the flag set, then 0. The result is Failure even
                // though the last error is 0.
                _contactResponseCounter--;
                SMTraceUtility.Info((int)DIAG_CNTRL_BITS.DIAG_BUSINESS, "[SendSmsOperation]ContactResponseCounter=" + _contactResponseCounter);
                // Only the last response sets the result, using its own error code and the flag.
                // An error on the last response alone also gives Failure.
                if (_contactResponseCounter == 0)
                {
                    SendSMSResponse = newStatus;
                    OperationResult = (SendSMSResponse.NetworkErrorCode == 0 && !_isExistFailedSend)
                                    ? OperationResults.Success
                                    : OperationResults.Failure;
                }
                else if (newStatus.NetworkErrorCode != 0)
                {
                    _isExistFailedSend = true;
                }
            }
        }

        protected override void OnOperationFinished()
        {
            SMTraceUtility.Info((int)DIAG_CNTRL_BITS.DIAG_UTILITY, string.Format("[SendSmsOperation] : OnOperationFinishedCalled. OperationResult:{0}", OperationResult));
            // The base finish runs before the callback, and ClearReference runs last, so the
            // callback still sees the operation's state.
            base.OnOperationFinished();

            if (_onFinished != null)
                _onFinished(this, new Controllers.GenericEventArgs<BroadbandSendSMSResponse>(SendSMSResponse));

            ClearReference();
        }

        #endregion
    }
}
