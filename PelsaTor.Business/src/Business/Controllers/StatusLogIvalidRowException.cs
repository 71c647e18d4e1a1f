/*
 * Exception with a fixed message for a status log row index that is not valid.
 */
#region

using System;

#endregion

namespace PelsaTor.Business.Controllers
{
    public class StatusLogIvalidRowException : Exception
    {
        #region  Constructors  

        public StatusLogIvalidRowException()
            : base("The specified rowIndex is not valid. Fix the UI.")
        {
        }

        #endregion
    }
}
