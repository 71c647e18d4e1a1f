/*
 * Wraps a native VPN manager object, created from a window handle, so managed code can list
 * installed clients and their profiles, connect, disconnect and read status. The constructor
 * stores the native pointer, and every other method passes it to a Module1 function. Query methods
 * ask for a count first, then fetch each item by index and copy it into a managed string array.
 * String arguments are copied into ANSI heap buffers for each call and freed afterwards. Dispose
 * shuts the manager down and then deletes it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.VisualC;
using PelsaTor.Interop;
using System.Security;


namespace PelsaTor.Interop
{
	[ComVisible(false)]
	public class VpnWrapper : IDisposable
	{

		// Methods
		public unsafe VpnWrapper(IntPtr hwnd)
		{
			// The window handle is cast to a native HWND__ pointer; the returned Vpn pointer is
			// the only native state this class holds.
			this.vpnManager = Module1._New((HWND__*)((void*)hwnd));
		}

		public unsafe string[] GetInstalledClient()
		{
			// The array is sized from the native count, and each index from 0 to count-1 is
			// fetched; new string(sbyte*) copies the native characters into a managed string.
			string[] clients = new string[Module1._GetInstalledClientCount(this.vpnManager)];
			for (int i = 0; i < clients.Length; i++)
			{
				clients[i] = new string(Module1._GetInstalledClient(this.vpnManager, i));
			}
			return clients;
		}

		public unsafe string[] GetProfiles(string clientName)
		{
			// One ANSI copy of clientName serves both the count call and every per-index lookup,
			// and it is freed only after the loop.
			IntPtr ptr = Marshal.StringToHGlobalAnsi(clientName);
			string[] profiles = new string[Module1._GetProfileCount(this.vpnManager, (sbyte*)((void*)ptr))];
			for (int i = 0; i < profiles.Length; i++)
			{
				profiles[i] = new string(Module1._GetProfile(this.vpnManager, (sbyte*)((void*)ptr), i));
			}
			Marshal.FreeHGlobal(ptr);
			return profiles;
		}

		private unsafe void DisposeManaged()
		{
			// Shutdown runs only while the manager pointer is still set; ReleaseNative then
			// deletes the object.
			if (this.vpnManager != null)
			{
				Module1._Shutdown(this.vpnManager, false);
			}
			this.ReleaseNative();
		}

		private unsafe void ReleaseNative()
		{
			Vpn* manager = this.vpnManager;
			if (manager != null)
			{
				Module1._Delete(manager, 1u);
				// Clearing the field after deletion makes later calls to ReleaseNative do nothing.
				this.vpnManager = null;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Connect(string clientName, string profileName, string serverIP, string username, string password, string domain, [MarshalAs(UnmanagedType.U1)] bool thirdParty)
		{
			IntPtr ptr = Marshal.StringToHGlobalAnsi(clientName);
			IntPtr ptr2 = Marshal.StringToHGlobalAnsi(profileName);
			IntPtr ptr3 = Marshal.StringToHGlobalAnsi(serverIP);
			IntPtr ptr4 = Marshal.StringToHGlobalAnsi(username);
			IntPtr ptr5 = Marshal.StringToHGlobalAnsi(password);
			IntPtr ptr6 = Marshal.StringToHGlobalAnsi(domain);
			Module1._Connect(this.vpnManager, (sbyte*)((void*)ptr), (sbyte*)((void*)ptr2), (sbyte*)((void*)ptr3), (sbyte*)((void*)ptr4), (sbyte*)((void*)ptr5), (sbyte*)((void*)ptr6), thirdParty);
			Marshal.FreeHGlobal(ptr);
			Marshal.FreeHGlobal(ptr2);
			Marshal.FreeHGlobal(ptr3);
			Marshal.FreeHGlobal(ptr4);
			Marshal.FreeHGlobal(ptr5);
			Marshal.FreeHGlobal(ptr6);
			// The value returned by _Connect is ignored; the result comes from _IsConnected,
			// queried after all the buffers are freed.
			return Module1._IsConnected(this.vpnManager);
		}

		public unsafe void Disconnect()
		{
			Module1._Disconnect(this.vpnManager);
		}

		public unsafe ConnectionStatus GetStatus()
		{
			VpnStatus status = Module1._GetStatus(this.vpnManager);
			// Every status other than Connected maps to Disconnected.
			if (status == VpnStatus.Connected)
			{
				return ConnectionStatus.Connected;
			}
			return ConnectionStatus.Disconnected;
		}

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_1)
		{
			// When A_1 is true, as it is from Dispose(), the manager is shut down and then
			// deleted; when false, it is only deleted.
			if (A_1)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseNative();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		// Fields
		private unsafe Vpn* vpnManager;

		// Nested Types
		[ComVisible(false)]
		public enum ClientType
		{
			// Fields
			None = 0,
			Aventail = 8,
			Checkpoint = 4,
			Cisco = 2,
			Extended = 7,
			Juniper = 9,
			Microsoft = 1,
			Netmotion = 6,
			Nortel = 3,
			Thirdparty = 5,
			IPHoneClient = 10,
			OpenVPN = 11,
			/// <summary>
			/// These alias names share values with the members above, e.g. ctMSRasVPN and RasDialer
			/// both equal Microsoft (1).
			/// </summary>
			ctNone = None,
			ctMSRasVPN = Microsoft,
			RasDialer = Microsoft,
			ctCisco = Cisco,
			CISCO = Cisco,
			ctCustom = Extended
		}

		[ComVisible(false)]
		public enum ConnectionStatus
		{
			// Fields
			Connected = 0,
			Disconnected = 1,
			/// <summary>
			/// Aliases: CS_CONNECTED is 0 and CS_DISCONNECTED is 1.
			/// </summary>
			CS_CONNECTED = Connected,
			CS_DISCONNECTED = Disconnected
		}

		[ComVisible(false)]
		public enum DeviceType
		{
			// Fields
			DefaultDevice = 0,
			L2tpFirst = 4,
			L2tpOnly = 3,
			PptpFisrt = 2,
			PptpOnly = 1,
			IPSecOnly = 5,
			IPSecIKEv2Only = 6,
			/// <summary>
			/// Aliases: L2TPOnly equals 3 and PPTPOnly equals 1.
			/// </summary>
			L2TPOnly = L2tpOnly,
			PPTPOnly = PptpOnly
		}
	}

}
