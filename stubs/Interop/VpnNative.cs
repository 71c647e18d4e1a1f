// Stand-in for the native VPN layer (the C++/CLI native part behind VpnWrapper: Module1 and the Vpn manager).
// It talks to no VPN client: it reports one installed client (Microsoft) with the profiles it keeps in memory,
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

		// The profiles of a client, by the name the controller gives it (VpnController.GetClientNameFromClientType).
		private static List<string> Profiles(sbyte* clientName)
		{
			List<string> profiles;
			return clientName != null && clients.TryGetValue(new string(clientName), out profiles) ? profiles : new List<string>();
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
