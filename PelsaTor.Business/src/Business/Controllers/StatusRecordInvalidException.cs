/*
 * Exception for an invalid status record, created with no message or inner exception.
 */
#region

using System;

#endregion

namespace PelsaTor.Business.Controllers
{
    public class StatusRecordInvalidException : Exception
    {
        #region Constructors

        public StatusRecordInvalidException()
        {
        }

        #endregion
    }
}
