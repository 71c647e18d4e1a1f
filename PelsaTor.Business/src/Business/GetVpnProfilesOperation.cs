/*
 * Fetches the profile names of an installed VPN client in the background and hands them to a
 * callback. StartAsyncOperation runs VpnController.Instance.GetProfiles through a delegate's
 * BeginInvoke. The completion callback collects the dictionary keys and reports through
 * CheckOperationStatus, which wakes the base class's waiting thread. When that thread finishes,
 * OnOperationFinished raises the base event and calls onFinished with the profiles, or with an
 * empty list if none were collected.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Business.Controllers;
using static PelsaTor.Interop.VpnWrapper;


namespace PelsaTor.Business
{
    internal class GetVpnProfilesOperation : AsyncOperation
    {
        /// <summary>
        /// Null until the completion callback starts; CheckOperationStatus treats null as still
        /// running.
        /// </summary>
        private List<string> profiles = null;

        GenericEventHandler<List<string>> _onFinished;

        /// <param name="onFinished">Event fired after operation is finished. If operation timed out, the event will have get empty List(string).</param>
        public GetVpnProfilesOperation(GenericEventHandler<List<string>> onFinished, bool showProgress, object owner)
            : base(showProgress, owner)
        {
            // Replaces the base default of 10 seconds, so the wait lasts up to 60 000 ms.
            timeout = 60;
            // Only Failure and Timeout run their result actions; Success and Cancel skip them.
            takeAction = TakeAction.FailureAction | TakeAction.TimeoutAction;

            _onFinished = onFinished;
        }

        /// <param name="onFinished">Event fired after operation is finished. If operation timed out, the event will have get empty List(string).</param>
        public GetVpnProfilesOperation(GenericEventHandler<List<string>> onFinished, int timeout, bool showProgress, object owner)
            : base(timeout, showProgress, owner)
        {
            takeAction = TakeAction.FailureAction | TakeAction.TimeoutAction;

            _onFinished = onFinished;
        }

        // Used to get list of profiles for specific VPN client
        public ClientType ClientType { set { this.clientType = value; } }

        public List<string> Profiles { get { return profiles; } }

        public override AsyncOperationType OperationType
        {
            get { return AsyncOperationType.GetVpnProfiles; }
        }

        #region Private Methods

        /// <summary>
        /// StartAsyncOperation and the timeout log both read this, so it has to be set before
        /// Invoke, as the static Invoke does.
        /// </summary>
        ClientType clientType;

        protected override void StartAsyncOperation()
        {
            GetInstalledClientHandler worker = VpnController.Instance.GetProfiles;
            // The delegate itself is passed as the state, so the callback can call EndInvoke on
            // it.
            worker.BeginInvoke(clientType, AsyncCallback, worker);
        }

        protected override void CheckOperationStatus(object newStatus)
        {
            // The base setter ignores Processing, so only a non-null list ends the wait, with
            // Success.
            OperationResult =
               (profiles == null) ? OperationResults.Processing : OperationResults.Success;
        }

        private void AsyncCallback(IAsyncResult asyncResult)
        {
            // The list is created before the try, so even when EndInvoke rethrows the worker's
            // exception, the operation still ends as Success with whatever names were added.
            profiles = new List<string>();
            try
            {
                if (asyncResult.AsyncState as GetInstalledClientHandler != null)
                {
                    // Only the keys are kept; the bool values are dropped.
                    foreach (var kvp in (asyncResult.AsyncState as GetInstalledClientHandler).EndInvoke(asyncResult))
                        profiles.Add(kvp.Key);
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceLevel.Critical,
                    string.Format("[GetVpnProfilesOperation] : Error while finish operation. Exception: \n {0}",
                                  SMTraceUtility.FormatException(ex)));
            }
            finally
            {
                CheckOperationStatus(null);
            }
        }

        delegate Dictionary<string, bool> GetInstalledClientHandler(ClientType clientType);

        #endregion
        #region Static Methods
        /// <summary>
        /// Uses the 60-second constructor, sets the client type, starts the operation and returns
        /// it, so callers can cancel or inspect it.
        /// </summary>
        public static GetVpnProfilesOperation Invoke(
            GenericEventHandler<List<string>> onFinished, ClientType clientType, bool showProgressDialog, object owner)
        {
            GetVpnProfilesOperation operation = new GetVpnProfilesOperation(onFinished, showProgressDialog, owner);
            operation.ClientType = clientType;
            
            operation.Invoke();
            return operation;
        }
        #endregion

        protected override void OnOperationFinished()
        {
            base.OnOperationFinished();

            if (OperationResult == OperationResults.Timeout)
                SMTraceUtility.Info(TraceLevel.Error, string.Format("[VPN] : GetVpnProfilesOperation timed out " +
                    "for client '{0}'! Returning empty list", clientType));

            // Runs on the waiting thread after the base event. On a timeout before the callback
            // has run, Profiles is null and an empty list is passed.
            if (_onFinished != null)
                _onFinished(this, new GenericEventArgs<List<string>>(Profiles ?? new List<string>()));
        }
    }
}
