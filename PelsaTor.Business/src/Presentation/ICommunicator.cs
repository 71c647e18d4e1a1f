/*
 * Internal contract that executes an application message and returns a message, and that accepts
 * subscribers.
 */
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Schema;
using PelsaTor.Common;
using PelsaTor.Data;
using PelsaTor.Localization;
using PelsaTor.Message;
using PelsaTor.Utilities;

namespace PelsaTor.Presentation
{
    internal interface ICommunicator
    {
        SMApplicationMessage Execute(SMApplicationMessage message);
        void Accept(ISubscriber subscriber);
    }
}
