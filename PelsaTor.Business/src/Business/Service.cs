/*
 * Wraps one Windows service by name and opens a fresh ServiceController for each call, so every
 * status read is current and every handle is disposed. Stop and Start both go through Change,
 * which acts only when the status differs and then waits for the wanted one. Errors are traced and
 * come back as false or null instead of propagating.
 */
using System;
using System.ServiceProcess;
using PelsaTor.Common;

namespace PelsaTor.Business
{
    /// <summary>
    /// A Windows service by name: asks whether it runs, stops it and waits, starts it.
    /// </summary>
    internal class Service
    {
        private readonly string _name;

        public Service(string name)
        {
            _name = name;
        }

        public bool IsRunning()
        {
            return GetStatus() == ServiceControllerStatus.Running;
        }

        public bool Stop(TimeSpan timeout)
        {
            return Change(timeout, ServiceControllerStatus.Stopped, controller => controller.Stop());
        }

        public bool Start()
        {
            return Change(TimeSpan.FromSeconds(30), ServiceControllerStatus.Running, controller => controller.Start());
        }

        /// <summary>
        /// Returns null when the service cannot be opened or queried, for instance when it is not
        /// installed, so IsRunning then answers false.
        /// </summary>
        private ServiceControllerStatus? GetStatus()
        {
            try
            {
                using (ServiceController controller = new ServiceController(_name))
                {
                    return controller.Status;
                }
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(TraceLevel.Warning, e);
                return null;
            }
        }

        private bool Change(TimeSpan timeout, ServiceControllerStatus wanted, System.Action<ServiceController> change)
        {
            try
            {
                using (ServiceController controller = new ServiceController(_name))
                {
                    // A service already in the wanted state counts as success without a call; for
                    // example, Stop on a stopped service returns true at once.
                    if (controller.Status != wanted)
                    {
                        change(controller);
                        // On timeout this throws, and the catch below turns that into false.
                        controller.WaitForStatus(wanted, timeout);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(TraceLevel.Error, e);
                return false;
            }
        }
    }
}
