using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;
using System.Collections;

namespace PelsaTor.Common
{
	public class RasController
	{
		#region constants (from C++)

		public const int RAS_MaxAreaCode = 10;
		public const int RAS_MaxPhoneNumber = 128;
		public const int MAX_PATH = 260;
		public const int RAS_MaxDeviceType = 16;
		public const int RAS_MaxDeviceName = 128;
		public const int RAS_MaxEntryName = 256;
		public const int RAS_MaxUserName = 256;
		public const int RAS_MaxPassword = 256;
		public const int RAS_MaxDomain = 15;
		public const int RAS_MaxPadType = 32;
		public const int RAS_MaxX25Address = 200;
		public const int RAS_MaxFacilities = 200;
		public const int RAS_MaxUserData = 200;
		public const int RAS_MaxDnsSuffix = 256;
		public const int RASNP_Ip = 0x0004;
		public const int RASNP_Ipv6 = 0x0008;
		public const int RASFP_Ppp = 0x00000001;
		public const string RASDT_Modem = "modem";
		public const string RASDT_Vpn = "vpn";
		public const int RASEO_UseCountryAndAreaCodes = 0x00000001;
		public const int RASEO_SpecificIpAddr = 0x00000002;
		public const int RASEO_SpecificNameServers = 0x00000004;
		public const int RASEO_IpHeaderCompression = 0x00000008;
		public const int RASEO_RemoteDefaultGateway = 0x00000010;
		public const int RASEO_DisableLcpExtensions = 0x00000020;
		public const int RASEO_TerminalBeforeDial = 0x00000040;
		public const int RASEO_TerminalAfterDial = 0x00000080;
		public const int RASEO_ModemLights = 0x00000100;
		public const int RASEO_SwCompression = 0x00000200;
		public const int RASEO_RequireEncryptedPw = 0x00000400;
		public const int RASEO_RequireMsEncryptedPw = 0x00000800;
		public const int RASEO_RequireDataEncryption = 0x00001000;
		public const int RASEO_NetworkLogon = 0x00002000;
		public const int RASEO_UseLogonCredentials = 0x00004000;
		public const int RASEO_PromoteAlternates = 0x00008000;
		public const int RASEO_SecureLocalFiles = 0x00010000;
		public const int RASEO_RequireEAP = 0x00020000;
		public const int RASEO_RequirePAP = 0x00040000;
		public const int RASEO_RequireSPAP = 0x00080000;
		public const int RASEO_Custom = 0x00100000;
		public const int RASEO_PreviewPhoneNumber = 0x00200000;
		public const int RASEO_SharedPhoneNumbers = 0x00800000;
		public const int RASEO_PreviewUserPw = 0x01000000;
		public const int RASEO_PreviewDomain = 0x02000000;
		public const int RASEO_ShowDialingProgress = 0x04000000;
		public const int RASEO_RequireCHAP = 0x08000000;
		public const int RASEO_RequireMsCHAP = 0x10000000;
		public const int RASEO_RequireMsCHAP2 = 0x20000000;
		public const int RASEO_RequireW95MSCHAP = 0x40000000;

		public const int RASEO2_SecureFileAndPrint = 0x00000001;
		public const int RASEO2_SecureClientForMSNet = 0x00000002;
		public const int RASEO2_DontNegotiateMultilink = 0x00000004;
		public const int RASEO2_DontUseRasCredentials = 0x00000008;
		public const int RASEO2_UsePreSharedKey = 0x00000010;
		public const int RASEO2_Internet = 0x00000020;
		public const int RASEO2_DisableNbtOverIP = 0x00000040;
		public const int RASEO2_UseGlobalDeviceSettings = 0x00000080;
		public const int RASEO2_ReconnectIfDropped = 0x00000100;
		public const int RASEO2_SharePhoneNumbers = 0x00000200;
		public const int RASEO2_IPv6RemoteDefaultGateway = 0x00002000;

		public const int RASCM_UserName = 0x00000001;
		public const int RASCM_Password = 0x00000002;
		public const int RASCM_Domain = 0x00000004;
		
		public const int SUCCESS = 0;
		/// <summary>
		/// RAS error codes run upward from 600, so each code below is RASBASE plus its offset; for
		/// example 603 is ERROR_BUFFER_TOO_SMALL.
		/// </summary>
		public const int RASBASE = 600;
		public const int PENDING = (RASBASE + 0);
		public const int ERROR_INVALID_PORT_HANDLE = (RASBASE + 1);
		public const int ERROR_PORT_ALREADY_OPEN = (RASBASE + 2);
		public const int ERROR_BUFFER_TOO_SMALL = (RASBASE + 3);
		public const int ERROR_WRONG_INFO_SPECIFIED = (RASBASE + 4);
		public const int ERROR_CANNOT_SET_PORT_INFO = (RASBASE + 5);
		public const int ERROR_PORT_NOT_CONNECTED = (RASBASE + 6);
		public const int ERROR_EVENT_INVALID = (RASBASE + 7);
		public const int ERROR_DEVICE_DOES_NOT_EXIST = (RASBASE + 8);
		public const int ERROR_DEVICETYPE_DOES_NOT_EXIST = (RASBASE + 9);
		public const int ERROR_BUFFER_INVALID = (RASBASE + 10);
		public const int ERROR_ROUTE_NOT_AVAILABLE = (RASBASE + 11);
		public const int ERROR_ROUTE_NOT_ALLOCATED = (RASBASE + 12);
		public const int ERROR_INVALID_COMPRESSION_SPECIFIED = (RASBASE + 13);
		public const int ERROR_OUT_OF_BUFFERS = (RASBASE + 14);
		public const int ERROR_PORT_NOT_FOUND = (RASBASE + 15);
		public const int ERROR_ASYNC_REQUEST_PENDING = (RASBASE + 16);
		public const int ERROR_ALREADY_DISCONNECTING = (RASBASE + 17);
		public const int ERROR_PORT_NOT_OPEN = (RASBASE + 18);
		public const int ERROR_PORT_DISCONNECTED = (RASBASE + 19);
		public const int ERROR_NO_ENDPOINTS = (RASBASE + 20);
		public const int ERROR_CANNOT_OPEN_PHONEBOOK = (RASBASE + 21);
		public const int ERROR_CANNOT_LOAD_PHONEBOOK = (RASBASE + 22);
		public const int ERROR_CANNOT_FIND_PHONEBOOK_ENTRY = (RASBASE + 23);
		public const int ERROR_CANNOT_WRITE_PHONEBOOK = (RASBASE + 24);
		public const int ERROR_CORRUPT_PHONEBOOK = (RASBASE + 25);
		public const int ERROR_CANNOT_LOAD_STRING = (RASBASE + 26);
		public const int ERROR_KEY_NOT_FOUND = (RASBASE + 27);
		public const int ERROR_DISCONNECTION = (RASBASE + 28);
		public const int ERROR_REMOTE_DISCONNECTION = (RASBASE + 29);
		public const int ERROR_HARDWARE_FAILURE = (RASBASE + 30);
		public const int ERROR_USER_DISCONNECTION = (RASBASE + 31);
		public const int ERROR_INVALID_SIZE = (RASBASE + 32);
		public const int ERROR_PORT_NOT_AVAILABLE = (RASBASE + 33);
		public const int ERROR_CANNOT_PROJECT_CLIENT = (RASBASE + 34);
		public const int ERROR_UNKNOWN = (RASBASE + 35);
		public const int ERROR_WRONG_DEVICE_ATTACHED = (RASBASE + 36);
		public const int ERROR_BAD_STRING = (RASBASE + 37);
		public const int ERROR_REQUEST_TIMEOUT = (RASBASE + 38);
		public const int ERROR_CANNOT_GET_LANA = (RASBASE + 39);
		public const int ERROR_NETBIOS_ERROR = (RASBASE + 40);
		public const int ERROR_SERVER_OUT_OF_RESOURCES = (RASBASE + 41);
		public const int ERROR_NAME_EXISTS_ON_NET = (RASBASE + 42);
		public const int ERROR_SERVER_GENERAL_NET_FAILURE = (RASBASE + 43);
		public const int WARNING_MSG_ALIAS_NOT_ADDED = (RASBASE + 44);
		public const int ERROR_AUTH_INTERNAL = (RASBASE + 45);
		public const int ERROR_RESTRICTED_LOGON_HOURS = (RASBASE + 46);
		public const int ERROR_ACCT_DISABLED = (RASBASE + 47);
		public const int ERROR_PASSWD_EXPIRED = (RASBASE + 48);
		public const int ERROR_NO_DIALIN_PERMISSION = (RASBASE + 49);
		public const int ERROR_SERVER_NOT_RESPONDING = (RASBASE + 50);
		public const int ERROR_FROM_DEVICE = (RASBASE + 51);
		public const int ERROR_UNRECOGNIZED_RESPONSE = (RASBASE + 52);
		public const int ERROR_MACRO_NOT_FOUND = (RASBASE + 53);
		public const int ERROR_MACRO_NOT_DEFINED = (RASBASE + 54);
		public const int ERROR_MESSAGE_MACRO_NOT_FOUND = (RASBASE + 55);
		public const int ERROR_DEFAULTOFF_MACRO_NOT_FOUND = (RASBASE + 56);
		public const int ERROR_FILE_COULD_NOT_BE_OPENED = (RASBASE + 57);
		public const int ERROR_DEVICENAME_TOO_LONG = (RASBASE + 58);
		public const int ERROR_DEVICENAME_NOT_FOUND = (RASBASE + 59);
		public const int ERROR_NO_RESPONSES = (RASBASE + 60);
		public const int ERROR_NO_COMMAND_FOUND = (RASBASE + 61);
		public const int ERROR_WRONG_KEY_SPECIFIED = (RASBASE + 62);
		public const int ERROR_UNKNOWN_DEVICE_TYPE = (RASBASE + 63);
		public const int ERROR_ALLOCATING_MEMORY = (RASBASE + 64);
		public const int ERROR_PORT_NOT_CONFIGURED = (RASBASE + 65);
		public const int ERROR_DEVICE_NOT_READY = (RASBASE + 66);
		public const int ERROR_READING_INI_FILE = (RASBASE + 67);
		public const int ERROR_NO_CONNECTION = (RASBASE + 68);
		public const int ERROR_BAD_USAGE_IN_INI_FILE = (RASBASE + 69);
		public const int ERROR_READING_SECTIONNAME = (RASBASE + 70);
		public const int ERROR_READING_DEVICETYPE = (RASBASE + 71);
		public const int ERROR_READING_DEVICENAME = (RASBASE + 72);
		public const int ERROR_READING_USAGE = (RASBASE + 73);
		public const int ERROR_READING_MAXCONNECTBPS = (RASBASE + 74);
		public const int ERROR_READING_MAXCARRIERBPS = (RASBASE + 75);
		public const int ERROR_LINE_BUSY = (RASBASE + 76);
		public const int ERROR_VOICE_ANSWER = (RASBASE + 77);
		public const int ERROR_NO_ANSWER = (RASBASE + 78);
		public const int ERROR_NO_CARRIER = (RASBASE + 79);
		public const int ERROR_NO_DIALTONE = (RASBASE + 80);
		public const int ERROR_IN_COMMAND = (RASBASE + 81);
		public const int ERROR_WRITING_SECTIONNAME = (RASBASE + 82);
		public const int ERROR_WRITING_DEVICETYPE = (RASBASE + 83);
		public const int ERROR_WRITING_DEVICENAME = (RASBASE + 84);
		public const int ERROR_WRITING_MAXCONNECTBPS = (RASBASE + 85);
		public const int ERROR_WRITING_MAXCARRIERBPS = (RASBASE + 86);
		public const int ERROR_WRITING_USAGE = (RASBASE + 87);
		public const int ERROR_WRITING_DEFAULTOFF = (RASBASE + 88);
		public const int ERROR_READING_DEFAULTOFF = (RASBASE + 89);
		public const int ERROR_EMPTY_INI_FILE = (RASBASE + 90);
		public const int ERROR_AUTHENTICATION_FAILURE = (RASBASE + 91);
		public const int ERROR_PORT_OR_DEVICE = (RASBASE + 92);
		public const int ERROR_NOT_BINARY_MACRO = (RASBASE + 93);
		public const int ERROR_DCB_NOT_FOUND = (RASBASE + 94);
		public const int ERROR_STATE_MACHINES_NOT_STARTED = (RASBASE + 95);
		public const int ERROR_STATE_MACHINES_ALREADY_STARTED = (RASBASE + 96);
		public const int ERROR_PARTIAL_RESPONSE_LOOPING = (RASBASE + 97);
		public const int ERROR_UNKNOWN_RESPONSE_KEY = (RASBASE + 98);
		public const int ERROR_RECV_BUF_FULL = (RASBASE + 99);
		public const int ERROR_CMD_TOO_LONG = (RASBASE + 100);
		public const int ERROR_UNSUPPORTED_BPS = (RASBASE + 101);
		public const int ERROR_UNEXPECTED_RESPONSE = (RASBASE + 102);
		public const int ERROR_INTERACTIVE_MODE = (RASBASE + 103);
		public const int ERROR_BAD_CALLBACK_NUMBER = (RASBASE + 104);
		public const int ERROR_INVALID_AUTH_STATE = (RASBASE + 105);
		public const int ERROR_WRITING_INITBPS = (RASBASE + 106);
		public const int ERROR_X25_DIAGNOSTIC = (RASBASE + 107);
		public const int ERROR_ACCT_EXPIRED = (RASBASE + 108);
		public const int ERROR_CHANGING_PASSWORD = (RASBASE + 109);
		public const int ERROR_OVERRUN = (RASBASE + 110);
		public const int ERROR_RASMAN_CANNOT_INITIALIZE = (RASBASE + 111);
		public const int ERROR_BIPLEX_PORT_NOT_AVAILABLE = (RASBASE + 112);
		public const int ERROR_NO_ACTIVE_ISDN_LINES = (RASBASE + 113);
		public const int ERROR_NO_ISDN_CHANNELS_AVAILABLE = (RASBASE + 114);
		public const int ERROR_TOO_MANY_LINE_ERRORS = (RASBASE + 115);
		public const int ERROR_IP_CONFIGURATION = (RASBASE + 116);
		public const int ERROR_NO_IP_ADDRESSES = (RASBASE + 117);
		public const int ERROR_PPP_TIMEOUT = (RASBASE + 118);
		public const int ERROR_PPP_REMOTE_TERMINATED = (RASBASE + 119);
		public const int ERROR_PPP_NO_PROTOCOLS_CONFIGURED = (RASBASE + 120);
		public const int ERROR_PPP_NO_RESPONSE = (RASBASE + 121);
		public const int ERROR_PPP_INVALID_PACKET = (RASBASE + 122);
		public const int ERROR_PHONE_NUMBER_TOO_LONG = (RASBASE + 123);
		public const int ERROR_IPXCP_NO_DIALOUT_CONFIGURED = (RASBASE + 124);
		public const int ERROR_IPXCP_NO_DIALIN_CONFIGURED = (RASBASE + 125);
		public const int ERROR_IPXCP_DIALOUT_ALREADY_ACTIVE = (RASBASE + 126);
		public const int ERROR_ACCESSING_TCPCFGDLL = (RASBASE + 127);
		public const int ERROR_NO_IP_RAS_ADAPTER = (RASBASE + 128);
		public const int ERROR_SLIP_REQUIRES_IP = (RASBASE + 129);
		public const int ERROR_PROJECTION_NOT_COMPLETE = (RASBASE + 130);
		public const int ERROR_PROTOCOL_NOT_CONFIGURED = (RASBASE + 131);
		public const int ERROR_PPP_NOT_CONVERGING = (RASBASE + 132);
		public const int ERROR_PPP_CP_REJECTED = (RASBASE + 133);
		public const int ERROR_PPP_LCP_TERMINATED = (RASBASE + 134);
		public const int ERROR_PPP_REQUIRED_ADDRESS_REJECTED = (RASBASE + 135);
		public const int ERROR_PPP_NCP_TERMINATED = (RASBASE + 136);
		public const int ERROR_PPP_LOOPBACK_DETECTED = (RASBASE + 137);
		public const int ERROR_PPP_NO_ADDRESS_ASSIGNED = (RASBASE + 138);
		public const int ERROR_CANNOT_USE_LOGON_CREDENTIALS = (RASBASE + 139);
		public const int ERROR_TAPI_CONFIGURATION = (RASBASE + 140);
		public const int ERROR_NO_LOCAL_ENCRYPTION = (RASBASE + 141);
		public const int ERROR_NO_REMOTE_ENCRYPTION = (RASBASE + 142);
		public const int ERROR_REMOTE_REQUIRES_ENCRYPTION = (RASBASE + 143);
		public const int ERROR_IPXCP_NET_NUMBER_CONFLICT = (RASBASE + 144);
		public const int ERROR_INVALID_SMM = (RASBASE + 145);
		public const int ERROR_SMM_UNINITIALIZED = (RASBASE + 146);
		public const int ERROR_NO_MAC_FOR_PORT = (RASBASE + 147);
		public const int ERROR_SMM_TIMEOUT = (RASBASE + 148);
		public const int ERROR_BAD_PHONE_NUMBER = (RASBASE + 149);
		public const int ERROR_WRONG_MODULE = (RASBASE + 150);
		public const int ERROR_INVALID_CALLBACK_NUMBER = (RASBASE + 151);
		public const int ERROR_SCRIPT_SYNTAX = (RASBASE + 152);
		public const int ERROR_HANGUP_FAILED = (RASBASE + 153);
		public const int ERROR_BUNDLE_NOT_FOUND = (RASBASE + 154);
		public const int ERROR_CANNOT_DO_CUSTOMDIAL = (RASBASE + 155);
		public const int ERROR_DIAL_ALREADY_IN_PROGRESS = (RASBASE + 156);
		public const int ERROR_RASAUTO_CANNOT_INITIALIZE = (RASBASE + 157);
		public const int ERROR_CONNECTION_ALREADY_SHARED = (RASBASE + 158);
		public const int ERROR_SHARING_CHANGE_FAILED = (RASBASE + 159);
		public const int ERROR_SHARING_ROUTER_INSTALL = (RASBASE + 160);
		public const int ERROR_SHARE_CONNECTION_FAILED = (RASBASE + 161);
		public const int ERROR_SHARING_PRIVATE_INSTALL = (RASBASE + 162);
		public const int ERROR_CANNOT_SHARE_CONNECTION = (RASBASE + 163);
		public const int ERROR_NO_SMART_CARD_READER = (RASBASE + 164);
		public const int ERROR_SHARING_ADDRESS_EXISTS = (RASBASE + 165);
		public const int ERROR_NO_CERTIFICATE = (RASBASE + 166);
		public const int ERROR_SHARING_MULTIPLE_ADDRESSES = (RASBASE + 167);
		public const int ERROR_FAILED_TO_ENCRYPT = (RASBASE + 168);
		public const int ERROR_BAD_ADDRESS_SPECIFIED = (RASBASE + 169);
		public const int ERROR_CONNECTION_REJECT = (RASBASE + 170);
		public const int ERROR_CONGESTION = (RASBASE + 171);
		public const int ERROR_INCOMPATIBLE = (RASBASE + 172);
		public const int ERROR_NUMBERCHANGED = (RASBASE + 173);
		public const int ERROR_TEMPFAILURE = (RASBASE + 174);
		public const int ERROR_BLOCKED = (RASBASE + 175);
		public const int ERROR_DONOTDISTURB = (RASBASE + 176);
		public const int ERROR_OUTOFORDER = (RASBASE + 177);
		public const int ERROR_UNABLE_TO_AUTHENTICATE_SERVER = (RASBASE + 178);
		public const int ERROR_SMART_CARD_REQUIRED = (RASBASE + 179);
		public const int ERROR_INVALID_FUNCTION_FOR_ENTRY = (RASBASE + 180);
		public const int ERROR_CERT_FOR_ENCRYPTION_NOT_FOUND = (RASBASE + 181);
		public const int ERROR_SHARING_RRAS_CONFLICT = (RASBASE + 182);
		public const int ERROR_SHARING_NO_PRIVATE_LAN = (RASBASE + 183);
		public const int ERROR_NO_DIFF_USER_AT_LOGON = (RASBASE + 184);
		public const int ERROR_NO_REG_CERT_AT_LOGON = (RASBASE + 185);
		public const int ERROR_OAKLEY_NO_CERT = (RASBASE + 186);
		public const int ERROR_OAKLEY_AUTH_FAIL = (RASBASE + 187);
		public const int ERROR_OAKLEY_ATTRIB_FAIL = (RASBASE + 188);
		public const int ERROR_OAKLEY_GENERAL_PROCESSING = (RASBASE + 189);
		public const int ERROR_OAKLEY_NO_PEER_CERT = (RASBASE + 190);
		public const int ERROR_OAKLEY_NO_POLICY = (RASBASE + 191);
		public const int ERROR_OAKLEY_TIMED_OUT = (RASBASE + 192);
		public const int ERROR_OAKLEY_ERROR = (RASBASE + 193);
		public const int ERROR_UNKNOWN_FRAMED_PROTOCOL = (RASBASE + 194);
		public const int ERROR_WRONG_TUNNEL_TYPE = (RASBASE + 195);
		public const int ERROR_UNKNOWN_SERVICE_TYPE = (RASBASE + 196);
		public const int ERROR_CONNECTING_DEVICE_NOT_FOUND = (RASBASE + 197);
		public const int ERROR_NO_EAPTLS_CERTIFICATE = (RASBASE + 198);
		public const int ERROR_SHARING_HOST_ADDRESS_CONFLICT = (RASBASE + 199);
		public const int ERROR_AUTOMATIC_VPN_FAILED = (RASBASE + 200);
		public const int ERROR_VALIDATING_SERVER_CERT = (RASBASE + 201);
		public const int ERROR_READING_SCARD = (RASBASE + 202);
		public const int ERROR_INVALID_PEAP_COOKIE_CONFIG = (RASBASE + 203);
		public const int ERROR_INVALID_PEAP_COOKIE_USER = (RASBASE + 204);
		public const int ERROR_INVALID_MSCHAPV2_CONFIG = (RASBASE + 205);
		/// <summary>
		/// This value and the two below are general Windows error codes, not offsets from RASBASE.
		/// </summary>
		public const int ERROR_INVALID_NAME = 0x7B;

		public const int ERROR_ALREADY_EXISTS = 183;
		public const int ERROR_INVALID_PARAMETER = 87;
		/// <summary>
		/// Passed as a connection handle, -1 selects notifications for all connections.
		/// </summary>
		public const int INVALID_HANDLE_VALUE = -1;

		#endregion

		#region structures	

		/// <summary>
		/// Four bytes in field order a, b, c, d, laid out as RASENTRY expects for an IPv4 address.
		/// </summary>
		public struct RASIPADDR
		{
			public byte a;
			public byte b;
			public byte c;
			public byte d;

			public RASIPADDR(byte a, byte b, byte c, byte d)
			{
				this.a = a;
				this.b = b;
				this.c = c;
				this.d = d;
			}
		}

		[Flags]
		public enum RASCN : int
		{
			Connection = 0x0001,
			Disconnection = 0x0002,
			BandwidthAdded = 0x0004,
			BandwidthRemoved = 0x0008
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		struct RASCONN
		{
			/// <summary>
			/// Specifies the size, in bytes, of the RASCONN structure.
			/// </summary>
			public int dwSize;

			/// <summary>
			/// [out] Specifies the RAS connection handle.
			/// </summary>
			public IntPtr hrasconn;

			/// <summary>
			/// String that specifies the phone book entry name.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
			public string szEntryName;

			/// <summary>
			/// String that specifies the type of TAPI device (such as "modem" or "vpn").
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceType + 1)]
			public string szDeviceType;

			/// <summary>
			/// String that specifies the device name of the TAPI device.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceName + 1)]
			public string szDeviceName;

			/// <summary>
			/// The full path and filename of the phone-book file used to create this connection.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szPhonebook;

			/// <summary>
			/// Specifies the subentry index, used for multilink connections.
			/// </summary>
			public int dwSubEntry;
		}

		/// <summary>
		/// RASCREDENTIALS structure is used to get and set authentication (user name, password, and domain) 
		/// information for an existing RAS phone book entry.
		/// http://msdn.microsoft.com/en-us/library/aa377745%28VS.85%29.aspx
		/// </summary>
		public struct RASCREDENTIALS
		{
			/// <summary>
			/// Specifies the total size, in bytes, of the RASCREDENTIALS structure. 
			/// </summary>
			public UInt32 dwSize;

			/// <summary>
			/// This member can be a combination of the following values. 
			/// </summary>
			public UInt32 dwMask;

			/// <summary>
			/// Points to a null-terminated string that contains the user name. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxUserName + 1)]
			public string szUserName;

			/// <summary>
			/// Points to a null-terminated string that contains the password.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPassword + 1)]
			public string szPassword;

			/// <summary>
			/// Points to a null-terminated string that contains the domain name. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDomain + 1)]
			public string szDomain;
		}

		/// <summary>
		/// RASDEVINFO structure contains information about a RAS device.
		/// </summary>
		public struct RASDEVINFO
		{
			/// <summary>
			/// Specifies the size, in bytes, of the RASDEVINFO structure. 
			/// </summary>
			public UInt32 dwSize;

			/// <summary>
			/// Points to a null-terminated string that contains the device type returned from 
			/// the TAPI function lineGetDevCaps (varString of LINEDEVCAPS).
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceType + 1)]
			public string szDeviceType;

			/// <summary>
			/// Points to a null-terminated string that contains the device name returned from 
			/// the TAPI function lineGetDevCaps (varString of LINEDEVCAPS).
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceName + 1)]
			public string szDeviceName;
		}

		/// <summary>
		/// RASDIALPARAMS structure contains calling parameters used by the RasDial function.
		/// </summary>
		public struct RASDIALPARAMS
		{
			/// <summary>
			/// Specifies the total size, in bytes, of the RASDIALPARAMS structure. 
			/// </summary>
			public UInt32 dwSize;

			/// <summary>
			/// Points to a null-terminated string that contains the name of the RAS entry being used.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
			public string szEntryName;

			/// <summary>
			/// Points to a null-terminated string that contains the phone number to be used. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
			public string szPhoneNumber;

			/// <summary>
			/// Points to a null-terminated string that contains the callback number to be used.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
			public string szCallbackNumber;

			/// <summary>
			/// Points to a null-terminated string that contains the user name, if it is saved in the RAS
			/// phone-book entry. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxUserName + 1)]
			public string szUserName;

			/// <summary>
			/// Points to a null-terminated string that contains the password, if it is saved in the RAS 
			/// phone-book entry. This member is ignored when retrieving information with the RasGetEntryDialParams
			/// function. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPassword + 1)]
			public string szPassword;

			/// <summary>
			/// Points to a null-terminated string that contains the domain name to be used when authenticating,
			/// if a domain name is saved in the RAS phone-book entry. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDomain + 1)]
			public string szDomain;

			/// <summary>
			/// Specifies the subentry index, which is used for multilink connections.
			/// </summary>
			public UInt32 dwSubEntry;

			/// <summary>
			/// Declared as IntPtr so the field is pointer-sized on both 32-bit and 64-bit
			/// processes.
			/// </summary>
			public IntPtr dwCallbackId;
		}

		/// <summary>
		/// Contains configuration information for a phone-book entry.
		/// </summary>
		public struct RASENTRY
		{
			/// <summary>
			/// Specifies the total size of the structure, in bytes. If an application is compiled with 
			/// WINVER less than or equal to 0x0400, this member must be set to sizeof(RASENTRY_401X) if 
			/// an earlier size is encountered.
			/// </summary>
			public UInt32 dwSize;

			/// <summary>
			/// Set of bit flags that specify whether certain features are currently enabled in dial-up 
			/// networking.
			/// </summary>
			public UInt32 dwfOptions;

			/// <summary>
			/// Specifies the country and region code in use.
			/// </summary>
			public UInt32 dwCountryID;

			/// <summary>
			/// Specifies the last country and region code used for dialing. 
			/// </summary>
			public UInt32 dwCountryCode;

			/// <summary>
			/// Points to a null-terminated string that contains the area code of the phone number stored in 
			/// szLocalPhoneNumber.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxAreaCode + 1)]
			public string szAreaCode;

			/// <summary>
			/// Points to a null-terminated string that contains the telephone number of the entry. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
			public string szLocalPhoneNumber;
			public UInt32 dwAlternateOffset;
			public RASIPADDR ipaddr;
			public RASIPADDR ipaddrDns;
			public RASIPADDR ipaddrDnsAlt;
			public RASIPADDR ipaddrWins;
			public RASIPADDR ipaddrWinsAlt;
			public UInt32 dwFrameSize;

			/// <summary>
			/// Set of bit flags that describes the remote network protocols available for negotiation. 
			/// </summary>
			public UInt32 dwfNetProtocols;

			/// <summary>
			/// Specifies the remote WAN link framing protocol in use. 
			/// </summary>
			public UInt32 dwFramingProtocol;

			/// <summary>
			/// Points to a null-terminated string that contains an obsolete 16-bit script name or path. This 
			/// member must be empty. To write scripts for Microsoft Windows 95 and later versions of Windows, 
			/// see Scripting.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szScript;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szAutodialDll;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szAutodialFunc;

			/// <summary>
			/// Points to a null-terminated string that contains the type of TAPI device specified by the 
			/// szDeviceName member.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceType + 1)]
			public string szDeviceType;

			/// <summary>
			/// Contains the name used for the network connection device being used to connect.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceName + 1)]
			public string szDeviceName;

			/// <summary>
			/// Points to a null-terminated string that contains the X.25 PAD type to use when making 
			/// an X.25 connection. This member is ignored unless szDeviceType is RASDT_X25. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPadType + 1)]
			public string szX25PadType;

			/// <summary>
			/// Points to a null-terminated string that contains the X.121 address to use when making 
			/// an X.25 connection. This member is ignored unless szDeviceType is RASDT_X25
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxX25Address + 1)]
			public string szX25Address;

			/// <summary>
			/// Points to a null-terminated string that contains the facilities to use when making 
			/// an X.25 connection. This member is ignored unless szDeviceType is RASDT_X25. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxFacilities + 1)]
			public string szX25Facilities;

			/// <summary>
			/// Points to a null-terminated string that contains the user data to send to the X.25 host 
			/// computer after the connection is made. This member is ignored unless szDeviceType is 
			/// RASDT_X25. 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxUserData + 1)]
			public string szX25UserData;

			/// <summary>
			/// Reserved for future use. An application should always store zero in this member to preserve
			/// compatibility with future versions of RAS.
			/// </summary>
			public UInt32 dwChannels;

			/// <summary>
			/// Reserved, must be 0.
			/// </summary>
			public UInt32 dwReserved1;

			/// <summary>
			/// Reserved, must be 0.
			/// </summary>
			public UInt32 dwReserved2;

			/// <summary>
			/// Specifies the number of subentries associated with this entry.
			/// </summary>
			public UInt32 dwSubEntries;

			/// <summary>
			/// Specifies which set of connection settings to use for multilink connections.
			/// </summary>
			public UInt32 dwDialMode;

			/// <summary>
			/// Specifies the percentage threshold of network traffic that must be reached before additional 
			/// devices or subentries are used to create a multilink connection.
			/// </summary>
			public UInt32 dwDialExtraPercent;

			/// <summary>
			/// Specifies the interval (in seconds) for "sampling" the network traffic for this phone-book entry. 
			/// </summary>
			public UInt32 dwDialExtraSampleSeconds;

			/// <summary>
			/// Specifies the percentage of the network traffic that must fall below the dwDialExtraPercent 
			/// threshold before a device or subentry is disconnected.
			/// </summary>
			public UInt32 dwHangUpExtraPercent;

			/// <summary>
			/// Reserved. This member is ignored.
			/// </summary>
			public UInt32 dwHangUpExtraSampleSeconds;

			/// <summary>
			/// Specifies how many minutes RAS should wait before idle multilink connection devices or
			/// subentries are disconnected.
			/// </summary>
			public UInt32 dwIdleDisconnectSeconds;

			/// <summary>
			/// Specifies the type of phone-book entry. 
			/// </summary>
			public UInt32 dwType;

			/// <summary>
			/// Specifies the security level of data encryption that must be negotiated by PPP.
			/// </summary>
			public UInt32 dwEncryptionType;

			/// <summary>
			/// Reserved. This member is ignored.
			/// </summary>
			public UInt32 dwCustomAuthKey;

			/// <summary>
			/// Reserved. This member is ignored.
			/// </summary>
			public Guid guidId;

			/// <summary>
			/// Points to a null-terminated string that contains the file path of the custom dialing DLL to 
			/// use when dialing the phone number for the phone-book entry, if RASEO_Custom is set in the 
			/// dwfOptions member. Otherwise, this string is empty.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szCustomDialDll;

			/// <summary>
			/// Specifies the VPN protocol to use, IKEv2, PPTP or L2TP, when establishing a VPN connection.
			/// </summary>
			public UInt32 dwVpnStrategy;

			/// <summary>
			/// Set of additional bit flags that specify whether certain features are currently enabled in 
			/// dial-up networking.
			/// </summary>
			public UInt32 dwfOptions2;

			/// <summary>
			/// Reserved for future use. This member contains undefined data.
			/// </summary>
			public UInt32 dwfOptions3;

			/// <summary>
			/// Place holder to set or retrieve the default dial-up connection DNS Suffix.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDnsSuffix)]
			public string szDnsSuffix;

			/// <summary>
			/// Specifies the TCP source window size.
			/// </summary>
			public UInt32 dwTcpWindowSize;

			/// <summary>
			/// Specifies the prerequisite phone-book file used for a reference connection.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szPrerequisitePbk;

			/// <summary>
			/// Specifies the prerequisite entry name used for a reference connection.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
			public string szPrerequisiteEntry;

			/// <summary>
			/// Specifies how many times the remote access service should attempt to reconnect 
			/// to the internet if the connection is dropped.
			/// </summary>
			public UInt32 dwRedialCount;

			/// <summary>
			/// Specifies how many seconds the Remote Access Service should wait before attempting 
			/// to reconnect to the internet if the connection is dropped.
			/// </summary>
			public UInt32 dwRedialPause;
		}
		#endregion

		#region dllimports
		[DllImport("rasapi32.dll", EntryPoint = "RasGetEntryProperties")]
		static extern uint RasGetEntryProperties(string lpszPhoneBook, string szEntry, IntPtr lpbEntry, ref UInt32 lpdwEntrySize, IntPtr lpb, IntPtr lpdwSize);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryProperties")]
		private static extern uint RasSetEntryProperties(string lpszPhonebook, string lpszEntry, IntPtr lpRasEntry, UInt32 dwEntryInfoSize, IntPtr lpbDeviceInfo, UInt32 dwDeviceInfoSize);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetEntryDialParams")]
		static extern uint RasSetEntryDialParams(string lpszPhonebook, ref RASDIALPARAMS lprasdialparams, bool bRemovePassword);

		[DllImport("rasapi32.dll", EntryPoint = "RasEnumDevices")]
		static extern uint RasEnumDevices(IntPtr lpRasDevInfo, ref uint lpcb, ref uint lpcDevices);

		[DllImport("rasapi32.dll", EntryPoint = "RasSetCredentials")]
		private static extern uint RasSetCredentials(string lpszPhoneBook, string szEntry, IntPtr lpCredentials, int fClearCredentials);

		[DllImport("rasapi32.dll", EntryPoint = "RasGetCredentials")]
		private static extern uint RasGetCredentials(string lpszPhoneBook, string lpszEntry, IntPtr lpCredentials);

		/// <summary>
		/// Validates a phone-book entry's name for uniqueness.
		/// http://msdn.microsoft.com/en-us/library/aa377305%28VS.85%29.aspx
		/// </summary>
		/// <param name="lpszPhonebook">Reserved. Use NULL.</param>
		/// <param name="lpszEntry">Null-terminated string entry name to validate. The name is subject to the 
		/// restrictions noted in Remarks. </param>
		/// <returns></returns>
		[DllImport("rasapi32.dll", SetLastError = true)]
		private static extern int RasValidateEntryName
		(
			string lpszPhonebook, 
			string lpszEntry
		);

		/// <summary>
		/// Removes a phone-book entry.
		/// http://msdn.microsoft.com/en-us/library/aa377324%28VS.85%29.aspx
		/// </summary>
		/// <param name="lpszPhonebook">Full path and file name of phone-book file containing the entry.</param>
		/// <param name="lpszEntry">Null-terminated string that contains the entry name.</param>
		/// <returns></returns>
		[DllImport("rasapi32.dll", SetLastError = true)]
		private static extern UInt32 RasDeleteEntry
		(
			string lpszPhonebook, 
			string lpszEntrylpszEntry
		);

		/// <summary>
		/// Specifies the notification event for which a process wants to be notified.
		/// http://msdn.microsoft.com/en-us/library/aa377293%28VS.85%29.aspx
		/// </summary>
		/// <param name="hRasConn">
		/// If connections are being monitored, hrasconn is a handle to the connection or NULL to refer 
		/// to all connections.
		/// If bandwidth requirements are being monitored, hrasconn is a handle to the connection for which
		/// notifications are to be received or NULL to specify that notifications are to be received for 
		/// all connections.
		/// </param>
		/// <param name="hEvent">
		/// If dwFlags specifies RASCN_Connection or RASCN_Disconnection, hEvent identifies the event to 
		/// signal when a connection is established or terminated.
		/// If dwFlags specifies RASCN_BandwidthAdded or RASCN_BandwidthRemoved, hEvent identifies the event 
		/// to signal when the specified connection crosses the bandwidth threshold.
		/// In both cases, the caller is responsible for closing the event handle using the CloseHandle function 
		/// when the handle is no longer required.
		/// </param>
		/// <param name="dwFlags">
		/// Specifies whether to receive connection, disconnection, bandwidth-added, or bandwidth-removed 
		/// events.
		/// </param>
		/// <returns>If the function succeeds, the return value is zero.</returns>
		[DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int RasConnectionNotification(
			IntPtr hRasConn, 
			Microsoft.Win32.SafeHandles.SafeWaitHandle hEvent, 
			RASCN dwFlags);

		/// <summary>
		/// Lists all active RAS connections.
		/// http://msdn.microsoft.com/en-us/library/aa377272%28VS.85%29.aspx
		/// </summary>
		/// <param name="rasconn">Pointer to the caller-supplied buffer into which the function writes 
		/// an array of RASCONN structures. This parameter can be NULL.</param>
		/// <param name="bytesCount">Size, in bytes, of the buffer pointed to by lprasconn</param>
		/// <param name="connections">Pointer to a variable that the function sets to the number of 
		/// RASCONN structures it wrote to the buffer pointed to by lprasconn.</param>
		/// <returns>
		/// If the function succeeds, the return value is zero.
		/// </returns>
		[DllImport("rasapi32.dll", ThrowOnUnmappableChar = false, SetLastError = true, CharSet = CharSet.Auto)]
		static extern uint RasEnumConnections
		(
			[In, Out] RASCONN[] rasconn,
			[In, Out] ref int bytesCount,
			out int connections
		);

		/// <summary>
		/// Terminates a RAS connection.
		/// http://msdn.microsoft.com/en-us/library/aa377304%28VS.85%29.aspx
		/// </summary>
		/// <param name="pRasConn">
		/// Handle to RAS connection to hang up. The RasDial and RasConnectionNotification
		/// functions return an HRASCONN that can be used for this parameter.
		/// </param>
		/// <returns>
		/// If successful, the function returns zero.
		/// </returns>
		[DllImport("rasapi32.dll")]
		private static extern uint RasHangUp(IntPtr pRasConn);

		/// <summary>
		/// Renames a phone-book entry.
		/// http://msdn.microsoft.com/en-us/library/aa377330%28VS.85%29.aspx
		/// </summary>
		/// <param name="lpszPhonebook">
		/// Pointer to a null-terminated character buffer that contains the full path and file name of the 
		/// phone-book file containing the entry to be renamed. If this parameter is NULL, the function uses 
		/// the default phone-book file.
		/// </param>
		/// <param name="lpszOldEntry">
		/// Pointer to a null-terminated character buffer that contains the entry name to be changed.
		/// </param>
		/// <param name="lpszNewEntry">
		/// Pointer to a null-terminated character buffer that contains the new entry name to be used. 
		/// This function subjects the new name to the restrictions noted in Remarks.
		/// </param>
		/// <returns>
		/// If unsuccessful, the function returns an error value.
		/// If successful, the function returns ERROR_SUCCESS.
		/// </returns>
		[DllImport("rasapi32.dll")]
		private static extern int RasRenameEntry
		(
			string lpszPhonebook,
			string lpszOldEntry,
			string lpszNewEntry
		);

		#endregion

		/// <summary>
		/// Enumerates all current RAS connection names.
		/// </summary>
		/// <param name="isVpnOnly">
		/// If true, only VPN connection names are enumerated, otherwise all connection names 
		/// are retreived. 
		/// </param>
		/// <returns>Enumerated connection names.</returns>
		public static IEnumerable<string> GetAllConnections(bool isVpnOnly)
		{
			var connections = GetAllConnections();

			List<string> result = new List<string>();

			foreach (RASCONN rasconn in connections)
			{
				// The device type comparison ignores case, so "VPN" and "vpn" both count as VPN
				// connections.
				if ((!isVpnOnly) || (rasconn.szDeviceType.Equals(RASDT_Vpn, StringComparison.CurrentCultureIgnoreCase)))
				{
					result.Add(rasconn.szEntryName);
				}
			}

			return result;
		}

		/// <summary>
		/// Hangs up and disconnects the RAS connection.
		/// </summary>
		/// <param name="entryName">
		/// Connection name to be disconnected.
		/// </param>
		/// <returns>
		/// If successful, true is returned.
		/// </returns>
		public static bool Disconnect(string entryName)
		{
			// Only the first active connection whose entry name matches exactly, including case,
			// is hung up.
			RASCONN activeConnection = new RASCONN();
			bool activeConnectionFound = false;
			foreach (RASCONN rasconn in GetAllConnections())
			{
				if (rasconn.szEntryName == entryName)
				{
					activeConnectionFound = true;
					activeConnection = rasconn;
					break;
				}
			}

			if (activeConnectionFound)
			{
				// Hang-up is requested with the handle taken from the enumeration; true means only
				// that RasHangUp returned zero.
				uint res = RasHangUp(activeConnection.hrasconn);
				if (SUCCESS == res)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets all active RAS connections.
		/// </summary>
		/// <returns>
		/// Active RAS connections.
		/// </returns>
		static RASCONN[] GetAllConnections()
		{
			// A one-element array is passed first so a machine with at most one connection needs
			// only one call.
			RASCONN[] connections = new RASCONN[1];

			// dwSize must hold the managed structure size; the API uses it to detect which RASCONN
			// layout the caller was built against.
			connections[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
			int len = connections[0].dwSize;

			int ccount = 0;

			uint ret = RasEnumConnections(connections, ref len, out ccount);

			// ERROR_INVALID_SIZE means this RASCONN layout does not match what the OS expects, so
			// retrying cannot help.
			if (ret == ERROR_INVALID_SIZE)
			{
				throw new Exception("RAS: RASCONN data structure has invalid format for this OS version");
			}

			// On ERROR_BUFFER_TOO_SMALL, len holds the bytes needed; for example 3 connections
			// need 3 × SizeOf(RASCONN) bytes, so the array is resized to len divided by that size.
			if ((ret == ERROR_BUFFER_TOO_SMALL) && (len != 0))
			{
				RASCONN firstConnection = connections[0];
				connections = new RASCONN[len / Marshal.SizeOf(typeof(RASCONN))];
				// Only the first element is copied over because the API reads dwSize from element
				// 0 to check the layout.
				connections[0] = firstConnection;

				ret = RasEnumConnections(connections, ref len, out ccount);
			}

			if (ret != SUCCESS)
			{
				throw new Exception("RAS returns error: " + ret);
			}

			// A count larger than the array would mean the buffer was too small for what was
			// reported, so the result is rejected.
			if (ccount > connections.Length)
			{
				throw new Exception("RAS: error retrieving correct  connection count");
			}

			// With no connections the one-element array still holds an empty entry, so an empty
			// array is returned instead.
			if (ccount == 0)
			{
				connections = new RASCONN[0];
			}

			// When the resize path was taken, the array length matches len, so callers iterate
			// every element as a real connection.
			return connections;
		}

		/// <summary>
		/// Subscribes to receive notifications about connections.
		/// </summary>
		/// <param name="connectionStateChanged">
		/// Represents the method to execute when a WaitHandle is signaled or times out. 
		/// You must create a delegate of this type and supply it to the constructor of the QueuedUserWorkItem
		/// or RegisteredWaitHandle classes. The delegate you create specifies the method to be executed 
		/// when the given wait handle is signaled or times out.
		/// </param>
		/// <returns>
		/// If successful, true is returned.
		/// </returns>
		public static bool SibscribeToNotifications(WaitOrTimerCallback connectionStateChanged)
		{
			return SibscribeToNotifications(connectionStateChanged, true, true);
		}

		/// <summary>	
		/// Subscribes to receive notifications about connections.
		/// </summary>
		/// <param name="connectionStateChanged">
		/// Represents the method to execute when a WaitHandle is signaled or times out. 
		/// You must create a delegate of this type and supply it to the constructor of the QueuedUserWorkItem
		/// or RegisteredWaitHandle classes. The delegate you create specifies the method to be executed 
		/// when the given wait handle is signaled or times out.
		/// </param>
		/// <param name="isSubscribeToConnection"> 
		/// Flag indicating whether to subscribe to connection notifications or not.
		/// </param>
		/// <param name="isSubscribeToDisconnection"> 
		/// Flag indicating whether to subscribe to disconnection notifications or not.
		/// </param>
		/// <returns>
		/// If successful, true is returned.
		/// </returns>
		public static bool SibscribeToNotifications(
			WaitOrTimerCallback connectionStateChanged, 
			bool isSubscribeToConnection, 
			bool isSubscribeToDisconnection)
		{
			AutoResetEvent are = new AutoResetEvent(false);
			RASCN flags = 0;
			if (isSubscribeToConnection)
			{
				flags |= RASCN.Connection;
			}

			if (isSubscribeToDisconnection)
			{
				flags |= RASCN.Disconnection;
			}

			// INVALID_HANDLE_VALUE asks for notifications on all connections, not a single one.
			int notificationStatus = RasConnectionNotification(
				new IntPtr(INVALID_HANDLE_VALUE), are.SafeWaitHandle, flags);
			if (notificationStatus == 0)
			{
				// The wait is registered to repeat, so the callback runs on a thread-pool thread
				// every time the event is signalled, not just once.
				ThreadPool.RegisterWaitForSingleObject(
					are, 
					connectionStateChanged, 
					null, 
					Timeout.Infinite,
					false);

				// The managed event object is closed right after registering the wait, in both the
				// success and failure paths.
				are.Close();
				return true;
			}
			else
			{
				are.Close();
				return false;
			}
		}

		/// <summary>
		/// Checks RAS entry name for validity and uniqueness.
		/// </summary>
		/// <param name="entryName"></param>
		/// <returns></returns>
		public static int CheckRasEntryName(string entryName)
		{
			// Returns the raw API result; zero means the name is valid and not already used in the
			// default phone book.
			return RasValidateEntryName(null, entryName);
		}

		#region Get RAS entry properties
		/// <summary>
		/// Gets RAS connection properties embeded into an instance of 
		/// RasEntryInfo struct.
		/// </summary>
		/// <param name="rasEntryInfo">
		/// RasEntryInfo struct to be populated.
		/// </param>
		/// <param name="entryName">
		/// Connection name, properties are read for.
		/// </param>
		/// <returns>
		/// True if successfull.
		/// </returns>
		public static bool GetRasEntryInfo(string entryName, out RasEntryInfo rasEntryInfo)
		{
			bool returnValue = false;
			rasEntryInfo = new RasController.RasEntryInfo();

			uint entryPropertiesSize = 0;
			// The first call passes no buffer, so it fails and only reports the size needed for
			// this entry's properties; its return code is ignored on purpose.
			RasGetEntryProperties(null, entryName, IntPtr.Zero, ref entryPropertiesSize, IntPtr.Zero, IntPtr.Zero);
			// A size of zero means the probe reported nothing usable, for example because the
			// entry does not exist, so there is nothing to read.
			if (entryPropertiesSize == 0)
			{
				return false;
			}

			// The buffer is sized by the first call, which may be larger than RASENTRY; only
			// dwSize is stamped so the API knows which structure version the caller expects, and
			// the rest of the buffer is left as allocated.
			IntPtr intPtrEntryProperties = Marshal.AllocHGlobal((int)entryPropertiesSize);
			Marshal.WriteInt32(intPtrEntryProperties, Marshal.SizeOf(typeof(RASENTRY)));
			uint res = RasGetEntryProperties(null, entryName, intPtrEntryProperties, ref entryPropertiesSize, IntPtr.Zero, IntPtr.Zero);
			// The structure is read back before the result code is checked, so on failure
			// entryProperties holds whatever was in the buffer; it is only used when res is zero.
			RASENTRY entryProperties = (RASENTRY)Marshal.PtrToStructure(intPtrEntryProperties, typeof(RASENTRY));
			// The unmanaged buffer is freed right after copying, so nothing below may touch
			// intPtrEntryProperties.
			Marshal.FreeHGlobal(intPtrEntryProperties);

			if (res == SUCCESS)
			{				
				// If we have properties, try to get username, password...
				RASCREDENTIALS credentials = new RASCREDENTIALS();
				credentials.dwSize = (uint)Marshal.SizeOf(typeof(RASCREDENTIALS));
				// Asking for all three parts lets the API fill in whichever of user name, password
				// and domain it has saved for the entry.
				credentials.dwMask = RASCM_Domain | RASCM_Password | RASCM_UserName;
				IntPtr intPtrCredentials = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RASCREDENTIALS)));
				// The mask and size must be in the unmanaged block before the call, because
				// RasGetCredentials reads dwSize and dwMask from it.
				Marshal.StructureToPtr(credentials, intPtrCredentials, false);
				res = RasGetCredentials(null, entryName, intPtrCredentials);
				credentials = (RASCREDENTIALS)Marshal.PtrToStructure(intPtrCredentials, typeof(RASCREDENTIALS));
				Marshal.FreeHGlobal(intPtrCredentials);

				if (SUCCESS == res)
				{
					rasEntryInfo = 
						new RasController.RasEntryInfo(
							(entryProperties.szDeviceType == RASDT_Vpn) ? RasEntry.Vpn : RasEntry.Dialup,
							entryName,
							entryProperties.dwCountryCode,
							entryProperties.szAreaCode,
							entryProperties.szLocalPhoneNumber,
							credentials.szDomain,
							credentials.szUserName,
							credentials.szPassword,
							(int)entryProperties.dwVpnStrategy);

					returnValue = true;
				}
				else
				{
					rasEntryInfo = new RasController.RasEntryInfo();
				}
			}
			else
			{
				rasEntryInfo = new RasController.RasEntryInfo();
			}

			return returnValue;
		}
		#endregion

		/// <summary>
		/// Creates RAS entry.
		/// </summary>
		/// <param name="rasEntryInfo">
		/// Properties of the entry to create.
		/// </param>
		/// <returns>
		/// True if creation successful.
		/// </returns>
		public static bool CreateRasEntry(
			RasEntryInfo rasEntryInfo)
		{
			return CreateRasEntry(
				rasEntryInfo.EntryType,
				rasEntryInfo.EntryName,
				rasEntryInfo.CountryCode,
				rasEntryInfo.AreaCode,
				rasEntryInfo.PhoneNumber,
				rasEntryInfo.Domain,
				rasEntryInfo.Username,
				rasEntryInfo.Password,
				rasEntryInfo.DeviceType);
		}

		/// <summary>
		/// Creates RAS entry.
		/// </summary>
		/// <param name="entryType">
		/// Entry type, such as Dialup or VPN.
		/// </param>
		/// <param name="entryName">
		/// The name of the entry to create (up to 256 bytes).
		/// </param>
		/// <param name="countryCode">
		/// The country code for the phone number (Dialup only).
		/// </param>
		/// <param name="areaCode">
		/// The area code for the phone number (Dialup only), or the host name or IP
		/// address of a computer for the VPN connection (VPN only).
		/// </param>
		/// <param name="phoneNumber">
		/// The phone number (Dialup only; ignored for VPN connections).
		/// </param>
		/// <param name="domain">
		/// The domain name (maximum 15 characters).
		/// </param>
		/// <param name="username">
		/// The user name (up to 256 characters).
		/// </param>
		/// <param name="password">
		/// The password (up to 256 characters).
		/// </param>
		/// <param name="deviceType">
		/// Device type, such as PPTP or L2TP.
		/// </param>
		/// <returns>
		/// True if creation successful.
		/// </returns>
		public static bool CreateRasEntry(
			RasEntry entryType,
			string entryName,
			UInt32 countryCode,
			string areaCode,
			string phoneNumber,
			string domain,
			string username,
			string password, 
			int deviceType)
		{
			return createRasEntry(
					entryType,
					entryName,
					countryCode,
					areaCode,
					phoneNumber,
					domain,
					username,
					password,
					deviceType,
					RASCM_Domain | RASCM_Password | RASCM_UserName);
		}

		/// <summary>
		/// Implements both for RAS entry creation and RAS entry save after edit.
		/// </summary>
		/// <param name="entryType">
		/// Entry type, such as Dialup or VPN.
		/// </param>
		/// <param name="entryName">
		/// The name of the entry to create (up to 256 bytes).
		/// </param>
		/// <param name="countryCode">
		/// The country code for the phone number (Dialup only).
		/// </param>
		/// <param name="areaCode">
		/// The area code for the phone number (Dialup only), or the host name or IP
		/// address of a computer for the VPN connection (VPN only).
		/// </param>
		/// <param name="phoneNumber">
		/// The phone number (Dialup only; ignored for VPN connections).
		/// </param>
		/// <param name="domain">
		/// The domain name (maximum 15 characters).
		/// </param>
		/// <param name="username">
		/// The user name (up to 256 characters).
		/// </param>
		/// <param name="password">
		/// The password (up to 256 characters).
		/// </param>
		/// <param name="deviceType">
		/// Device type, such as PPTP or L2TP.
		/// </param>
		/// <param name="dwMask">
		/// Credential parts to be stored.
		/// </param>
		/// <returns>
		/// True if creation successful.
		/// </returns>
		private static bool createRasEntry(
			RasEntry entryType,
			string entryName,
			UInt32 countryCode,
			string areaCode,
			string phoneNumber,
			string domain,
			string username,
			string password,
			int deviceType,
			UInt32 dwMask)
		{
			bool returnValue = false;

			UInt32 dwEntrySize = 0;

			// The empty entry name asks for the default RASENTRY size the system expects; that
			// size, not Marshal.SizeOf, is written into dwSize and used for the buffer.
			RasGetEntryProperties(null, "", IntPtr.Zero, ref dwEntrySize, IntPtr.Zero, IntPtr.Zero);

			// Without a reported size there is no valid dwSize to send, so creation fails before
			// anything is written.
			if (dwEntrySize == 0)
			{
				return false;
			}

			string lpszEntry = entryName;
			UInt32 lpdwEntrySize = dwEntrySize;

			RASENTRY lpRasEntry = new RASENTRY();
			lpRasEntry.dwSize = lpdwEntrySize;
			// Only the remote default gateway option is set, so all other RASEO_ options start
			// cleared for both new and edited entries.
			lpRasEntry.dwfOptions = RASEO_RemoteDefaultGateway;
			// IPv6 default gateway is added only on Vista or later; both bits are distinct, so the
			// addition equals a bitwise OR.
			lpRasEntry.dwfOptions2 = (uint)(LocalHostNetworkInfo.IsVista()
				? (RASEO2_IPv6RemoteDefaultGateway + RASEO2_DontNegotiateMultilink) : RASEO2_DontNegotiateMultilink);
			lpRasEntry.dwCountryID = 0;
			// Specifies the country/region code for the TAPI device. If dwCountryCode is zero, Telephony API (TAPI) dials the 
			// default country/region code.
			lpRasEntry.dwCountryCode = countryCode;
			lpRasEntry.szAreaCode = areaCode; // local area code
			lpRasEntry.szLocalPhoneNumber = phoneNumber; // phone number
			// The value 8 is passed through as the PPP encryption setting without a named
			// constant.
			lpRasEntry.dwEncryptionType = 8; // PPP encryption option
			lpRasEntry.ipaddr = new RASIPADDR(0, 0, 0, 0);
			lpRasEntry.ipaddrDns = new RASIPADDR(0, 0, 0, 0);
			lpRasEntry.ipaddrDnsAlt = new RASIPADDR(0, 0, 0, 0);
			lpRasEntry.ipaddrWins = new RASIPADDR(0, 0, 0, 0);
			lpRasEntry.ipaddrWinsAlt = new RASIPADDR(0, 0, 0, 0);
			// IPv6 is negotiated only where the Vista check is true; RASNP_Ip + RASNP_Ipv6 gives
			// 0x0004 + 0x0008 = 0x000C.
			lpRasEntry.dwfNetProtocols = (uint)(LocalHostNetworkInfo.IsVista() ? RASNP_Ip + RASNP_Ipv6 : RASNP_Ip);
			lpRasEntry.dwFramingProtocol = RASFP_Ppp; // PPP.
			lpRasEntry.szDeviceType = (entryType == RasEntry.Vpn) ? RASDT_Vpn : RASDT_Modem;
			// An empty device name leaves the choice of device to RAS.
			lpRasEntry.szDeviceName = "";
			// A dropped connection is redialed up to 3 times with 30 seconds between attempts.
			lpRasEntry.dwRedialCount = 3;
			lpRasEntry.dwRedialPause = 30;
			// The caller's deviceType is stored unchanged as the VPN strategy; GetRasEntryInfo
			// reads it back into DeviceType the same way.
			lpRasEntry.dwVpnStrategy = (uint)deviceType;

			// The buffer is sized from the reported entry size; if that is smaller than the
			// managed RASENTRY, StructureToPtr would write past it.
			IntPtr intPtrRasEntry = Marshal.AllocHGlobal((int)lpRasEntry.dwSize);
			Marshal.Copy(new byte[(int)lpRasEntry.dwSize], 0, intPtrRasEntry, (int)lpRasEntry.dwSize);
			Marshal.StructureToPtr(lpRasEntry, intPtrRasEntry, false);

			UInt32 returnValue2 =
				RasSetEntryProperties(
					null,
					lpszEntry,
					intPtrRasEntry,
					lpdwEntrySize,
					IntPtr.Zero,
					0);

			Marshal.FreeHGlobal(intPtrRasEntry);

			// Credentials are stored only after the entry itself was written; if they fail, the
			// entry stays in the phone book but false is returned.
			if (returnValue2 == SUCCESS)
			{
				// Success, try to store the entry credentials.
				RASCREDENTIALS lpCredentials = new RASCREDENTIALS();
				// The mask decides which of the three strings RasSetCredentials stores; a part
				// left out of the mask is ignored even if its string is set.
				lpCredentials.dwMask = dwMask;
				lpCredentials.szUserName = username;
				lpCredentials.szPassword = password;
				lpCredentials.szDomain = domain;
				lpCredentials.dwSize = (uint)Marshal.SizeOf(typeof(RASCREDENTIALS));

				// Fill memory.
				IntPtr intPtrCred = Marshal.AllocHGlobal((int)lpCredentials.dwSize);
				Marshal.StructureToPtr(lpCredentials, intPtrCred, false);

				// Passing 0 stores the credentials instead of clearing them.
				returnValue2 = RasSetCredentials(null, entryName, intPtrCred, 0 /* 0 - store */);

				// Take away all unmanaged resource collections.
				Marshal.FreeHGlobal(intPtrCred);

				if (returnValue2 == SUCCESS)
				{
					returnValue = true;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Removes the RAS entry.
		/// </summary>
		/// <param name="entryName">
		/// RAS entry to be removed.
		/// </param>
		/// <returns></returns>
		public static bool RemoveRasEntry(string entryName)
		{
			// A null phone book means the default phone-book file; any nonzero result, including
			// an unknown entry, is reported as false.
			uint result = RasDeleteEntry(null, entryName);
			if (result != SUCCESS)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Gets names of dial-up devices.
		/// </summary>
		/// <returns>
		/// The list of dial-up devices.
		/// </returns>
		public static List<string> RetrieveDevices()
		{
			List<string> deviceItems = new List<string>();
			RASDEVINFO rasDevInfo = new RASDEVINFO();
			// The first call gets a buffer for exactly one device; with more devices it fails with
			// ERROR_BUFFER_TOO_SMALL and sets lpcb to the bytes needed.
			rasDevInfo.dwSize = (uint)Marshal.SizeOf(rasDevInfo);
			IntPtr lpRasDevInfo = Marshal.AllocHGlobal((int)rasDevInfo.dwSize);
			Marshal.StructureToPtr(rasDevInfo, lpRasDevInfo, false);
			uint lpcb = rasDevInfo.dwSize;
			uint lpcDevices = 0;
			uint result = RasEnumDevices(lpRasDevInfo, ref lpcb, ref lpcDevices);

			// On success with one device, that device is read before the first buffer is freed.
			if (result == SUCCESS && lpcDevices != 0)
			{
				RASDEVINFO singleDevice = (RASDEVINFO)Marshal.PtrToStructure(lpRasDevInfo, typeof(RASDEVINFO));
				if (string.Compare(singleDevice.szDeviceType, RASDT_Modem, true) == 0)
					deviceItems.Add(singleDevice.szDeviceName);
			}
			Marshal.FreeHGlobal(lpRasDevInfo);

			// retry if the buffer size is not enough
			if (result == ERROR_BUFFER_TOO_SMALL && lpcDevices != 0)
			{
				lpRasDevInfo = Marshal.AllocHGlobal((int)lpcb);
				// Writing the one-struct template into the larger buffer sets dwSize in the first
				// element, which the API checks for the layout version.
				Marshal.StructureToPtr(rasDevInfo, lpRasDevInfo, false);
				result = RasEnumDevices(lpRasDevInfo, ref lpcb, ref lpcDevices);

				RASDEVINFO lpRasDevices = new RASDEVINFO();
				IntPtr temp = lpRasDevInfo;
                // Entries lie back to back, each Marshal.SizeOf(RASDEVINFO) bytes apart; the loop
                // trusts lpcDevices from the second call.
                for (int i = 0; i < lpcDevices; i++)
				{
					// read the RASDEVINFO struct in from the unmanaged memory 
					lpRasDevices = (RASDEVINFO)Marshal.PtrToStructure(temp, typeof(RASDEVINFO));
					string type = lpRasDevices.szDeviceType;

					// only add dial up devices
					if (string.Compare(type, RASDT_Modem, true) == 0)
						deviceItems.Add(lpRasDevices.szDeviceName);
					// move the pointer to the next struct
					temp = IntPtr.Add(temp, Marshal.SizeOf(lpRasDevices));
				}

				Marshal.FreeHGlobal(lpRasDevInfo);
			}
			return deviceItems;
		}

		/// <summary>
		/// Saves after edit existing RAS entry.
		/// </summary>
		/// <param name="entryType">
		/// Entry type.
		/// </param>
		/// <param name="entryName">
		/// Entry name.
		/// </param>
		/// <param name="countryCode">
		/// Entry country.
		/// </param>
		/// <param name="areaCode">
		/// Entry area code.
		/// </param>
		/// <param name="phoneNumber">
		/// Entry phone number.
		/// </param>
		/// <param name="domain">
		/// Entry authentication domain.
		/// </param>
		/// <param name="username">
		/// Entry authentication username.
		/// </param>
		/// <param name="password">
		/// Entry authentication password.
		/// </param>
		/// <param name="deviceType">
		/// Entry device type.
		/// </param>
		/// <param name="isSaveNewPassword">
		/// Flag indicating whether user intended to save new password or not.
		/// </param>
		/// <returns>True if operation is successfull.</returns>
		public static bool SaveAfterEditRasEntry(
			RasEntry entryType,
			string entryName,
			UInt32 countryCode,
			string areaCode,
			string phoneNumber,
			string domain,
			string username,
			string password,
			int deviceType,
			bool isSaveNewPassword)
		{
			// Both branches rewrite the whole entry with createRasEntry defaults, so any setting
			// not produced there is replaced on every edit.
			if (isSaveNewPassword)
			{
				return createRasEntry(
					entryType,
					entryName,
					countryCode,
					areaCode,
					phoneNumber,
					domain,
					username,
					password,
					deviceType,
					RASCM_Domain | RASCM_Password | RASCM_UserName);
			}
			else
			{
				// Save everything exepting the password.
				return createRasEntry(
					entryType,
					entryName,
					countryCode,
					areaCode,
					phoneNumber,
					domain,
					username,
					password,
					deviceType,
					RASCM_Domain | RASCM_UserName);
			}
		}

        /// <summary>
        /// Renames a given connection.
        /// </summary>
        /// <param name="oldName">
        /// Current entry name.
        /// </param>
        /// <param name="newName">
        /// New entry name.
        /// </param>
        /// <returns>True if operation was successfull.</returns>
        public static bool RenameRasEntry(string oldName, string newName)
        {
            // A null phone book renames the entry in the default phone-book file; any nonzero API
            // result gives false.
            return 0 == RasRenameEntry(null, oldName, newName);
        }

		/// <summary>
		/// Stores RAS entry properties.
		/// </summary>
		public struct RasEntryInfo
		{
			#region private fields

			RasEntry _entryType;
			string _entryName;
			uint _countryCode;
			string _areaCode;
			string _phoneNumber;
			string _domain;
			string _username;
			string _password;
			int _deviceType;

			#endregion

			public RasEntryInfo(
				RasEntry entryType,
				string entryName,
				uint countryCode,
				string areaCode,
				string phoneNumber,
				string domain,
				string username,
				string password,
				int deviceType)
			{
				this._entryType = entryType;
				this._entryName = entryName;
				this._countryCode = countryCode;
				this._areaCode = areaCode;
				this._phoneNumber = phoneNumber;
				this._domain = domain;
				this._username = username;
				this._password = password;
				this._deviceType = deviceType;
			}

			public RasEntry EntryType
			{
				get
				{
					return this._entryType;
				}
				internal set
				{
					this._entryType = value;
				}
			}
			public string EntryName
			{
				get
				{
					return this._entryName;
				}
				internal set
				{
					this._entryName = value;
				}
			}
			public uint CountryCode
			{
				get
				{
					return this._countryCode;
				}
				internal set
				{
					this._countryCode = value;
				}
			}
			public string AreaCode
			{
				get
				{
					return this._areaCode;
				}
				internal set
				{
					this._areaCode = value;
				}
			}
			public string PhoneNumber
			{
				get
				{
					return this._phoneNumber;
				}
				internal set
				{
					this._phoneNumber = value;
				}
			}
			public string Domain
			{
				get
				{
					return this._domain;
				}
				internal set
				{
					this._domain = value;
				}
			}
			public string Username
			{
				get
				{
					return this._username;
				}
				internal set
				{
					this._username = value;
				}
			}
			public string Password
			{
				get
				{
					return this._password;
				}
				internal set
				{
					this._password = value;
				}
			}
			public int DeviceType
			{
				get
				{
					return this._deviceType;
				}
				internal set
				{
					this._deviceType = value;
				}
			}
		}

		/// <summary>
		/// Windows Remote Access Service entry type.
		/// </summary>
		public enum RasEntry
		{
			Dialup = 0,
			Vpn = 1,
			EntryType_PPTP = Vpn
		}

	};
}
