using System;

namespace PelsaTor.Presentation {
    /// <summary>
    /// Defines a class for storing notifications for UI display.
    /// </summary>
    public class GenericEventArgs<T> : EventArgs {
        private T message;
        public GenericEventArgs(T _message) {
            message = _message;
        }
        public T Message {
            get {
                return message;
            }
        }


    }

}
