// Stand-in for the native VPN layer (the C++/CLI native part behind VpnWrapper: Module1 and the Vpn manager).
// It talks to no VPN client: it reports no installed client and no profiles, and keeps the connection state it is given.
using System;
using System.Runtime.InteropServices;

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

		public static void _Connect(Vpn* vpn, sbyte* clientName, sbyte* profileName, sbyte* serverIP, sbyte* username, sbyte* password, sbyte* domain, bool thirdParty)
		{
			vpn->status = VpnStatus.Connected;
		}

		public static bool _IsConnected(Vpn* vpn)
		{
			return vpn->status == VpnStatus.Connected;
		}

		public static void _Disconnect(Vpn* vpn)
		{
			vpn->status = VpnStatus.Disconnected;
		}

		public static VpnStatus _GetStatus(Vpn* vpn)
		{
			return vpn->status;
		}

		public static int _GetInstalledClientCount(Vpn* vpn)
		{
			return 0;
		}

		/// <summary>Name of installed client number index, or null past the end.</summary>
		public static sbyte* _GetInstalledClient(Vpn* vpn, int index)
		{
			return null;
		}

		public static int _GetProfileCount(Vpn* vpn, sbyte* clientName)
		{
			return 0;
		}

		/// <summary>Name of profile number index of the client, or null past the end.</summary>
		public static sbyte* _GetProfile(Vpn* vpn, sbyte* clientName, int index)
		{
			return null;
		}
	}
}
