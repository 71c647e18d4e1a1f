using System;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Defines a simple generic type for storing a message, used to pass a string from the BusinessSM to the controller.
    /// </summary>
    public class GenericEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Immutable: set once in the constructor and exposed read-only.
        /// </summary>
        private T message;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_message">Message</param>
        public GenericEventArgs(T _message)
        {
            message = _message;
        }
        /// <summary>
        /// Message value.
        /// </summary>
        public T Message { get { return message; } }
    }
}
