/*
 * Static helpers that query Windows about the current user, machine and session, and that store a
 * few user preferences in the registry. Group membership is checked through LookupAccountSid, WMI
 * Win32_GroupUser queries or the process token. The laptop verdict is computed once when the type
 * initializes and is then cached. A WMI watcher for newly mapped drives is built in the static
 * constructor but runs only while NewMappedDrive has at least one subscriber.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Management;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;
using PelsaTor.Common.NetworkDetect;
using PelsaTor.Presentation;

namespace PelsaTor.Common
{
	public static class SystemInfo
	{
		#region native imports
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool LookupAccountSid(
		   string lpSystemName,
		   [MarshalAs(UnmanagedType.LPArray)] byte[] Sid,
		   StringBuilder lpName,
		   ref uint cchName,
		   StringBuilder ReferencedDomainName,
		   ref uint cchReferencedDomainName,
		   out SID_NAME_USE peUse);
		/// <summary>
		/// Mirrors the native values, which start at 1. Members must keep this order, since each
		/// later value is implicit.
		/// </summary>
		private enum SID_NAME_USE
		{
			SidTypeUser = 1,
			SidTypeGroup,
			SidTypeDomain,
			SidTypeAlias,
			SidTypeWellKnownGroup,
			SidTypeDeletedAccount,
			SidTypeInvalid,
			SidTypeUnknown,
			SidTypeComputer
		}

		#endregion
		/// <summary>
		/// Returns the local name of a built-in account, which follows the system language, or an
		/// empty string on failure. The first call uses default-sized buffers. If it fails with
		/// ERROR_INSUFFICIENT_BUFFER, the API has written the needed lengths into cchName and
		/// cchReferencedDomainName, so both builders are grown and the call is repeated once. Any
		/// other first-call error skips the retry.
		/// </summary>
		public static string GetWellKnownGroupName(WellKnownSidType wellKnownType)
		{
			// local administrators group according to http://support.microsoft.com/kb/243330/en-us
			const uint ERROR_INSUFFICIENT_BUFFER = 122;
			StringBuilder name = new StringBuilder();
			uint cchName = (uint)name.Capacity;
			StringBuilder referencedDomainName = new StringBuilder();
			uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;
			SID_NAME_USE sidUse;
			SecurityIdentifier sid = new SecurityIdentifier(wellKnownType, null);
			byte[] sidArray = new byte[sid.BinaryLength];
			sid.GetBinaryForm(sidArray, 0);
			
			int err = 0;
			if (!LookupAccountSid(null, sidArray, name, ref cchName, referencedDomainName, ref cchReferencedDomainName,out sidUse))
			{
				err = Marshal.GetLastWin32Error();
				if (err == ERROR_INSUFFICIENT_BUFFER)
				{
					name.EnsureCapacity((int)cchName);
					referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
					err = 0;
					if (!LookupAccountSid(null, sidArray, name, ref cchName, referencedDomainName, ref cchReferencedDomainName, out sidUse))
						err = Marshal.GetLastWin32Error();
				}
			}
			if (err == NO_ERROR)
				return name.ToString();
			else
				return string.Empty;
		}

		/// <summary>
		/// Checks whether the current domain and user are a direct member of the local
		/// Administrators group. The group is found by SID so that a localized name still matches,
		/// with the English name as fallback. Only Win32_UserAccount members are compared, so
		/// membership through a nested group is not seen. A WMI failure is written to the console
		/// and yields false.
		/// </summary>
		public static bool IsUserLocalAdministrator()
		{
			string domain = Environment.UserDomainName;
			string username = Environment.UserName;
			bool user_is_admin = false;
			string computer_name = Environment.MachineName;
			string groupname = GetWellKnownGroupName(WellKnownSidType.BuiltinAdministratorsSid);
			if (string.IsNullOrEmpty(groupname))
				groupname = "Administrators";

			// For machine PC1 and group Administrators, the condition reads
			// GroupComponent="Win32_Group.Domain='PC1',Name='Administrators'".
			SelectQuery s = new SelectQuery("Win32_GroupUser", "GroupComponent=\"Win32_Group.Domain='" + computer_name
				+ string.Format("',Name='{0}'\"", groupname));
			try
			{
				ManagementObjectSearcher search = new ManagementObjectSearcher(s);

				foreach (ManagementObject r in search.Get())
				{
					ManagementPath groupuserpath = new ManagementPath(r["PartComponent"].ToString());

					if (groupuserpath.ClassName == "Win32_UserAccount")
					{
						ManagementObject user = new ManagementObject(groupuserpath);

						// Both sides are upper-cased so the match ignores case. The quotes around
						// each value stop a partial name such as BOB from matching BOBBY.
						if (groupuserpath.Path.ToUpper().Contains("DOMAIN=\"" + domain.ToUpper() + "\"") &&
							groupuserpath.Path.ToUpper().Contains("NAME=\"" + username.ToUpper() + "\""))
						{
							user_is_admin = true;
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return user_is_admin;
		}


		/// <summary>
		/// Uses the same membership query as IsUserLocalAdministrator, but against the built-in
		/// Guests group. Here a WMI failure counts as guest.
		/// </summary>
		private static bool IsVistaGuestUser()
		{
			string domain = Environment.UserDomainName;
			string username = Environment.UserName;
			bool user_is_guest = false;
			string computer_name = Environment.MachineName;
			string groupname = GetWellKnownGroupName(WellKnownSidType.BuiltinGuestsSid);
			if (string.IsNullOrEmpty(groupname))
			{
				groupname = "Guests";
			}

			SelectQuery s =
				new SelectQuery("Win32_GroupUser", "GroupComponent=\"Win32_Group.Domain='" + computer_name
				+ string.Format("',Name='{0}'\"", groupname));
			try
			{
				ManagementObjectSearcher search = new ManagementObjectSearcher(s);

				foreach (ManagementObject r in search.Get())
				{
					ManagementPath groupuserpath = new ManagementPath(r["PartComponent"].ToString());

					if (groupuserpath.ClassName == "Win32_UserAccount")
					{
						ManagementObject user = new ManagementObject(groupuserpath);

						if (groupuserpath.Path.ToUpper().Contains("DOMAIN=\"" + domain.ToUpper() + "\"") &&
							groupuserpath.Path.ToUpper().Contains("NAME=\"" + username.ToUpper() + "\""))
						{
							user_is_guest = true;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
				user_is_guest = true;
			}
			return user_is_guest;
		}


		public static bool IsGuestUser()
		{
			bool guest_user = false;
			// When IsVista reports true, membership is read through WMI; otherwise the thread
			// principal is asked.
			if (LocalHostNetworkInfo.IsVista())
			{
				guest_user = IsVistaGuestUser();
			}
			else
			{
				// Makes Thread.CurrentPrincipal resolve to a WindowsPrincipal. If it is some other
				// type, the cast gives null and the result stays false.
				AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
				WindowsPrincipal pr = Thread.CurrentPrincipal as WindowsPrincipal;
				if (pr != null)
				{
					guest_user = pr.IsInRole(WindowsBuiltInRole.Guest);
				}
			}
			return guest_user;
		}

		/// <summary>
		/// Runs whoami and reads its output, then decides from the current token's group SIDs. Any
		/// exception, such as whoami failing to start, is traced and leaves the result false. The
		/// process object is disposed in every case.
		/// </summary>
		public static bool IsUserVistaAdmin()
		{
			bool admin = false;
			Process p = new Process();
			ProcessStartInfo info = p.StartInfo;
			info.FileName = "whoami.exe";
			info.Arguments = "/GROUPS /FO CSV /NH";
			info.CreateNoWindow = true;
			info.ErrorDialog = false;
			info.UseShellExecute = false;
			info.RedirectStandardError = false;
			info.RedirectStandardOutput = true;
			StringBuilder outputText = new StringBuilder(1500);
			try
			{
				p.Start();
				outputText.Append(p.StandardOutput.ReadToEnd());
				string outputString = outputText.ToString();
				// Checks the enabled, non-deny-only groups of the current token for the
				// built-in Administrators SID, independent of the system language.
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				{
					admin = identity.Groups != null &&
						identity.Groups.Contains(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null));
				}
			}
			catch (Exception e)
			{
				SMTraceUtility.Trace(SMTraceLevel.Error,e);
				
			}
			finally {
				p.Dispose();
			}
			

			return admin;
		}
		// user of the active console session
		public static NTAccount GetCurrentSessionUser()
		{
			IntPtr sessionIds = IntPtr.Zero;
			int sessionId = Native.WTSGetActiveConsoleSessionId();

			bool ret;
			string domainSession = "";
			string userSession = "";
			NTAccount user = null;

			try
			{
				uint len;
				// The domain is queried first, and the user name only after that succeeds. Either
				// failure throws ArgumentNullException whose message carries the Win32 error code.
				ret = Native.WTSQuerySessionInformation(IntPtr.Zero, sessionId, Native.WTS_INFO_CLASS.WTSDomainName, out sessionIds, out len);
				if (ret)
				{
					domainSession = Marshal.PtrToStringAnsi(sessionIds);
					ret = Native.WTSQuerySessionInformation(IntPtr.Zero, sessionId, Native.WTS_INFO_CLASS.WTSUserName, out sessionIds, out len);
					if (ret)
					{
						userSession = Marshal.PtrToStringAnsi(sessionIds);
						user = new NTAccount(domainSession, userSession);
					}
					else
					{
						int err = Marshal.GetLastWin32Error();
						throw new ArgumentNullException(string.Format("SystemInfo.GetCurrentSessionUser() failed to get user name. WinError : {0}", err));
					}
				}
				else
				{
					int err = Marshal.GetLastWin32Error();
					throw new ArgumentNullException(string.Format("SystemInfo.GetCurrentSessionUser() failed to get user domain name. WinError : {0}", err));
				}
			}
			finally
			{
				// Runs on success and on throw, releasing the buffer last returned into
				// sessionIds.
				Native.WTSFreeMemory(sessionIds);
				sessionIds = IntPtr.Zero;
			}

			return user;
		}

		public static String UcmPath
		{
			get
			{
				string ucmFullPath = "";
				RegistryKey ucmKey = Registry.LocalMachine.OpenSubKey("Software\\Torritix\\TorritixControlPoint\\UCM", false);
				if (ucmKey != null)
				{
					String appPath = (string)ucmKey.GetValue("AppPath", String.Empty);
					if (appPath != String.Empty)
					{
						int quoteIndex = appPath.LastIndexOf('"');
						string argument;
						if (quoteIndex < 0)
						{
							// no quote found, path is not enclosed in quotes just extract the argument if any
							ucmFullPath = appPath;
							argument = "";
						}
						else
						{
							ucmFullPath = appPath.Substring(1, quoteIndex - 1);
							argument = appPath.Substring(quoteIndex + 1, appPath.Length - ucmFullPath.Length - 2);
						}
					}
				}
				if (ucmFullPath != "")
				{
					ucmFullPath = Path.GetDirectoryName(ucmFullPath);
				}
				return ucmFullPath;
			}
		}

		/// <summary>
		/// True when the language of the current culture or of its parent is Arabic; both ar and
		/// ar-SA match.
		/// </summary>
		public static bool IsArabic
		{
			get
			{
				return CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower() == "ar" ||
					  (CultureInfo.CurrentCulture.Parent != null && CultureInfo.CurrentCulture.Parent.TwoLetterISOLanguageName.ToLower() == "ar");
			}
		}

		/// <summary>
		/// Initialized once with the type, so chassis detection runs a single time per process and
		/// IsLaptop and IsDesktop always agree.
		/// </summary>
		private static readonly bool _isLaptop = isLaptop();
		public static bool IsLaptop
		{
			get { return _isLaptop; }
		}

		public static bool IsDesktop
		{
			get { return !_isLaptop; }
		}

		private const int TYPE_PORTABLE = 0x08;
		private const int TYPE_LAPTOP = 0x09;
		private const int TYPE_NOTEBOOK = 0x0A;
		private const int TYPE_DOCKING_STATION = 0x0C;
		private const int TYPE_SUBNOTEBOOK = 0x0E;

		/// <summary>
		/// Decides from the first ChassisTypes entry of the first enclosure that reports any; a
		/// first entry of 3, for example, gives false. If WMI throws, or no enclosure reports
		/// chassis types, the method returns true.
		/// </summary>
		private static bool isLaptop()
		{
			try
			{
				ManagementObjectSearcher searcher =
					new ManagementObjectSearcher("SELECT * FROM Win32_SystemEnclosure");

				foreach (ManagementObject systemEnclosure in searcher.Get())
				{
					if (systemEnclosure["ChassisTypes"] != null)
					{
						ushort[] chassisTypes = (ushort[])systemEnclosure["ChassisTypes"];
						switch (chassisTypes[0])
						{
							case TYPE_PORTABLE:
							case TYPE_LAPTOP:
							case TYPE_NOTEBOOK:
							case TYPE_DOCKING_STATION:
							case TYPE_SUBNOTEBOOK:
								return true;
							default:
								return false;
						}
					}
				}
			}
			catch (Exception e)
			{
				SMTraceUtility.Trace(SMTraceLevel.Error, e);
			}
			
			return true;
		}

		const int NO_ERROR = 0;
		const int ERROR_INSUFFICIENT_BUFFER = 122;

		/// <summary>
		/// Compares the simple class name only. The namespace is ignored, and subclasses of the
		/// named form do not match.
		/// </summary>
		public static bool IsWindowOpenInApplication(string windowTypeName)
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.GetType().Name == windowTypeName)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike the name overload, the is test also matches forms derived from T.
		/// </summary>
		public static bool IsWindowOpenInApplication<T>() where T : Form
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form is T)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true unless a stored value begins with a digit other than 1. Only the first
		/// character is parsed, so "10" counts as visible. An empty or non-digit value throws
		/// inside the try and leaves the default true, as does a missing path, key or value.
		/// </summary>
		public static bool IsSystemTrayVisibile(string subKeyPath, string keyValueName)
		{
			bool isVisible = true;

			try
			{
				if (!string.IsNullOrEmpty(subKeyPath))
				{
					SMRegistryKey regKey = SMRegistry.CurrentUser.OpenSubKey(subKeyPath, true);
					if (regKey != null)
					{
						object value = regKey.GetValue(keyValueName);
						if (value != null)
						{
							string txt = value.ToString();
							isVisible = int.Parse(txt[0].ToString()) == 1;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return isVisible;
		}

		/// <summary>
		/// Writes "1" or "0", the format IsSystemTrayVisibile reads, and creates the key first when
		/// it is missing. Every failure is swallowed.
		/// </summary>
		public static void SetSystemTrayPrefInRegistry(string subKeyPath, string keyValueName, bool isVisible)
		{
			try
			{
				if (!string.IsNullOrEmpty(subKeyPath))
				{
					SMRegistryKey regKey = SMRegistry.CurrentUser.OpenSubKey(subKeyPath, true);
					if (regKey == null)
					{
						if (SMRegistry.CurrentUser.CreateKey(subKeyPath))
						{
							regKey = SMRegistry.CurrentUser.OpenSubKey(subKeyPath, true);
						}
					}

					if (regKey != null)
					{
						string txt = isVisible ? "1" : "0";
						if (!string.IsNullOrEmpty(txt))
						{
							regKey.SetValue(keyValueName, txt);
						}
					}
				}

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Adds or replaces a per-user Run entry holding the entry assembly's path. Turning the
		/// option off stores a single space under the same value name instead of deleting it.
		/// Failures are traced, and the key is closed in every case.
		/// </summary>
		public static void SetLaunchAppOnWindowsStartUp(bool isLaunchOn)
		{
			SMRegistryKey SMRegRunAuto = null;
			try
			{

				SMRegRunAuto = (SMRegistry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true));

				if (SMRegRunAuto != null)
				{
					string path = Assembly.GetEntryAssembly().Location;
					if (isLaunchOn)
					{
						SMRegRunAuto.SetValue("IXVEVO Connection Manager.exe", path);
					}

					else
					{
						SMRegRunAuto.SetValue("IXVEVO Connection Manager.exe", " ");

					}
				}
				else
					SMTraceUtility.Trace(SMTraceLevel.Information, "Failed to access auto-run registry location");
			}
			catch (Exception Ex)
			{
				SMTraceUtility.Trace(SMTraceLevel.Warning, Ex.Message);
				SMTraceUtility.Trace(SMTraceLevel.Warning, Ex);
			}
			finally
			{
				if (SMRegRunAuto != null)
				{
					SMRegRunAuto.Close();
				}
			}
		}
		#region New Mapped Drive Monitoring
		/// <summary>
		/// The first subscriber starts the WMI watcher, and removing the last one stops it. Both
		/// steps happen under _eventLock together with the delegate change, so start, stop and the
		/// update do not interleave across threads.
		/// </summary>
		public static event EventHandler<NewMappedDriveEventArgs> NewMappedDrive
		{
			add {
				lock (_eventLock)
				{
					if (_newMappedDrive == null)
					{
						// Start the WMI event watcher
						watcher.Start();

					}
					_newMappedDrive += value;
				}
			}
			remove {
				lock (_eventLock)
				{
					_newMappedDrive -= value;
					if (_newMappedDrive == null)
					{
						// no event listeners exist so stop the watcher
						watcher.Stop();
					}
				}
			}
		}


		private static readonly object _eventLock = new object();

		private static EventHandler<NewMappedDriveEventArgs> _newMappedDrive;
		/// <summary>
		/// Builds the watcher with a WQL query that polls every second for new
		/// Win32_MappedLogicalDisk instances. The watcher is not started here.
		/// </summary>
		static SystemInfo()
		{
			query = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent " +
				"WITHIN 1 WHERE TargetInstance ISA 'Win32_MappedLogicalDisk'");
			watcher = new ManagementEventWatcher(query);
			watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
		}

		static ManagementEventWatcher watcher;
		static WqlEventQuery query;


		/// <summary>
		/// Raises the <see cref="E:NewMappedDrive"/> event.
		/// </summary>
		/// <param name="e">The <see cref="NewMappedDriveEventArgs"/> instance containing the event data.</param>
		private static void OnNewMappedDrive(NewMappedDriveEventArgs e)
		{
			// Handlers run while _eventLock is held, so subscribing or unsubscribing from another
			// thread waits until they return. The sender passed is a new object each time.
			lock (_eventLock)
			{
				if (_newMappedDrive != null)
				{
					_newMappedDrive(new object(), e);
				}
			}
		}

		/// <summary>
		/// Called on a WMI thread for each creation event. A drive without ProviderName is traced
		/// and skipped. Otherwise its Name and ProviderName become a NetworkDrive passed to
		/// subscribers. Any exception, including one from a handler, is traced at Information
		/// level.
		/// </summary>
		static void watcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			ManagementBaseObject targetInstance = (ManagementBaseObject)e.NewEvent["TargetInstance"];
			try
			{
				object providerName = targetInstance["ProviderName"];
				if (providerName == null)
				{
					SMTraceUtility.Trace(SMTraceLevel.Warning, "Missing ProviderName");
					return;
				}

				NewMappedDriveEventArgs args = new NewMappedDriveEventArgs(new NetworkDrive(targetInstance["Name"].ToString(), null, null, targetInstance["ProviderName"].ToString()));
				OnNewMappedDrive(args);
			}
			catch (Exception exception)
			{
				SMTraceUtility.Trace(SMTraceLevel.Information, exception);
			}

		}

		#endregion New Mapped Drive Monitoring

	}
	#region NewMappedDriveEventArgs
	/// <summary>
	/// Carries the drive reported by the watcher. The parameterless constructor leaves
	/// NewNetworkDrive null.
	/// </summary>
	public class NewMappedDriveEventArgs : EventArgs
	{
		private readonly NetworkDrive _newNetworkDrive;
		public NetworkDrive NewNetworkDrive
		{
			get { return _newNetworkDrive; }
		}

		public NewMappedDriveEventArgs()
		{
		}

		public NewMappedDriveEventArgs(NetworkDrive networkDrive)
		{
			_newNetworkDrive = networkDrive;
		}

	}
	#endregion NewMappedDriveEventArgs

}
