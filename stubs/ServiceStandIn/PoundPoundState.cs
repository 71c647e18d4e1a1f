// Stand-in for the connection-manager service: the "##" engineering commands (see ServiceHost.cs).
using System.Collections.Generic;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        private int ProcessPoundPound(SMApplicationMessage request, string key, List<ParamClass> reply, ref List<SMApplicationMessage> notifications)
        {
            return Ok;
        }
    }
}
