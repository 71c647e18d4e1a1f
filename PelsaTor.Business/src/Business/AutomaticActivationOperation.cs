/*
 * Runs a carrier activation for a WWAN device in the background and reports a numeric result.
 * Invoke builds the operation, stores the device controller and the provider file name, and starts
 * it. StartAsyncOperation passes the device identifiers to ActivationManagerWrapper.Activate
 * through an asynchronous delegate call. AsyncCallback collects the return code and the username
 * and password written back through the ref parameters, converts the code into activationResult
 * and sets OperationResult. SuccessAction then does carrier-specific follow-up and refreshes
 * hardware details, and OnOperationFinished passes ActivationResult to the caller's handler. The
 * fields the callback writes are read later by SuccessAction and OnOperationFinished.
 */
using System;
using System.Linq;

using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.Interop;

namespace PelsaTor.Business
{
    class AutomaticActivationOperation : AsyncOperation
    {
        /// <summary>
        /// Optional handler, called from OnOperationFinished with the device controller as sender
        /// and ActivationResult as the message.
        /// </summary>
        readonly GenericEventHandler<int> _onFinished;

        WwanDeviceController wwanDevice;
        string providerFileName;
        /// <summary>
        /// Set only when the activation call returns 1. It decides which reminder-suppression value
        /// SuccessAction passes.
        /// </summary>
        bool bmonitoring;
        /// <summary>
        /// These start empty and are overwritten by EndInvoke with the credentials the activation
        /// call returns. SuccessAction reads them only in its profile branch.
        /// </summary>
        string refUsername = "";
        string refPassword = "";

        protected AutomaticActivationOperation(GenericEventHandler<int> onFinished, bool showProgressWindow, object owner)
            : base(showProgressWindow, owner)
        {
            timeout = 10000;
			// Only the success action is requested here, so SuccessAction is the only follow-up
			// this class asks the base to run.
			takeAction = AsyncOperation.TakeAction.SuccessAction;
            bmonitoring = false;
            _onFinished = onFinished;
            CancelAllowed = false;
            CloseDialogAllowed = false;
        }

        public static AutomaticActivationOperation Invoke(string providerFileName, WwanDeviceController wwanDevice, GenericEventHandler<int> onFinished, bool showProgressWindow, object owner)
        {
            AutomaticActivationOperation operation = new AutomaticActivationOperation(onFinished, showProgressWindow, owner);

            // Both fields must be set before operation.Invoke(), because StartAsyncOperation reads
            // them.
            operation.wwanDevice = wwanDevice;
            operation.providerFileName = providerFileName;

            operation.Invoke();
            return operation;
        }

        int activationResult = 0;
		
		/// <summary>
		/// 0 - failed
		/// 1 - success
		/// </summary>
        public int ActivationResult { get { return activationResult; } }

		public override AsyncOperationType OperationType
		{
			get { return AsyncOperationType.AutomaticWwanActivation; }
        }
        protected override void StartAsyncOperation()
        {
			// True only when the device is in one of the four network-detected states and the
			// provider file name contains one fixed carrier marker. It becomes the
			// registered-to-network argument of the activation call.
			bool regtostate = (wwanDevice.DeviceState.State == PhysicalState.WWAN_STATE_DETECTED_ON_ATT_HOME_NETWORK 
				|| wwanDevice.DeviceState.State == PhysicalState.WWAN_STATE_DETECTED_ON_ATT_ROAMING_NETWORK
				|| wwanDevice.DeviceState.State == PhysicalState.WWAN_STATE_DETECTED_ON_NON_ATT_HOME_NETWORK
				|| wwanDevice.DeviceState.State == PhysicalState.WWAN_STATE_DETECTED_ON_NON_ATT_ROAMING_NETWORK )
				&& providerFileName.ToLower().Contains("cingular");

            ActivationManagerWrapper actWrapper = new ActivationManagerWrapper();
			ActivateHandler activateHandler = new ActivateHandler(actWrapper.Activate);
            // The two calls differ only in the fourth argument. For file names with this marker
            // the IMSI goes into the slot the delegate calls iccid; otherwise the ICCID goes
            // there. The delegate is passed as the state object so that AsyncCallback can call
            // EndInvoke on it.
            if (providerFileName.ToLower().Contains("telstra"))
            {
                activateHandler.BeginInvoke(providerFileName, wwanDevice.DeviceInfo.MODEM_Name, wwanDevice.DeviceInfo.IMEI, wwanDevice.DeviceInfo.IMSI, wwanDevice.DeviceInfo.MDN, wwanDevice.PID, 
                    regtostate,
                    ref refUsername, ref refPassword,
                    new AsyncCallback(AsyncCallback), activateHandler);
            }
            else
            {
                activateHandler.BeginInvoke(providerFileName, wwanDevice.DeviceInfo.MODEM_Name, wwanDevice.DeviceInfo.IMEI, wwanDevice.DeviceInfo.ICCID, wwanDevice.DeviceInfo.MDN, wwanDevice.PID,
                    regtostate,
                    ref refUsername, ref refPassword,
                    new AsyncCallback(AsyncCallback), activateHandler);
            }
        }

        protected override void CheckOperationStatus(object newStatus)
        {
            // activationResult is compared only against 0, so any non-zero value left by
            // AsyncCallback counts as Success.
            OperationResult = (activationResult == 0) ? OperationResults.Failure : OperationResults.Success;
        }

        void AsyncCallback(IAsyncResult asyncResult)
        {
            if (asyncResult == null || asyncResult.AsyncState == null)
            {
                SMTraceUtility.Trace((int)TraceLevel.Error, "AsyncCallback: asyncResult equals null");
                return;
            }
            
            // The state object is expected to be the ActivateHandler that StartAsyncOperation
            // passed. Any other type leaves the result unchanged.
            ActivateHandler del = asyncResult.AsyncState as ActivateHandler;
			if (del == null)
			{
				SMTraceUtility.Trace((int)TraceSections.ApplicationController, "AsyncState is null, aborting callback");
				return;
			}
			// EndInvoke writes the credentials back into the ref fields. The raw code is then
			// converted: 1 becomes 0 (failure) and sets bmonitoring, 2 becomes 1 (success), and
			// any other value is kept. For example, a raw 0 stays a failure.
			activationResult = del.EndInvoke(ref refUsername, ref refPassword, asyncResult); 
            if (activationResult == 1)
            {
                bmonitoring = true;
                activationResult = 0;
            }
            else if (activationResult == 2)
                activationResult = 1;
            CheckOperationStatus(null);
        }

        protected override void SuccessAction()
        {
            // Don't show activation wizard again if user does not register to the network.
            if (providerFileName.ToLower().Contains("cingular"))
            {
                // Passes -1 when the activation returned code 1 and -2 for any other result that
                // reaches this action.
                if (bmonitoring)
                    wwanDevice.Activation.SuppressActivationReminder(-1);
                else
                    wwanDevice.Activation.SuppressActivationReminder(-2);
            }

            if (providerFileName.ToLower().Contains("telstra"))
            {
                // Stores the credentials returned by the activation in a technology profile with a
                // fixed ID and saves it through the shared TechnologyProfileController.
                WwanTechnologyProfile profile = new WwanTechnologyProfile();
                profile.Username = refUsername;
                profile.Password = refPassword;
                profile.ID = "__xTELSTRAx__";
                TechnologyProfileController.Instance.SetProfile(profile);
            }
			// in case controller is released
			if (!wwanDevice.IsReleased)
				wwanDevice.UpdateHardwareDetails();
        }

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();
            // Runs after the base finishes, so the caller receives the already converted
            // ActivationResult: 0 for failure, 1 for success.
            if (_onFinished != null) _onFinished(wwanDevice, new GenericEventArgs<int>(ActivationResult));
        }

		/// <summary>
		/// The ref parameters make the asynchronous call's EndInvoke take the username and password
		/// as well, which is how AsyncCallback gets them back.
		/// </summary>
		delegate int ActivateHandler(string providerFileName, string modemName, string imei, string iccid, string mdn, string hwid, bool registeredToATTNetwork, ref string refUsername, ref string refPassword);
    }
}
