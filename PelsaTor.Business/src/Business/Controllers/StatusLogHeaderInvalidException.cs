/*
 * Exception for an invalid status log header; it carries no message of its own.
 */
#region

using System;

#endregion

namespace PelsaTor.Business.Controllers
{
    public class StatusLogHeaderInvalidException : Exception
    {
        #region Constructors

        public StatusLogHeaderInvalidException()
        {
        }

        #endregion
    }
}
