/*
 * Groups the activation requests for one WWAN device controller. Provider XML is cached and
 * fetched lazily through GetActivationInfo. Automatic and manual activation are handed to their
 * operation classes along with the caller's completion callback. The remaining methods send single
 * requests through the controller and return its ResponseResult, or return null or false when the
 * command itself fails.
 */
using System;

using PelsaTor.Common;
using WwanPresentation = PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public class WwanActivation
    {
        /// <summary>
        /// ProviderXml treats this value like an empty cache, so reading the property retries the
        /// fetch.
        /// </summary>
        public const string NOT_AVAILABLE_PROVIDER_XML = "auto-detect";

        #region protected vars
        readonly WwanDeviceController _wwanDevice;
        string _providerXml;
        #endregion

        internal WwanActivation(WwanDeviceController wwanDeviceController)
        {
            _wwanDevice = wwanDeviceController;
        }

        #region properties

        /// <summary>
        /// This value gets populated by the setter or by GetActivationInfo
        /// </summary>
        public string ProviderXml
        {
            get
            {
                // Every read while the cache is null, empty or the sentinel sends a
                // GetActivationInfo request. If that fails, the cache is unchanged and the getter
                // can still return null or the sentinel.
                if (String.IsNullOrEmpty(_providerXml) || _providerXml == NOT_AVAILABLE_PROVIDER_XML)
                {
                    UpdateProviderXml();
                }
                return _providerXml;
            }
            set
            {
                _providerXml = value;
            }
        }

        #endregion

        #region public methods

        ///<summary>
        ///Try to Update the ProviderXML by running GetActivationInfo.
        ///</summary>
        public void UpdateProviderXml()
        {
            WwanPresentation.BroadbandActivationInfo bbActInfo;
            WwanPresentation.ResponseResult rsp = GetActivationInfo(out bbActInfo);
            if (rsp != null && rsp.code == (int)WwanPresentation.SoapResult.Success && bbActInfo != null)
            {
                // The response can be null even on success (GetActivationInfo traces that case),
                // so that case is handled as a failure.
                _providerXml = bbActInfo.ProviderXml;
                SMTraceUtility.Info(SMTraceLevel.Info, "_wwanController.Activation.UpdateProviderXml();_providerXml=" + _providerXml);

            }
            else
            {
                // A null result means the request itself did not complete; a non-null one carries
                // the service's code, which is logged.
                if (rsp != null)
                {
                    SMTraceUtility.Info(SMTraceLevel.Error, "_wwanController.Activation.UpdateProviderXml();result code=" + rsp.code);
                }
                else
                {
                    SMTraceUtility.Info(SMTraceLevel.Error, "_wwanController.Activation.UpdateProviderXml();result is null");
                }
            }
        }

        public void ActivateAutomatically(string providerFileName, GenericEventHandler<int> onFinished, bool showProgressWindow, object owner)
        {
            AutomaticActivationOperation.Invoke(providerFileName, _wwanDevice, onFinished, showProgressWindow, owner);
        }

        public void ActivateManually(WwanPresentation.WWANActivation activation, bool updatePrl, GenericEventHandler<OperationResults> onFinished, bool showProgressWindow, object owner)
        {
            ManualActivationOperation.Invoke(_wwanDevice, activation, updatePrl, onFinished, showProgressWindow, owner);
        }

        /// <summary>
        /// Obtain activation information from device. This might not return data if the
        /// device is not activated.
        /// </summary>
        public WwanPresentation.ResponseResult GetActivationInfo(out WwanPresentation.BroadbandActivationInfo Response)
        {
            // Response is cleared first so the out value is defined on every path, including
            // failure.
            Response = null;
            WwanPresentation.SMApplicationMessage rsp;
            var e = _wwanDevice.SendRequest(null, WwanPresentation.ProfileAction.GetActivationInfo, out rsp);
            if (e == WwanPresentation.CommandStatus.Successful)
            {
                // Result is returned even when Param is not a BroadbandActivationInfo, so a
                // success code can come with a null Response.
                Response = rsp.Param as WwanPresentation.BroadbandActivationInfo;
                if (Response == null)
                {
                    SMTraceUtility.Info(SMTraceLevel.Error, "Failed to get WWAN ActivationInfo and Provider XML");
                }
                return rsp.Result;
            }

            SMTraceUtility.Info(SMTraceLevel.Error, "Failed to get WWAN ActivationInfo and Provider XML");
            // Null here means the request did not complete, as distinct from a service error code.
            return null;
        }

        public WwanPresentation.ResponseResult SetActivationInfo(WwanPresentation.BroadbandActivationInfo Request)
        {
            WwanPresentation.SMApplicationMessage cmd = new WwanPresentation.SMApplicationMessage();
            cmd.TypeId = WwanPresentation.ProfileAction.SetActivationInfo.ToString();
            cmd.Param = Request;

            // SubmitCommand takes cmd by ref, and Result is read from cmd after it returns.
            var res = _wwanDevice.SubmitCommand(ref cmd);
            if (res == WwanPresentation.CommandStatus.Successful)
            {
                return cmd.Result;
            }
            return null;
        }

        public bool SuppressActivationReminder(int RemindPeriod)
        {
            // The period is sent as decimal text. True only says that the request succeeded, not
            // how the service handled it.
            var e = _wwanDevice.SendRequest(RemindPeriod.ToString(), WwanPresentation.ProfileAction.SuppressActivationReminder);
            if (e == WwanPresentation.CommandStatus.Successful)
            {
                return true;
            }
            return false;
        }

        public bool CheckActivationReminder()
        {
            // Sent with an empty parameter. The response body is not examined, so true means only
            // that the request succeeded.
            var e = _wwanDevice.SendRequest("", WwanPresentation.ProfileAction.CheckActivationReminder);
            if (e == WwanPresentation.CommandStatus.Successful)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
