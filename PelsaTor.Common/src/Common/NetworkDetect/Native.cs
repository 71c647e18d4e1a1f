/*
 * Gathers Win32 P/Invoke declarations with matching constants, enums and struct layouts for
 * adapter and route discovery, address-change notification, event waits, device I/O and Terminal
 * Services session queries. The structs mirror native memory field by field, so field order, types
 * and fixed sizes must stay as they are. The two table classes derive from CustomMarshaler and
 * size their byte buffer from GetSize() or from a byte count the caller supplies, such as the size
 * GetIfTable or GetIpForwardTable reports. Handles and buffers come back as raw IntPtr values, and
 * callers release them with CloseHandle or WTSFreeMemory.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32.SafeHandles; 

namespace PelsaTor.Common.NetworkDetect
{
	public static class Native
	{
		/// <summary>
		/// The loader resolves these bare DLL names through the normal system search path.
		/// </summary>
		const string kernel32dll = "kernel32.dll";
		const string iphlpapidll = "iphlpapi.dll";
		const string user32dll = "user32.dll";

		#region - Constants -

		public static class Constants {
			public const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128;
			/// <summary>
			/// GetAdaptersInfo and GetAdaptersAddresses return this code when the buffer is too
			/// small and write the needed size into the length argument, so callers allocate that
			/// size and call again.
			/// </summary>
			public const int ERROR_BUFFER_OVERFLOW = 111;
			public const int MAX_ADAPTER_NAME_LENGTH = 256;
			public const int MAX_ADAPTER_ADDRESS_LENGTH = 8;

			/// <summary>
			/// These access bits feed the access field of device I/O control codes passed to
			/// DeviceIoControl, and special access equals any access, which is 0.
			/// </summary>
			public const uint FILE_ANY_ACCESS = 0;
			public const uint FILE_SPECIAL_ACCESS = (FILE_ANY_ACCESS);
			public const uint FILE_READ_ACCESS = (0x0001);
			public const uint FILE_WRITE_ACCESS = (0x0002);

			// Constants used by iphlpapi.h 

			// address family enumeration
			public const uint AF_INET = 2;

			// IPV6 address family enumeration
			public const uint AF_INET6 = 23;

			// address family unspecified
			public const uint AF_UNSPEC = 0;

			// adapters addresses table flags
			public const uint GAA_FLAG_SKIP_UNICAST = 0x0001;
			/// <summary>
			/// The GAA flags are bits that combine with OR; for example, skipping anycast and
			/// multicast gives 0x0002 | 0x0004 = 0x0006.
			/// </summary>
			public const uint GAA_FLAG_SKIP_ANYCAST = 0x0002;
			public const uint GAA_FLAG_SKIP_MULTICAST = 0x0004;
			public const uint GAA_FLAG_SKIP_DNS_SERVER = 0x0008;
			public const uint GAA_FLAG_INCLUDE_PREFIX = 0x0010;
			public const uint GAA_FLAG_SKIP_FRIENDLY_NAME = 0x0020;

			/// <summary>
			/// WaitForSingleObject returns these codes; WaitForMultipleObjects returns
			/// WAIT_OBJECT_0 plus the index of the signalled handle.
			/// </summary>
			public const int WAIT_TIMEOUT = 0x102;
			public const int WAIT_OBJECT_0 = 0x0;
			
			/// <summary>
			/// Passing this as a wait timeout makes the wait never time out.
			/// </summary>
			public const uint INFINITE = 0xFFFFFFFF;

			/// <summary>
			/// Index for GetSystemMetrics, which returns nonzero when running on a Tablet PC.
			/// </summary>
			public const int SM_TABLETPC = 0x0056;

			public const int WM_QUERYENDSESSION = 0x11;

			/// <summary>
			/// Used as the sessionId argument of WTSQuerySessionInformation to mean the caller's
			/// own session.
			/// </summary>
			public const int WTS_CURRENT_SESSION = -1;
			public const uint ERROR_SUCCESS = 0;
		}

		/// <summary>
		/// These values are the interface type numbers found in IP_ADAPTER_INFO.Type,
		/// IP_ADAPTER_ADDRESSES.IfType and MIB_IFROW.dwType.
		/// </summary>
		public enum MIB_ADAPTER_TYPE {
			MIB_IF_TYPE_OTHER = 1,
			MIB_IF_TYPE_ETHERNET = 6,
			MIB_IF_TYPE_TOKENRING = 9,
			MIB_IF_TYPE_FDDI = 15,
			MIB_IF_TYPE_PPP = 23,
			MIB_IF_TYPE_LOOPBACK = 24,
			MIB_IF_TYPE_SLIP = 28
	}

		/// <summary>
		/// Values are implicit, from 0 for Unspecified to 19 for Other, so inserting or reordering
		/// members changes every later value.
		/// </summary>
		public enum NDIS_ADAPTER_TYPE
	{
			NdisPhysicalMediumUnspecified,
			NdisPhysicalMediumWirelessLan,
			NdisPhysicalMediumCableModem,
			NdisPhysicalMediumPhoneLine,
			NdisPhysicalMediumPowerLine,
			NdisPhysicalMediumDSL,
			NdisPhysicalMediumFibreChannel,
			NdisPhysicalMedium1394,
			NdisPhysicalMediumWirelessWan,
			NdisPhysicalMediumNative802_11,
			NdisPhysicalMediumBluetooth,
			NdisPhysicalMediumInfiniband,
			NdisPhysicalMediumWiMax,
			NdisPhysicalMediumUWB,
			NdisPhysicalMedium802_3,
			NdisPhysicalMedium802_5,
			NdisPhysicalMediumIrda,
			NdisPhysicalMediumWiredWAN,
			NdisPhysicalMediumWiredCoWan,
			NdisPhysicalMediumOther
	}
		/// <summary>
		/// Compare MIB_IFROW.dwOperStatus against these values.
		/// </summary>
		public enum MIB_IF_OPER_STATUS:int
	{
			MIB_IF_OPER_STATUS_NON_OPERATIONAL = 0,
			MIB_IF_OPER_STATUS_UNREACHABLE = 1,
			MIB_IF_OPER_STATUS_DISCONNECTED = 2,
			MIB_IF_OPER_STATUS_CONNECTING = 3,
			MIB_IF_OPER_STATUS_CONNECTED = 4,
			MIB_IF_OPER_STATUS_OPERATIONAL = 5
	}
		#endregion

		#region - Structures -
		/// <summary>
		/// Native GetAdaptersInfo output is a linked list of these structs: read each with
		/// Marshal.PtrToStructure and follow Next until it is IntPtr.Zero; the 256+4 and 128+4
		/// string sizes are the name and description length constants plus four.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct IP_ADAPTER_INFO {
			public IntPtr Next;
			public int ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256+4)]
			public string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128+4)]
			public string AdapterDescription;
			public uint AddressLength;
			/// <summary>
			/// Holds MAX_ADAPTER_ADDRESS_LENGTH (8) bytes, but only the first AddressLength of them
			/// are the hardware address.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;
			public int Index;
			public uint Type;
			public uint DhcpEnabled;
			public IntPtr CurrentIpAddress;
			/// <summary>
			/// The first address is embedded by value, and any further entries hang off
			/// IpAddressList.Next.
			/// </summary>
			public IP_ADDR_STRING IpAddressList;
			public IP_ADDR_STRING GatewayList;
			public IP_ADDR_STRING DhcpServer;
			/// <summary>
			/// A C# bool marshals by default as a 4-byte Win32 BOOL, which keeps this field's width
			/// in step with native memory.
			/// </summary>
			public bool HaveWins;
			public IP_ADDR_STRING PrimaryWinsServer;
			public IP_ADDR_STRING SecondaryWinsServer;
			public int LeaseObtained;
			public int LeaseExpires;
		}

		/// <summary>
		/// Forms a linked list through Next, where IntPtr.Zero ends the chain.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct IP_ADDR_STRING {
			public IntPtr Next;
			public IP_ADDRESS_STRING IpAddress;
			public IP_ADDRESS_STRING IpMask;
			public int Context;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct IP_ADDRESS_STRING {
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string Address;
		}

		/// <summary>
		/// This is a class, so it is read from the GetAdaptersAddresses buffer with
		/// Marshal.PtrToStructure and the list is walked through Next; AdapterName points to an
		/// ANSI string, while DnsSuffix, Description and FriendlyName point to Unicode strings.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class IP_ADAPTER_ADDRESSES{
			 public uint Length;
			 public uint IfIndex;
			 public IntPtr Next;
			 public IntPtr  AdapterName;
			 public IntPtr  FirstUnicastAddress;
			 public IntPtr FirstAnycastAddress;
			 public IntPtr FirstMulticastAddress;
			 public IntPtr FirstDnsServerAddress;
			 public IntPtr DnsSuffix;
			 public IntPtr Description;
			 public IntPtr FriendlyName;
			 /// <summary>
			 /// Only the first PhysicalAddressLength bytes of this 8-byte array are the address.
			 /// </summary>
			 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			 public byte[] PhysicalAddress;
			 public uint PhysicalAddressLength;
			 public uint flags;
			 public uint Mtu;
			 public uint IfType;
			 public uint OperStatus;
			 public uint Ipv6IfIndex;
			 /// <summary>
			 /// ZoneIndices and the 15-entry remainder together give 1 + 15 = 16 zone slots, which
			 /// keeps FirstPrefix at its native offset.
			 /// </summary>
			 public uint ZoneIndices;
			 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
			 private uint[] ZoneIndicesRemainder;
			 public IntPtr FirstPrefix;
		}

		/// <summary>
		/// MIB_IFTABLE corresponds to the C structure of same name, it simply contains a count of rows and a collection of MIB_IFROW entries. 
		/// </summary>		
		public class MIB_IFTABLE : CustomMarshaler
		{
			/// <summary>
			/// Table's CustomMarshalAs attribute names this field as a string, so renaming it means
			/// changing that string too.
			/// </summary>
			public int dwNumEntries;
			[CustomMarshalAs(SizeField = "dwNumEntries")]
			public MIB_IFROW[] Table;

			/// <summary>
			/// Sizes the buffer from GetSize(), inherited from CustomMarshaler.
			/// </summary>
			public MIB_IFTABLE()
			{
				data = new byte[GetSize()];
			}

			/// <summary>
			/// Takes an explicit byte count, such as the size GetIfTable reports in pdwSize when
			/// the buffer was too small.
			/// </summary>
			public MIB_IFTABLE(int size)
			{
				data = new byte[size];
			}
		}


		/// <summary>
		/// MIB_IFROW corresponds to the C structure of the same name used by the IpHelper API in GetIfEntry.  It contains of list of fields that collectively
		/// summarise an individual connection in Windows such as PhysicalAddress (aka. MAC address), adapter name, adapter type, status and the
		/// the number of packets and bytes sent and received. 
		/// </summary>
		public class MIB_IFROW : CustomMarshaler
		{
			private const int MAX_INTERFACE_NAME_LEN = 256;
			private const int MAXLEN_PHYSADDR = 8;
			private const int MAXLEN_IFDESCR = 256;
			private const int MAX_ADAPTER_NAME = 128;
			[CustomMarshalAs(SizeConst = MAX_INTERFACE_NAME_LEN)]
			public string wszName;
			public uint dwIndex;
			public uint dwType;
			public uint dwMtu;
			public uint dwSpeed;
			/// <summary>
			/// Only this many bytes of bPhysAddr are meaningful.
			/// </summary>
			public uint dwPhysAddrLen;
			[CustomMarshalAs(SizeConst=MAXLEN_PHYSADDR)]
			public byte[] bPhysAddr;
			public uint dwAdminStatus;
			public uint dwOperStatus;
			public uint dwLastChange;
			/// <summary>
			/// The counters are 32-bit unsigned and wrap from 4,294,967,295 back to 0, so
			/// differences between two samples must allow for the wrap.
			/// </summary>
			public uint dwInOctets;
			public uint dwInUcastPkts;
			public uint dwInNUcastPkts;
			public uint dwInDiscards;
			public uint dwInErrors;
			public uint dwInUnknownProtos;
			public uint dwOutOctets;
			public uint dwOutUcastPkts;
			public uint dwOutNUcastPkts;
			public uint dwOutDiscards;
			public uint dwOutErrors;
			public uint dwOutQLen;
			/// <summary>
			/// Gives the number of valid bytes in bDescr, which holds raw ANSI bytes rather than a
			/// string.
			/// </summary>
			public uint dwDescrLen;
			[CustomMarshalAs(SizeConst = MAXLEN_IFDESCR)]
			public byte[] bDescr;
		}
		/// <summary>
		/// MIB_IPFORWARDROW corresponds to the C structure of the same name used by the IpHelper
		/// API in GetIpForwardTable.  This is used in determining if a default gateway exists for
		/// a particular network connection. 
		/// </summary>
		public class MIB_IPFORWARDROW : CustomMarshaler
		{
			/// <summary>
			/// Addresses and masks are IPv4 values packed into a uint; a destination of 0 with a
			/// mask of 0 is the default route.
			/// </summary>
			public uint dwForwardDest;
			public uint dwForwardMask;
			public uint dwForwardPolicy;
			public uint dwForwardNextHop;
			/// <summary>
			/// Matches MIB_IFROW.dwIndex and IP_ADAPTER_INFO.Index, which is how a route is tied to
			/// its interface.
			/// </summary>
			public uint dwForwardIfIndex;
			public uint dwForwardType;
			public uint dwForwardProto;
			public uint dwForwardAge;
			public uint dwForwardNextHopAS;
			public int dwForwardMetric1;
			public int dwForwardMetric2;
			public int dwForwardMetric3;
			public int dwForwardMetric4;
			public int dwForwardMetric5;
		}

		public class MIB_IPFORWARDTABLE : CustomMarshaler
		{
			/// <summary>
			/// Plays the same role as MIB_IFTABLE.dwNumEntries: Table's attribute refers to this
			/// field by name.
			/// </summary>
			public int dwNumEntries;
			[CustomMarshalAs(SizeField="dwNumEntries")]
			public MIB_IPFORWARDROW[] Table;

			public MIB_IPFORWARDTABLE()
			{
				data = new byte[GetSize()];
			}

			public MIB_IPFORWARDTABLE(int size)
			{
				data = new byte[size];
			}
		}

		#endregion

		#region - WindowsAPIs -

		#region System

		[DllImport(user32dll)]
		public static extern int GetSystemMetrics(int Index);

		/// <summary>
		/// Synthesizes mouse motion and button input.
		/// </summary>
		[DllImport(user32dll)]
		public static extern void mouse_event(uint dwFlags, uint dx, uint dy,
						uint dwData, int dwExtraInfo);

		#endregion

		#region Adapter
		/// <summary>
		/// Usual pattern: call once to get ERROR_BUFFER_OVERFLOW (111) with the needed size,
		/// allocate that many bytes with Marshal.AllocHGlobal, call again, walk the list and then
		/// free the memory.
		/// </summary>
		[DllImportAttribute(iphlpapidll, CharSet=CharSet.Ansi, EntryPoint="GetAdaptersInfo")]
		public static extern int GetAdaptersInfo(IntPtr pAdapterInfo,
												 ref long pBufOutLen);

		/// <summary>
		/// Family takes an AF_ constant and flags takes GAA_ bits; it returns ERROR_SUCCESS (0) on
		/// success and uses the same two-call sizing as GetAdaptersInfo.
		/// </summary>
		[DllImport(iphlpapidll)] 
		public static extern uint GetAdaptersAddresses(uint Family, uint flags,IntPtr Reserved,IntPtr PAdaptersAddresses,ref uint pOutBufLen);

		/// <summary>
		/// The IntPtr overload suits unmanaged memory, the byte[] overload below fills a managed
		/// array, and bOrder true sorts the rows by index.
		/// </summary>
		[DllImport(iphlpapidll, EntryPoint = "GetIfTable")]
		public static extern uint GetIfTable(IntPtr pIfTable, ref uint pdwSize, bool bOrder);

		[DllImport(iphlpapidll, EntryPoint = "GetIfTable")]
		public static extern uint GetIfTable(byte[] pIfTable, ref uint pdwSize, bool bOrder);


		/// <summary>
		/// With overlapped set to IntPtr.Zero the call blocks until an IPv4 address changes; with
		/// an OVERLAPPED pointer it returns a handle at once and signals the event later.
		/// </summary>
		[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        public static extern int NotifyAddrChange(ref IntPtr handle, IntPtr overlapped);

		#endregion

		#region Forwards
		[DllImport("iphlpapi.dll")]
		[return: MarshalAs(UnmanagedType.U4)]
		public static extern int GetIpForwardTable(
		   IntPtr pIpForwardTable,
		   out int pdwSize,
		   bool bOrder);

		/// <summary>
		/// The byte[] overload lets a managed buffer of the size that pdwSize reports receive the
		/// route rows.
		/// </summary>
		[DllImport("iphlpapi.dll")]
		[return: MarshalAs(UnmanagedType.U4)]
		public static extern int GetIpForwardTable(
			byte[] pIpForwardTable,
		   out int pdwSize,
		   bool bOrder);
		#endregion
		#endregion

		#region - Native Device APIs -
		/// <summary>
		/// InBuffer and OutBuffer are single 8-byte values, so the buffer sizes passed in should be
		/// 8; because SetLastError is set, failures can be read with Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport(kernel32dll, SetLastError = true, CharSet = CharSet.Auto)]
		public static extern bool DeviceIoControl(IntPtr hDevice,
				  uint dwIoControlCode,
				  ref ulong InBuffer,
				  int nInBufferSize,
				  ref ulong OutBuffer,
				  int nOutBufferSize,
				  ref int pBytesReturned,
				  [In] IntPtr lpOverlapped);

		/// <summary>
		/// Returns a raw handle that must be released with CloseHandle; FileMode and FileShare
		/// values coincide with the Win32 creation-disposition and share flags.
		/// </summary>
		[DllImport(kernel32dll, SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFile(string fileName,
				[MarshalAs(UnmanagedType.U4)] FileAccess fileAccess,
				[MarshalAs(UnmanagedType.U4)] FileShare fileShare,
				IntPtr securityAttributes,
				[MarshalAs(UnmanagedType.U4)] FileMode creationDisposition,
				int flags,
				IntPtr template);

		[DllImport(kernel32dll, SetLastError = true, CharSet = CharSet.None)]
		public static extern bool CloseHandle(IntPtr hHandle);
		#endregion

		#region - Threading -
		/// <summary>
		/// nCount must equal the length of lpHandles; for example, with two handles where the
		/// second is signalled, it returns WAIT_OBJECT_0 + 1 = 1.
		/// </summary>
		[DllImport(kernel32dll)]
		public static extern uint WaitForMultipleObjects(
				uint nCount,
				IntPtr[] lpHandles,
				bool bWaitAll,
				uint dwMilliseconds
		);

		/// <summary>
		/// A manual-reset event stays signalled until ResetEvent is called, and a null lpName
		/// creates an unnamed event.
		/// </summary>
		[DllImport(kernel32dll)]
		public static extern IntPtr CreateEvent(
						  IntPtr lpEventAttributes,
						  bool bManualReset,
						  bool bInitialState,
						  string lpName
		);

		[DllImport(kernel32dll)]
		public static extern bool SetEvent(IntPtr hEvent);
		
		[DllImport(kernel32dll)]
		public static extern bool ResetEvent(IntPtr hEvent);

		/// <summary>
		/// The name is taken as IntPtr, so the caller marshals the string; failure returns
		/// IntPtr.Zero.
		/// </summary>
		[DllImport(kernel32dll)]
		public static extern IntPtr OpenEvent(
						  uint dwDesiredAccess,
						  bool bInheritHandle,
						  IntPtr lpName
		);

		/// <summary>
		/// Returns WAIT_OBJECT_0 when the handle is signalled or WAIT_TIMEOUT once dwMilliseconds
		/// pass, and Constants.INFINITE never times out.
		/// </summary>
		[DllImport(kernel32dll)]
		public static extern uint WaitForSingleObject(
						  IntPtr hHandle,
						  uint dwMilliseconds
		);

		#endregion

		#region - Terminal Services -
		/// <summary>
		/// hServer IntPtr.Zero means the local server, and the buffer returned in ppBuffer must be
		/// released with WTSFreeMemory.
		/// </summary>
		[DllImport("Wtsapi32.dll", SetLastError = true)]
		public static extern bool WTSQuerySessionInformation(
				  IntPtr hServer,
				  int sessionId,
				  Native.WTS_INFO_CLASS wtsInfoClass,
				  out IntPtr ppBuffer,
				  out uint pBytesReturned);

		/// <summary>
		/// Returns 0xFFFFFFFF, which reads as -1 here, when no session is attached to the console.
		/// </summary>
		[DllImport("Kernel32.dll")]
		public static extern int WTSGetActiveConsoleSessionId();						

		[DllImport("wtsapi32.dll", ExactSpelling = true)]
		public static extern void WTSFreeMemory(IntPtr memory);

		/// <summary>
		/// Values are implicit and must follow native order; for example, WTSUserName is 5.
		/// </summary>
		public enum WTS_INFO_CLASS
		{
			WTSInitialProgram,
			WTSApplicationName,
			WTSWorkingDirectory,
			WTSOEMId,
			WTSSessionId,
			WTSUserName,
			WTSWinStationName,
			WTSDomainName,
			WTSConnectState,
			WTSClientBuildNumber,
			WTSClientName,
			WTSClientDirectory,
			WTSClientProductId,
			WTSClientHardwareId,
			WTSClientAddress,
			WTSClientDisplay,
			WTSClientProtocolType
		}
		#endregion
	}
}
