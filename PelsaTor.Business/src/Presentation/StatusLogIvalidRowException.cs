/*
 * Exception with a fixed message saying the given row index is invalid.
 */
using System;

namespace PelsaTor.Presentation
{
    public class StatusLogIvalidRowException : System.Exception
    {
        public StatusLogIvalidRowException() :
            base("The specified rowIndex is not valid. Fix the UI."){}
    };
}
