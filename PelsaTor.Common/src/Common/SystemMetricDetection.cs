/*
 * Exposes the user32 GetSystemMetrics call, which returns one system metric for the given index.
 */
using System.Runtime.InteropServices;

namespace PelsaTor.Common
{
    internal static class SystemMetricDetection
    {
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetSystemMetrics(SystemMetric smIndex);
    }
}
