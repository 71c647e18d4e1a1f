using System;

using Errors = PelsaTor.WwanDiagnostics.Global.Errors;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Class that has members to be shared across all event handlers attached to an custom
    /// event
    /// </summary>
    public class ShowOperationResultEventArgs : EventArgs
    {
        private Errors errorCode;
        private string operationTitleKey;
        /// <summary>
        /// Carries an error code and an operation title resource key to the handlers of a result
        /// event. It is immutable after construction.
        /// </summary>
        public ShowOperationResultEventArgs(
            Errors errorCode, 
            string operationTitleKey)
        {
            this.errorCode = errorCode;
            this.operationTitleKey = operationTitleKey;
        }
        public Errors ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
        public string OperationTitleKey
        {
            get
            {
                return operationTitleKey;
            }
        }
    }
}
