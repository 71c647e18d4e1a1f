// Stand-in for the native VPN layer (the C++/CLI native part behind VpnWrapper: Module1 and the Vpn manager).
// It talks to no VPN client: it reports one installed client (Microsoft) with the profiles it keeps in memory
// (on Windows also the RAS phone book's VPN entries),
// "connects" a known profile of it, and posts the connected and disconnected window messages to its owner window.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

[assembly: InternalsVisibleTo("PelsaTor.Tests")]

namespace PelsaTor.Interop
{
	internal struct HWND__
	{
		public int unused;
	}

	internal struct HINSTANCE__
	{
		public int unused;
	}

	internal enum VpnStatus
	{
		Disconnected = 0,
		Connected = 1
	}

	/// <summary>Native VPN manager: the owner window and the connection state.</summary>
	internal struct Vpn
	{
		public IntPtr hwnd;
		public VpnStatus status;
	}

	internal static unsafe class Module1
	{
		[DllImport("kernel32.dll")]
		public static extern int FreeLibrary(HINSTANCE__* hModule);

		[DllImport("user32.dll")]
		private static extern uint RegisterWindowMessage(string lpString);

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Registered window messages posted to the owner window (the main window's WndProc hands them to VpnController.ConnectedEvent/DisconnectedEvent).</summary>
		public const string ConnectedMessage = "VPN_CONNECTED_MESSAGE", DisconnectedMessage = "VPN_DISCONNECTED_MESSAGE";

		/// <summary>
		/// Where Windows has no message queue (Mono), each message is handed here instead, on a pool thread as a post
		/// arrives: owner window, message name, wParam (code 0), lParam (1 success, 0 failure).
		/// </summary>
		public static event Action<IntPtr, string, int, int> MessagePosted;

		/// <summary>The installed client and its profiles.</summary>
		private static readonly Dictionary<string, List<string>> clients = new Dictionary<string, List<string>>
		{
			{ "Microsoft", new List<string> { "Office" } }
		};

		// ANSI copies of the names handed out, kept for the process like the native layer's own strings.
		private static readonly Dictionary<string, IntPtr> names = new Dictionary<string, IntPtr>();

		private static sbyte* Ansi(string name)
		{
			lock (names)
			{
				IntPtr ptr;
				if (!names.TryGetValue(name, out ptr))
					names[name] = ptr = Marshal.StringToHGlobalAnsi(name);
				return (sbyte*)ptr;
			}
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct RASENTRYNAME
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)] public string szEntryName;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)] public string szPhonebookPath;
		}

		[DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int RasEnumEntries(string reserved, string phonebook, [In, Out] RASENTRYNAME[] entries, ref int size, out int count);

		// The profiles of a client, by the name the controller gives it (VpnController.GetClientNameFromClientType); on
		// Windows the Microsoft client's also include the VPN entries of the RAS phone book, where the controller adds them.
		private static List<string> Profiles(sbyte* clientName)
		{
			List<string> profiles;
			string client = clientName != null ? new string(clientName) : null;
			if (client == null || !clients.TryGetValue(client, out profiles))
				return new List<string>();
			if (client != "Microsoft" || Environment.OSVersion.Platform != PlatformID.Win32NT)
				return profiles;
			List<string> all = new List<string>(profiles);
			RASENTRYNAME[] entries = new RASENTRYNAME[256];
			entries[0].dwSize = Marshal.SizeOf(typeof(RASENTRYNAME));
			int size = entries[0].dwSize * entries.Length, count;
			PelsaTor.Common.RasController.RasEntryInfo info;
			if (RasEnumEntries(null, null, entries, ref size, out count) == 0)
				for (int i = 0; i < count; i++)
					if (!all.Contains(entries[i].szEntryName) && PelsaTor.Common.RasController.GetRasEntryInfo(entries[i].szEntryName, out info)
						&& info.EntryType == PelsaTor.Common.RasController.RasEntry.Vpn)
						all.Add(entries[i].szEntryName);
			return all;
		}

		private static void Post(Vpn* vpn, string message, bool success)
		{
			IntPtr hwnd = vpn->hwnd;
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				PostMessage(hwnd, RegisterWindowMessage(message), IntPtr.Zero, (IntPtr)(success ? 1 : 0));
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate
			{
				Action<IntPtr, string, int, int> handler = MessagePosted;
				if (handler != null)
					handler(hwnd, message, 0, success ? 1 : 0);
			});
		}

		public static Vpn* _New(HWND__* hwnd)
		{
			Vpn* vpn = (Vpn*)Marshal.AllocHGlobal(sizeof(Vpn));
			vpn->hwnd = (IntPtr)hwnd;
			vpn->status = VpnStatus.Disconnected;
			return vpn;
		}

		public static void _Delete(Vpn* vpn, uint flags)
		{
			Marshal.FreeHGlobal((IntPtr)vpn);
		}

		public static void _Shutdown(Vpn* vpn, bool force)
		{
			_Disconnect(vpn);
		}

		/// <summary>
		/// Connects a profile the client has (on Windows also a RAS phone-book entry, where the Microsoft client's settings
		/// keep its profiles: 183 = the name exists); either way the connected message tells the result.
		/// </summary>
		public static void _Connect(Vpn* vpn, sbyte* clientName, sbyte* profileName, sbyte* serverIP, sbyte* username, sbyte* password, sbyte* domain, bool thirdParty)
		{
			string name = profileName != null ? new string(profileName) : null;
			if (name != null && (Profiles(clientName).Contains(name)
				|| Environment.OSVersion.Platform == PlatformID.Win32NT && PelsaTor.Common.RasController.CheckRasEntryName(name) == 183))
				vpn->status = VpnStatus.Connected;
			Post(vpn, ConnectedMessage, vpn->status == VpnStatus.Connected);
		}

		public static bool _IsConnected(Vpn* vpn)
		{
			return vpn->status == VpnStatus.Connected;
		}

		public static void _Disconnect(Vpn* vpn)
		{
			if (vpn->status != VpnStatus.Connected)
				return;
			vpn->status = VpnStatus.Disconnected;
			Post(vpn, DisconnectedMessage, true);
		}

		public static VpnStatus _GetStatus(Vpn* vpn)
		{
			return vpn->status;
		}

		public static int _GetInstalledClientCount(Vpn* vpn)
		{
			return clients.Count;
		}

		/// <summary>Name of installed client number index, or null past the end.</summary>
		public static sbyte* _GetInstalledClient(Vpn* vpn, int index)
		{
			List<string> installed = new List<string>(clients.Keys);
			return index < installed.Count ? Ansi(installed[index]) : null;
		}

		public static int _GetProfileCount(Vpn* vpn, sbyte* clientName)
		{
			return Profiles(clientName).Count;
		}

		/// <summary>Name of profile number index of the client, or null past the end.</summary>
		public static sbyte* _GetProfile(Vpn* vpn, sbyte* clientName, int index)
		{
			List<string> profiles = Profiles(clientName);
			return index < profiles.Count ? Ansi(profiles[index]) : null;
		}
	}
}
