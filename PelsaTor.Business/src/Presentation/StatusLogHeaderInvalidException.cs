/*
 * Marker exception with the default message and no added members.
 */
using System;


namespace PelsaTor.Presentation
{
    public class StatusLogHeaderInvalidException : System.Exception 
    {
        public StatusLogHeaderInvalidException()
        {
        }
    };
}
