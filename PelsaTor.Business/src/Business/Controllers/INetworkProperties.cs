/*
 * Device exposing network properties and the Type of its network statistics.
 */
using System;

namespace PelsaTor.Business.Controllers
{
    public interface INetworkProperties : IDeviceProperties
    {
        NetworkProperties NetworkProperties { get; }

        Type NetworkStatisticsType { get; }
    }
}
