/*
 * Generic event data holding one value of any type T, given to the constructor and exposed
 * read-only through Message.
 */
using System;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Presentation
{
    public class ConnectionStateChangedEventArgs<T> : EventArgs
    {
        private T message;
        public ConnectionStateChangedEventArgs(T _message)
        {
            message = _message;
        }
        public T Message
        {
            get
            {
                return message;
            }
        }
    }
}
