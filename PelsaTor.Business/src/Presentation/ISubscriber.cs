/*
 * Internal callback that receives notification messages; ICommunicator.Accept takes instances of
 * it.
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
using PelsaTor;

namespace PelsaTor.Presentation
{
    internal interface ISubscriber
    {
        void Notify(SMApplicationMessage notificationMessage);
    }
}
