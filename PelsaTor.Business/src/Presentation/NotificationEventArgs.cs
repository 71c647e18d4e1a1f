/*
 * Event data wrapping one SMApplicationNotification, which is passed to the constructor and
 * exposed read-only through the Message property.
 */
using System;

namespace PelsaTor.Presentation
{

    public class NotificationEventArgs : EventArgs
    {
        private SMApplicationNotification message;
        public NotificationEventArgs(SMApplicationNotification _message)
        {
            message = _message;
        }
        public SMApplicationNotification Message
        {
            get
            {
                return message;
            }
        }


    }

}
