/*
 * Provides a single service-level controller, built on the communicator from CommunicationManager,
 * for requests that belong to no device: fetching and clearing the connection and status logs,
 * writing status records, and running or stopping diagnostics. Requests go out through SendRequest
 * or SubmitCommand and return the response's ResponseResult, or null when the command itself did
 * not succeed. Diagnostics results arrive later as a DiagnosticsNotification and reach
 * DiagnosticsResult subscribers as a list.
 */
using System;
using System.Collections.Generic;


using PelsaTor.Presentation;
using PelsaTor.Common;
using PelsaTor.Business.Communication;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// This is a generic placeholder to handle service specific calls
    /// like log retrieval, diagnostics, etc...
    /// </summary>
    public class ServiceController : Controller
    {
        #region Singleton
        /// <summary>
        /// Guards the double-checked creation in Instance; the outer null test skips locking once
        /// the instance exists.
        /// </summary>
        static readonly object _syncObject = new object();
        static ServiceController _instance;

        ServiceController()
            : base(CommunicationManager.GetCommunicator())
        {
        }

        public static ServiceController Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                            _instance = new ServiceController();
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region public events
        private GenericEventHandler<List<DiagnosticsData>> _diagnosticsResults;

        public event GenericEventHandler<List<DiagnosticsData>> DiagnosticsResult
        {
            add { _diagnosticsResults += value; }
            remove { _diagnosticsResults -= value; }
        }
        #endregion

        #region Controller implementation
        protected override List<MessageType> GetSupportedNotifications()
        {
            // Mended: DiagnosticsNotification, which ProcessServiceNotification handles, was not subscribed.
            return new List<MessageType>(new[] { MessageType.Notification, MessageType.DiagnosticsNotification });
        }

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // TypeId is compared as an exact string, and any other notification type is ignored
            // here.
            if (notificationMessage.TypeId == "DiagnosticsNotification")
            {
                if (_diagnosticsResults != null)
                {
                    // Every entry of Params is converted with SMApplicationMessage.Converter into
                    // one DiagnosticsData list. Subscribers run synchronously on the calling
                    // thread, and nothing is converted when there are none.
                    _diagnosticsResults(this,
                        new GenericEventArgs<List<DiagnosticsData>>(notificationMessage.Params.ConvertAll<DiagnosticsData>(SMApplicationMessage.Converter<DiagnosticsData>)));
                }
            }
        }
        protected override void Close()
        {
        }

        protected override void OnInitialize()
        {
        }

        protected override void SubscribeForEvents()
        {
        }

        protected override void UnscribeFromEvents()
        {
        }
        #endregion

        public string GetConnectionLog()
        {
            SMApplicationMessage rsp;
            var e = SendRequest(null, ProfileAction.GetConnectionLog, out rsp);
            // The file name is returned only when the send succeeded, Params is non-null and the
            // result code equals SoapResult.Success; any other case yields an empty string. The
            // cast throws InvalidCastException if Param holds another type.
            if (e == CommandStatus.Successful && rsp.Params != null && rsp.Result.code == (int)SoapResult.Success)
            {
                return ((ConnectionLogResponse)rsp.Param).FileName;
            }
            else
                return string.Empty;
        }

        public ResponseResult ClearConnectionLog()
        {
            SMApplicationMessage rsp;
            var rv = SendRequest(null, ProfileAction.ClearConnectionLog, out rsp);
            // Null means the command did not complete. A completed command with an error code
            // still returns its Result, so callers must check code.
            if (rv == CommandStatus.Successful)
            {
                return rsp.Result;
            }
            return null;
        }

        public ResponseResult ClearStatusLog()
        {
            SMApplicationMessage rsp;
            var rv = SendRequest(null, ProfileAction.ClearStatusLog, out rsp);
            if (rv == CommandStatus.Successful)
            {
                return rsp.Result;
            }
            return null;
        }

        internal void WriteStatusRecord(StatusRecord.StatusTypes statusType, string details)
        {
            SMApplicationMessage cmd = new SMApplicationMessage();
            cmd.TypeId = "LogStatus";

            var liStatus = new LogStatus();
            liStatus.StatusType = (int)statusType;
            liStatus.Details = details;

            cmd.Param = liStatus;

            // The returned status is not checked, so a failed write is not reported to the caller.
            SubmitCommand(ref cmd);
        }

        /// <summary>
        /// Static helpers that go through ServiceController.Instance, so the singleton is created
        /// on first use.
        /// </summary>
        public static class Diagnotics
        {
            /// <summary>
            /// Blocking call to Service
            /// </summary>
            /// <param name="Request">DiagnosticsData object with options</param>
            /// <returns>Result object</returns>
            public static ResponseResult Run(DiagnosticsData Request)
            {
                SMApplicationMessage cmd = new SMApplicationMessage();
                cmd.TypeId = ProfileAction.Diagnostics.ToString();
                // The request goes into Params rather than Param, and the result is read from cmd
                // after SubmitCommand, which takes it by ref.
                cmd.Params.Add(Request);

                if (ServiceController.Instance.SubmitCommand(ref cmd) == CommandStatus.Successful)
                {
                    return cmd.Result;
                }
                return null;
            }

            public static ResponseResult Stop()
            {
                SMApplicationMessage cmd = SMApplicationMessage.GenerateApplicationRequest(string.Empty, ProfileAction.DiagnosticsStop);

                // Passes 300 * 1000 = 300000 as the second argument, whereas Run uses the overload
                // without it.
                if (ServiceController.Instance.SubmitCommand(ref cmd, 300 * 1000) == CommandStatus.Successful)
                {
                    return cmd.Result;
                }
                return null;
            }
        }
    }
}
