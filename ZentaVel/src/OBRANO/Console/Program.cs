using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using OBRANO.Console;
using PelsaTor.Business.Controllers;
using PelsaTor.Business.Communication;

namespace OBRANO.Console
{
	class Program
	{
		/// <summary>
		/// Set by ApplicationController_InitializationComplete; Main waits on it for up to 50 s
		/// before running any command.
		/// </summary>
		private static AutoResetEvent _acStartupWait = new AutoResetEvent(false);

		// False when the business layer started without reaching the service.
		private static bool _serviceReached;
		/// <summary>
		/// Set through ResetJobDoneEvent when ConsoleCommands.Run finishes. Being auto-reset, a Set
		/// made before Main starts waiting stays pending until that wait consumes it.
		/// </summary>
		private static AutoResetEvent _acJobInProsessionWait = new AutoResetEvent(false);

		/// <summary>
		/// Stops the communicator on a pool thread and returns without waiting for it to finish.
		/// </summary>
		private static void CleanUp()
		{
			Logger.Info("Cleanup entered");
			
			ThreadPool.QueueUserWorkItem(param =>
			{
				CommunicationManager.StopCommunicator();
			});
			
			Logger.Info("Cleanup done");
		}

		/// <summary>
		/// Ends the process at once with the given exit code, without waiting for the communicator
		/// that CleanUp stops in the background.
		/// </summary>
		private static void Terminate(int exitCode)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				_exit(exitCode);
			else
				TerminateProcess(Process.GetCurrentProcess().Handle, (uint)exitCode);
		}

		[DllImport("kernel32.dll")]
		private static extern bool TerminateProcess(IntPtr hProcess, uint uExitCode);

		[DllImport("libc")]
		private static extern void _exit(int status);

		/// <summary>
		/// Writes the arguments to the log, each followed by a tab.
		/// </summary>
		private static void LogCommand(string[] args)
		{
			Logger.Info("LogCommand entered");

			StringBuilder sb = new StringBuilder();
			foreach (string arg in args)
			{
				sb.Append(arg + "\t");
			}
			Logger.Info("Command received: " + sb.ToString());
		}

		public static void ResetJobDoneEvent()
		{
			_acJobInProsessionWait.Set();
		}

		/// <summary>
		/// Exit codes are the ConsoleErrors values. Steps run in order: verify the arguments, wait
		/// for the service, run the commands, wait for the job, report the result.
		/// </summary>
		public static int Main(string[] args)
		{
			int result = int.MinValue;
			
			try
			{
				try
				{
					#region ( try )

					Logger.Info("Entered main");
					string consoleHeader = string.Format("ZentaVel v{0}\n", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
					Logger.Info(consoleHeader);
					System.Console.WriteLine(consoleHeader);
					// With no arguments, the help text and the unknown-parameter message are both
					// printed.
					if (args.Length == 0)
					{
						System.Console.WriteLine(ConsoleCommands.HelpMessage);
						ConsoleErrors.PrintError(ConsoleErrors.UnknownParameter);
							
						Logger.Info("Zero length arg.");
						return result = ConsoleErrors.UnknownParameter;
					}

					LogCommand(args);
				
					// 1. Verify arguments
					Commands2Run commands2Run;
					// Verification runs before any contact with the service, so a bad command line
					// fails fast.
					result = ConsoleCommands.VerifyArguments(args, out commands2Run);
					if (result != ConsoleErrors.OperationSuccessed)
					{
						ConsoleErrors.PrintError(result);

						Logger.Error("VerifyArguments failed");
						return result;
					}
					Logger.Info("VerifyArguments succeeded.");
					
					// 2. Register event handler & wait until the Service instance gets ready
					ApplicationManager.InitializationComplete += new GenericEventHandler<bool>(ApplicationController_InitializationComplete);

					if (ApplicationManager.Instance != null)
					{
						ApplicationManager.Instance.Start();
					}

					// 50000 ms is 50 s. On timeout, or when the start could not reach the service, the
					// service is reported as not running and no
					// command is run.
					bool waitResult = _acStartupWait.WaitOne(50000, false);
					if (!waitResult || !_serviceReached)
					{
						Logger.Info("Waited for Application Manager instance to be ready but failed.");
						
						ConsoleErrors.PrintError(ConsoleErrors.ServiceNotRunning);
						CleanUp();
						return result = ConsoleErrors.ServiceNotRunning;
					}
					else
					{
						Logger.Info("Waited for Application Manager instance to be ready and succeeded.");
					}

					// 3. Do it!
					result = ConsoleCommands.Run(args, commands2Run);
					
					// 4. Wait until the requested job gets finished. The signal is set once the run of the commands is over.
					waitResult = _acJobInProsessionWait.WaitOne(5000, false);
					if (!waitResult)
					{
						Logger.Info("Wait for the requested operation done but failed.");
						// The result of Run is still printed after this message.
						ConsoleErrors.PrintError(ConsoleErrors.JobNotDoneYet);
					}
					Logger.Info("Wait for the requested operation done and succeeded.");

					// 5. Close all resources and flush to close every streams
					ConsoleErrors.PrintError(result);
					CleanUp();

					#endregion
				}
				catch (Exception ex)
				{
					Logger.Error(string.Format("Exception in Main. {0}, {1}", ex.Message, ex.StackTrace)); 
					result = ConsoleErrors.UnknownError;
				}
				finally
				{
					Logger.Info("Exiting main");
					
					// The logger is closed before the process is ended, so buffered log text is
					// written out first.
					Logger.Close();

					#region Forcefully terminate the current process

					// The process is always ended here at once, as a kill does, with the result as
					// exit code, on both the success path and the exception path.
					Process.GetCurrentProcess().Close();
					Terminate(result);

					#endregion
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Exception encountered in the outer scope. EX: " + ex.Message);
			}
			
			return result;
		}

		private static void ApplicationController_InitializationComplete(object sender, EventArgs e)
		{
			Logger.Info("Entering ApplicationController_InitializationComplete"); 
			// Unsubscribes so the handler runs at most once per process.
			ApplicationManager.InitializationComplete -= new GenericEventHandler<bool>(ApplicationController_InitializationComplete);
			_serviceReached = ((GenericEventArgs<bool>)e).Message;
			_acStartupWait.Set();
		}

	}
}
