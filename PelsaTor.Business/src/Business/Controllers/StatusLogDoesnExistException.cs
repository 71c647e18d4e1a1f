/*
 * Exception whose fixed message says status logging is disabled until a registry value holding the
 * status log path is added.
 */
#region

using System;

#endregion

namespace PelsaTor.Business.Controllers
{
    public class StatusLogDoesnExistException : Exception
    {
        #region  Constructors  

        public StatusLogDoesnExistException()
            :
            base(
                "Status logging is disabled. You need to add a 'StatusFile' key under 'HKEY\\SOFTWARE\\PELSATOR\\SMMANGER' and set its value to the path of the status log")

        {
        }

        #endregion
    }
}
