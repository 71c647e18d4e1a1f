/*
 * Receiver of application messages: NotifyList gives the MessageType values it handles, and Notify
 * delivers each message.
 */
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business
{
    internal interface ISubscriber
    {
        void Notify(SMApplicationMessage notificationMessage);
        List<MessageType> NotifyList { get; }
    }
}
