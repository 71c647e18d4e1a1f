/*
 * Exception with a fixed message saying status logging is disabled and naming the registry value
 * that enables it.
 */
using System;

namespace PelsaTor.Presentation
{
    public class StatusLogDoesnExistException : System.Exception
    {
        public StatusLogDoesnExistException() :
			base("Status logging is disabled. You need to add a 'StatusFile' key under 'HKEY\\SOFTWARE\\PELSATOR\\SMMANGER' and set its value to the path of the status log"){}
    };
}
