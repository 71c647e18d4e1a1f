/*
 * Asks the WWAN controller for its SMS messages and passes a file path to the onFinished callback.
 * Invoke builds the request and starts the base operation. SubscribeToNotification attaches the
 * base handler to SmsMessageStoreReady. CheckOperationStatus accepts a notified string only when
 * it names an existing file. OnOperationFinished then passes either that path or null, on any
 * non-success result, to onFinished. TestInvoke sends no request and reports success with a given
 * path after a short delay.
 */
using System.IO;
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.Threading;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business.Controllers
{
    public class GetSmsListOperation : WaitForNotificationAsyncOperation<string>
    {
        private static readonly object locker = new object();
        const int SMS_TRACE_LEVEL = 3;
        #region Constructors

        private readonly GenericEventHandler<string> _onFinished;
        private string _dbPath;

        protected GetSmsListOperation(WwanDeviceController controller, GenericEventHandler<string> onFinished, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            _onFinished = onFinished;

            takeAction = TakeAction.Resubmit;
            // This overrides the constructor argument, so showProgressWindow reaches only the base
            // constructor.
            ShowProgressWindow = false;
            ShowResults = false;
            timeout = 60;
        }

        #endregion

        #region Public Properties

        public WwanDeviceController Controller
        {
            get
            {
                // The cast yields null when the base controller is not a WwanDeviceController, and
                // then subscribe and unsubscribe do nothing.
                return base.Controller as WwanDeviceController;
            }
        }

        public override AsyncOperationType OperationType
        {
            get
            {
                return AsyncOperationType.GetSmsList;
            }
        }

        #endregion

        #region Public Methods

        public static GetSmsListOperation Invoke(WwanDeviceController controller, GenericEventHandler<string> onFinished,
                                                 bool showProgressWindow, object owner = null)
        {
            SMTraceUtility.Info(SMS_TRACE_LEVEL, "!!!SMS!!! INVOKING");
            GetSmsListOperation command = new GetSmsListOperation(controller, onFinished, showProgressWindow, owner);

            // The request carries an empty key and the GetSmsMessages action. It must be set
            // before Invoke starts the operation.
            command.operationCommand = SMApplicationMessage.GenerateApplicationRequest(string.Empty, ProfileAction.GetSmsMessages); 

            command.Invoke();

            return command;
        }

        public static GetSmsListOperation TestInvoke(WwanDeviceController controller, GenericEventHandler<string> onFinished,
                                                    bool showProgressWindow, object owner, string filePath)
        {
            GetSmsListOperation command = new GetSmsListOperation(controller, onFinished, showProgressWindow, owner);
            // The timer fires once after 200 ms because its period is 0. It sets the path and
            // reports Success without checking that the file exists.
            AutoResetEvent stop = new AutoResetEvent(false);
            Timer timer = new Timer(delegate(object stateInfo)
            {
                command._dbPath = filePath;
                command.OperationResult = OperationResults.Success;
                command.OnOperationFinished();
                AutoResetEvent autoEvent = stateInfo as AutoResetEvent;
                if (autoEvent != null)
                {
                    autoEvent.Set();
                }

            }, stop, 200, 0);

            // The caller blocks for up to 2000 ms until the callback signals stop.
            stop.WaitOne(2000);
            timer.Dispose();

            return command;
        }

        #endregion

        #region Protected Methods

        protected override void SubscribeToNotification()
        {
            WwanDeviceController deviceController = Controller;

            if (deviceController != null)
            {
                deviceController.SmsMessageStoreReady += Communicator_Notification;
            }
        }

        protected override void UnsubscribeFromNotification()
        {
            WwanDeviceController deviceController = Controller;

            if (deviceController != null)
            {
                deviceController.SmsMessageStoreReady -= Communicator_Notification;
            }
        }

        protected override void CheckOperationStatus(string newStatus)
        {
            // A null or empty string, or a path that does not exist, such as a deleted file, marks
            // the operation Failure and leaves _dbPath unchanged.
            if (string.IsNullOrEmpty(newStatus) || !File.Exists(newStatus))
                OperationResult = OperationResults.Failure;
            else
            {
                _dbPath = newStatus;
                OperationResult = OperationResults.Success;
            }
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            // Clearing the path on failure makes sure the callback gets null rather than a path
            // left from an earlier notification.
            if (OperationResult != OperationResults.Success)
                _dbPath = null;

            if (_onFinished != null)
            {
                _onFinished(Controller, new GenericEventArgs<string>(_dbPath));
            }
        }

        #endregion
    }
}
