/*
 * Marker exception with only a parameterless constructor and the default message.
 */
using System;

namespace PelsaTor.Presentation
{
    public class StatusRecordInvalidException : System.Exception
    {
        public StatusRecordInvalidException()
        {
        }
    };
}
