/*
 * Asks the settings service for broadband settings to see whether it answers. When it does not,
 * the code uses a process check to decide which failure code to return.
 */
using System;
using System.Diagnostics;
using PelsaTor.Presentation;
using PelsaTor.Business.Controllers;

namespace OBRANO.Console
{
	class Utility
	{
		public static int DoTestService()
		{
			try
			{
				BroadbandSettings bs = SettingsController.Instance.GetBroadbandSettings();
				if (bs == null)
				{
					// If a process by this name exists, the service is reported as not responding;
					// otherwise it is reported as not running.
					Process[] processes = Process.GetProcessesByName("smmanager");
					if (processes != null && processes[0] != null && processes[0].Id > 0)
					{
						Logger.Error("Within DoTestService. Service not responding");
						return ConsoleErrors.ServiceNotResponding;
					}
					
					Logger.Error("Within DoTestService. Service not running");
					return ConsoleErrors.ServiceNotRunning;
				}
			}
			catch (Exception ex)
			{
				// Any exception during the check is treated as the service not running.
				Logger.Error(string.Format("Exception in DoTestService. {0}, {1}", ex.Message, ex.StackTrace));
				return ConsoleErrors.ServiceNotRunning;
			}
			
			return ConsoleErrors.OperationSuccessed;
		}
	
	}
}
