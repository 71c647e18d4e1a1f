/*
 * Turns command-line switches into work against the settings service. VerifyArguments checks the
 * arguments and ORs Commands2Run flags together. Run then takes the flagged groups in a fixed
 * order and stops at the first failing one. Every path out of Run calls SignalJobDone, which sets
 * the job-done event that Program waits on.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace OBRANO.Console
{
	class ConsoleCommands
	{
		private const string _commandExport		= "/export";
		private const string _commandExportAll	= "/exportall";
		private const string _paramFileName		= "/f";
		private const string _paramAdapter		= "/a";
		private const string _paramSettings		= "/p";
		private const string _paramCredentials	= "/c";

		private const string _commandReleaseWwan= "/releasewwan";
		private const string _commandRegainWwan	= "/regainwwan";
		private const string _commandReleaseWan	= "/releasewan";
		private const string _commandRegainWan	= "/regainwan";
		private const string _commandReleaseWlan= "/releasewlan";
		private const string _commandRegainWlan	= "/regainwlan";
		private const string _commandReleaseLan	= "/releaselan";
		private const string _commandRegainLan	= "/regainlan";

		private const string _commandTestService = "/testservice";

		/// <summary>
		/// Shown to the user when no arguments are given.
		/// </summary>
		internal const string HelpMessage = "\tUsage: ZentaVel[.exe] [/export [{profile1,profile2}] [/a] [/p] /f {output filename}] \n [/exportall] /f {output filename}] [{/releasewwan|/regainwwan}] [{/releasewlan|/regainwlan}] [{/releaselan|/regainlan}] [{/releasewan|/regainwan}] [/testservice]";

		/// <summary>
		/// Returns the first non-success code from a group, or OperationSuccessed when all flagged
		/// groups succeed; the order is Miscellanious, then Export, then DeviceManagement.
		/// </summary>
		public static int Run(string[] args, Commands2Run commands2Run)
		{
			Logger.Info("Run entered.");
			
			int ret;

			if ((commands2Run & Commands2Run.Miscellanious) == Commands2Run.Miscellanious)
			{
				if ((ret = DoMiscellanious(args)) != ConsoleErrors.OperationSuccessed)
				{
					Logger.Info("Miscellanious operation failed.");
					// The event is signalled on failure as well, so the caller's wait ends without
					// running into its timeout.
					SignalJobDone();
					return ret;
				}
			}

			if ((commands2Run & Commands2Run.Export) == Commands2Run.Export)
			{
				if ((ret = DoExport(args)) != ConsoleErrors.OperationSuccessed)
				{
					Logger.Info("Export operation failed.");
					SignalJobDone();
					return ret;
				}
			}
			
			if ((commands2Run & Commands2Run.DeviceManagement) == Commands2Run.DeviceManagement)
			{
				if ((ret = DoDeviceControl(args)) != ConsoleErrors.OperationSuccessed)
				{
					Logger.Info("Device control operation failed.");
					SignalJobDone();
					return ret;
				}
			}
            // Signalled before returning success, so Program's wait for the job can finish.
            SignalJobDone();

			Logger.Info("Within Run, operation is done.");
			return ConsoleErrors.OperationSuccessed;
		}

		/// <summary>
		/// Gathers the release and regain switches into a bit mask and rejects any device given
		/// both. It then checks that the service answers and changes only the support flags of the
		/// devices named. The updated settings are written back in a single call.
		/// </summary>
		private static int DoDeviceControl(string[] args)
		{
			#region ( Variables )
			Logger.Info("DoDeviceControl entered.");

			// Each device has its own hex digit: bit 1 is release and bit 2 is regain, so the mask
			// for one device can be tested by digit.
			const int _ucReleaseBroadbandDevice = 0x01;
			const int _ucRegainBroadbandDevice = 0x02;
			const int _ucReleaseWifiDevice = 0x10;
			const int _ucRegainWifiDevice = 0x20;
			const int _ucReleaseDialupDevice = 0x100;
			const int _ucRegainDialupDevice = 0x200;
			const int _ucReleaseEthernetDevice = 0x1000;
			const int _ucRegainEthernetDevice = 0x2000;

			int conflictParams = 0;
			#endregion ( Variables )

			#region (var arg)

			// Repeating a switch is harmless, because OR-ing the same bit twice leaves the mask
			// unchanged.
			foreach (string arg in args)
			{
				switch (arg)
				{
					case _commandReleaseWwan:
						conflictParams |= _ucReleaseBroadbandDevice;
						break;
					case _commandReleaseWlan:
						conflictParams |= _ucReleaseWifiDevice;
						break;
					case _commandReleaseWan:
						conflictParams |= _ucReleaseDialupDevice;
						break;
					case _commandReleaseLan:
						conflictParams |= _ucReleaseEthernetDevice;
						break;

					case _commandRegainWwan:
						conflictParams |= _ucRegainBroadbandDevice;
						break;
					case _commandRegainWlan:
						conflictParams |= _ucRegainWifiDevice;
						break;
					case _commandRegainWan:
						conflictParams |= _ucRegainDialupDevice;
						break;
					case _commandRegainLan:
						conflictParams |= _ucRegainEthernetDevice;
						break;
				}
			}

			// A digit equal to 3 means both release and regain were given for that device. The
			// checks run in the order Wwan, Wifi, Wan, Lan, so only the first conflict found is
			// reported.
			if ((conflictParams & 0x03) == 0x03)
				return ConsoleErrors.ParamConflictWwan;
			if ((conflictParams & 0x30) == 0x30)
				return ConsoleErrors.ParamConflictWifi;
			if ((conflictParams & 0x300) == 0x300)
				return ConsoleErrors.ParamConflictWan;
			if ((conflictParams & 0x3000) == 0x3000)
				return ConsoleErrors.ParamConflictLan;
			#endregion (var arg)

			// The service is checked before any settings are read, so an unreachable service
			// returns its own error code here.
			int result = Utility.DoTestService();
			if (result != ConsoleErrors.OperationSuccessed)
			{
				return result;
			}

			// Device Handling

			ProgramSettings programSetting = null;
			if (SettingsController.Instance != null)
			{
				programSetting = SettingsController.Instance.GetProgramSettingsForConsoleApp();
			}
			else
			{
				Logger.Error("Within DoDeviceControl. Can't instantiate SettingsController.Instance.");
			}

			// A null settings object is reported as ServiceNotRunning, whether or not
			// SettingsController.Instance existed.
			if (programSetting == null)
			{
				Logger.Error("Within DoDeviceControl. ProgramSettings is null.");
				return ConsoleErrors.ServiceNotRunning;
			}
						
			#region ( Manage Devices Service Settings)
			
			// 15, 240, 0xf00 and 0xf000 each select one device's digit, and a device not named
			// keeps its current setting. Example: "/releasewlan /regainwwan" gives 0x12; 0x12 & 15
			// = 2, so BroadbandSupport becomes true; 0x12 & 240 = 0x10 with no 0x20 bit, so
			// WifiSupport becomes false; Dialup and Ethernet are left unchanged.
			if ((conflictParams & 15) > 0)
			{
				programSetting.BroadbandSupport = (conflictParams & _ucRegainBroadbandDevice) == _ucRegainBroadbandDevice;
			}
			// GPS support always follows the broadband setting; it is assigned again below, after
			// every device has been handled.
			programSetting.GpsSupport = programSetting.BroadbandSupport;
			
			if ((conflictParams & 240) > 0)
			{
				programSetting.WifiSupport = ((conflictParams & _ucRegainWifiDevice) == _ucRegainWifiDevice);
			}
			
			if ((conflictParams & 0xf00) > 0)
			{
				programSetting.DialupSupport = ((conflictParams & _ucRegainDialupDevice) == _ucRegainDialupDevice);
			}
			
			if ((conflictParams & 0xf000) > 0)
			{
				programSetting.EthernetSupport = ((conflictParams & _ucRegainEthernetDevice) == _ucRegainEthernetDevice);
			}

			programSetting.GpsSupport = programSetting.BroadbandSupport;
			programSetting.OutsideUCM = true;
			Logger.Info(string.Format("Within DoDeviceControl. BroadbandSupport is {0}; WifiSupport: {1}; EthernetSupport: {2}", programSetting.BroadbandSupport, programSetting.WifiSupport, programSetting.EthernetSupport));
			#endregion ( Manage Devices Service Settings)

			// SettingsController.Instance is used here without a null check. By this point,
			// reaching this line means GetProgramSettingsForConsoleApp was called on it and
			// returned settings.
			bool bResult = SettingsController.Instance.SetProgramSettings(programSetting);
			if (!bResult)
			{
				System.Console.WriteLine("Command failed, there was an error executing command on the service.");
				Logger.Error("Within DoDeviceControl. Command failed, there was an error executing command on the service.");
				return ConsoleErrors.UnknownError;
			}

			System.Console.WriteLine("Command was successfully issued. It may take couple of seconds for devices to react.");
			Logger.Info("Within DoDeviceControl. Command was successfully issued. It may take couple of seconds for devices to react.");
			return ConsoleErrors.OperationSuccessed;
		}

		private static int DoExport(string[] args)
		{
			return ConsoleErrors.OperationUnsupported;
		}

		private static void ProfileImportExportController_OnOperationError(string ErrorDescription)
		{
			System.Console.WriteLine(ErrorDescription);
		}
	
		private static void SignalJobDone()
		{
			Program.ResetJobDoneEvent();
		}

		/// <summary>
		/// Classifies the arguments into the tasks to run and checks that every file parameter is followed by a value.
		/// </summary>
		/// <param name="args">Arguments from external world</param>
		/// <param name="commands2Run">Which task to run</param>
		/// <returns>Error code of the verification</returns>
		public static int VerifyArguments(string[] args, out Commands2Run commands2Run)
		{
			// The out value is set first, so callers still get None when the method returns early.
			commands2Run = Commands2Run.None;
			if (args == null)
			{
				return ConsoleErrors.UnknownParameter;
			}
			
			List<string> exportCommandSet = new List<string> { _commandExport, _commandExportAll, _paramAdapter, _paramSettings, _paramCredentials, _paramFileName };
			List<string> deviceCommandSet = new List<string> { _commandReleaseWwan, _commandReleaseWlan, _commandReleaseWan, _commandReleaseLan, _commandRegainWwan, _commandRegainWlan, _commandRegainWan, _commandRegainLan };
			List<string> miscCommandSet = new List<string> { _commandTestService };
			// These switches must be followed by at least one value that does not start with '/'.
			List<string> fileIOCommandSet = new List<string> { _commandExport, _paramFileName } ;

			#region ( Arguments veryfication )
			/*	
			 *	To distinguish between fileIO argument and other commands' arg 
			 *				foundParamType				Desc
			 *				---						        -----------------------
			 *				0:		FileIO				idx should follow
			 *				-1:		none				possible idx now.
			 */
			int foundFileIOParamIdx = -1;
			// foundFileIOParamIdx is -1 when no value is expected, 0 right after a file-IO switch,
			// and above 0 once at least one value has followed it. Example: "/export a.hpci /f
			// out.txt". /export sets it to 0; "a.hpci" raises it to 1 and is skipped; "/f" resets
			// it to -1 and then sets it to 0 again; "out.txt" raises it to 1; it ends at 1, so the
			// check passes.
			foreach (string arg in args)
			{
				if (foundFileIOParamIdx != -1)
				{
					if (arg[0] == '/')
					{
						if (foundFileIOParamIdx == 0)    // FileIO param need at least a following params. which means not another command (/command).
						{
							/**
							 * Case: "/export d:\default.hpci /f"
							 */
							return ConsoleErrors.UnknownParameter;
						}

						foundFileIOParamIdx = -1; /* reset Param Idx */
					}
					else
					{
						// Values are skipped by the classifier, so any number of values may follow
						// a file-IO switch.
						foundFileIOParamIdx++;
						continue;
					}
				}

				/* Spot FileIO argument, this next idx should be a /Filename. Hopefully... */
				if (fileIOCommandSet.IndexOf(arg) != -1)
				{
					foundFileIOParamIdx = 0;
				}

				#region (Main Classifier)
				
				// Any word that is not in a set and is not a value after a file-IO switch makes
				// the whole command line fail with UnknownParameter.
				if (exportCommandSet.IndexOf(arg) != -1)
				{
					commands2Run = commands2Run | Commands2Run.Export;
				}
				else if (deviceCommandSet.IndexOf(arg) != -1)
				{
					commands2Run = commands2Run | Commands2Run.DeviceManagement;
				}
				else if (miscCommandSet.IndexOf(arg) != -1)
				{
					commands2Run = commands2Run | Commands2Run.Miscellanious;
				}
				else
				{
					return ConsoleErrors.UnknownParameter;
				}
				#endregion (Main Classifier)
			}
			// A file-IO switch given as the last argument has no value, so it is rejected.
			if (foundFileIOParamIdx == 0)
			{
				/**
				 * Case: "/export d:\default.hpci /f"
				 */
				return ConsoleErrors.UnknownParameter;
			}
			#endregion ( Arguments veryfication )

			return ConsoleErrors.OperationSuccessed;
		}
		
		/// <summary>
		/// Only /testservice is handled here. If it is given more than once, only the result of the
		/// last run is returned.
		/// </summary>
		private static int DoMiscellanious(string[] args)
		{
			int retResult = ConsoleErrors.OperationSuccessed;

			foreach (string arg0 in args)
			{
				switch (arg0)
				{
					case _commandTestService:
						retResult = Utility.DoTestService();
						break;
				}
			}
			
			return retResult;
		}

	}
}
