// Stand-in for the connection-manager service (see ServiceHost.cs): GPS, VPN profile settings, the
// connection log and diagnostics.
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        private bool ProcessOther(SMApplicationMessage request, string key, ParamClass param, List<ParamClass> reply,
            List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            return false;
        }
    }
}
