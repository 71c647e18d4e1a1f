/*
 * Wraps native runtime, COM, WMI and BIOS-table helpers as static methods over raw struct
 * pointers, with fields read at fixed byte offsets and pointers held as 32-bit ints. Callers reach
 * a hardware-control object through the global g_pWirelessCtrlBIOS, hardware-configuration bits
 * through CHWConfig, and BIOS strings and tokens through the SMBIOS parsing helpers, which fill a
 * BIOSDATA record and a token deque. Managed objects are handed to native code as GCHandles kept
 * in the first int of small handle structs, and each handle is allocated, retargeted, copied or
 * freed by paired methods. Module load and unload run through shared static state: an init
 * counter, a one-shot exit flag, a lock object with a nesting depth, and encoded at-exit lists
 * sized for 32 entries. Some methods must be called in order, for example InitBiosData before the
 * Parse methods, and ConstructTokenIterator before AdvanceTokenIterator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by Interlocked.Exchange in OnAppDomainUnload, so only the first unload event runs
    /// the exit callbacks. ResetUb puts it back to 0. FixedAddressValueType keeps this static at
    /// one address for its lifetime, so native code can hold a pointer to it.
    /// </summary>
    [FixedAddressValueType]
    internal static int exitInProgress;
    /// <summary>
    /// Progress state for app-domain setup. ResetAppDomainState returns it to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtSupport.Progress.State appDomainState;
    /// <summary>
    /// Unload flag. ResetUg clears it. No shown method sets it.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isUnloading;
    [FixedAddressValueType]
    internal static CrtSupport.Progress.State threadState;
    /// <summary>
    /// Nonzero once an exit callback has been registered. OnAppDomainUnload does nothing while this
    /// is 0, so no exit callbacks run before registration. ResetUl clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int exitCallbackRegistered;
    [FixedAddressValueType]
    internal static CrtSupport.Progress.State startupState;
    [FixedAddressValueType]
    internal static CrtSupport.Progress.State unloadState;
    /// <summary>
    /// Entry capacity of the app-domain at-exit list. _initatexit_app_domain sets it to 32 when it
    /// allocates the list.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start and end of the app-domain at-exit list, stored in _encode_pointer form. Right after
    /// allocation both hold the same encoded value, which marks the list as empty.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value read by GetManagedObject. A null value makes that method return null.
    /// EnsureLockObject clears it before it stores a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* managedObjectHandle;
    /// <summary>
    /// Nesting count for the lock object. EnsureLockObject increments it and ReleaseLockDepth
    /// decrements it. The object is released only when the count drops back to 0, so every ensure
    /// must be paired with exactly one release.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockDepth;

    /// <summary>
    /// Native functions bound by platform invoke. The ThisCall entries pass the native object
    /// pointer as their first argument (p0), so callers must pass a live, constructed object of the
    /// right layout.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.OutputStream* WritePointer(NativeHelpers.OutputStream* p0, void* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.StreamState* ConstructStreamState(NativeHelpers.StreamState* p0, int p1, int p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern sbyte GetFillChar(NativeHelpers.BasicIos* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int PutChars(NativeHelpers.StreamBuffer* p0, sbyte* p1, int p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int GetWidth(NativeHelpers.ios_base* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int SetWidth(NativeHelpers.ios_base* p0, int p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int WinAppInitInstance(CWinApp* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int WinAppExitInstance(CWinApp* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void ReportStreamError(sbyte* p0, int p1, int p2, int p3, NativeHelpers.StreamState* p4);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void LockStreamBuffer(NativeHelpers.StreamBuffer* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.OutputStream* GetTiedStream(NativeHelpers.BasicIos* p0);
    /// <summary>
    /// The U1 return marshalling reads the native bool as a single byte, so only the low byte of
    /// the native return value decides the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern bool IsStreamGood(NativeHelpers.ios_base* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void UnlockStreamBuffer(NativeHelpers.StreamBuffer* p0);
    [return: MarshalAs(UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern bool IsUncaughtException();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int GetFormatFlags(NativeHelpers.ios_base* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.OutputStream* FlushStream(NativeHelpers.OutputStream* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void FinishOutput(NativeHelpers.OutputStream* p0);
    [return: MarshalAs(UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern bool CompareValues(int* p0, int* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int PutChar(NativeHelpers.StreamBuffer* p0, sbyte p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.StreamBuffer* GetStreamBuffer(NativeHelpers.BasicIos* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetNativeStatus();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern uint GetStringLength(sbyte* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern sbyte* GetStringData(NativeHelpers.NativeString* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.NativeString* AssignString(NativeHelpers.NativeString* p0, NativeHelpers.NativeString* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.exception* CopyException(NativeHelpers.exception* p0, NativeHelpers.exception* p1);
    /// <summary>
    /// The trailing bool is marshalled as one byte (U1) to match a native single-byte bool
    /// parameter.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void SetStreamState(NativeHelpers.BasicIos* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroyStreamState(NativeHelpers.StreamState* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int NativeStartup();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void NativeShutdown();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroyWinApp(CWinApp* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern CWinApp* ConstructWinApp(CWinApp* p0, char* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroyString(NativeHelpers.NativeString* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroyException(NativeHelpers.exception* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int __CxxQueryExceptionSize();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __CxxDetectRethrow(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    /// <summary>
    /// Win32 and COM APIs declared with StdCall, the Windows API calling convention. Their return
    /// values follow the usual Windows conventions, such as a nonzero BOOL or a negative HRESULT on
    /// failure.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* LocalFree(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void VariantInit(tagVARIANT* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DeleteArray(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* @new(uint p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void delete(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeCore.SharedHandle* ConstructSharedHandle(NativeCore.SharedHandle* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void AfxThrowOleException(int p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void AfxThrowMemoryException();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int UnmapViewOfFile(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* MapViewOfFile(void* p0, uint p1, uint p2, uint p3, uint p4);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* CreateFileMappingW(void* p0, _SECURITY_ATTRIBUTES* p1, uint p2, uint p3, uint p4, char* p5);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* memcpy(void* p0, void* p1, uint p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern uint GetLastError();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* memset(void* p0, int p1, uint p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int CloseHandle(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void _invalid_parameter_noinfo();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int GetSystemPowerStatus(_SYSTEM_POWER_STATUS* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int SafeArrayUnaccessData(tagSAFEARRAY* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int SafeArrayAccessData(tagSAFEARRAY* p0, void** p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int SafeArrayPutElement(tagSAFEARRAY* p0, int* p1, void* p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern tagSAFEARRAY* SafeArrayCreateVector(ushort p0, int p1, uint p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int CoSetProxyBlanket(IUnknown* p0, uint p1, uint p2, char* p3, uint p4, uint p5, void* p6, uint p7);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int CoInitializeSecurity(void* p0, int p1, tagSOLE_AUTHENTICATION_SERVICE* p2, void* p3, uint p4, uint p5, void* p6, uint p7, void* p8);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int CoInitializeEx(void* p0, uint p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern char* SysAllocStringLen(char* p0, uint p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* AllocateMemory(uint p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void CoUninitialize();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void free(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int VariantClear(tagVARIANT* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void SysFreeString(char* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern char* SysAllocString(char* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern char* GetWideStringData(NativeCore.WideString* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.NativeString* AssignString(NativeHelpers.NativeString* p0, sbyte* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int memmove_s(void* p0, uint p1, void* p2, uint p3);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.exception* ConstructException(NativeHelpers.exception* p0, sbyte** p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern uint strtoul(sbyte* p0, sbyte** p1, int p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int strncmp(sbyte* p0, sbyte* p1, uint p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeCore.SharedHandle* CopySharedHandle(NativeCore.SharedHandle* p0, NativeCore.SharedHandle* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int wcsncmp(char* p0, char* p1, uint p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroySharedHandle(NativeCore.SharedHandle* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeCore.SharedHandle* AssignSharedHandle(NativeCore.SharedHandle* p0, sbyte* p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.exception* ConstructException(NativeHelpers.exception* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern NativeHelpers.OutputStream* WriteShort(NativeHelpers.OutputStream* p0, short p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int SetEvent(void* p0);
    /// <summary>
    /// Declared with MethodImplOptions.Unmanaged and no DllImport, so this resolves to a native
    /// function in the same image rather than to an exported entry. RawDllMain and _getFiberPtrId
    /// below are declared the same way.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public unsafe static extern int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int AfxIsModuleDll();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern HINSTANCE__* AfxGetInstanceHandleHelper();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public unsafe static extern int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public unsafe static extern void* _getFiberPtrId();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void _amsg_exit(int p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern void __security_init_cookie();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void Sleep(uint p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void ThrowModuleLoadException(string p0, System.Exception p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void ThrowModuleLoadException(string p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void ReportModuleFailure();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void ThrowNestedModuleLoadException(System.Exception p0, System.Exception p1);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void RegisterModuleUninitializer(System.EventHandler p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void _cexit();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void terminate();
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* _encode_pointer(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* _decode_pointer(void* p0);
    [System.Security.SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* _encoded_null();
    /// <summary>
    /// Returns the destination pointer e and ignores p. Nothing is copied through this method.
    /// </summary>
    internal unsafe static IWirelessCtrlBios* CopyWirelessInterface(IWirelessCtrlBios* e, IWirelessCtrlBios* p)
    {
        IWirelessCtrlBios* r = e;
        return r;
    }
    internal unsafe static NativeCore.CAtlReleaseManagedClassFactories* ConstructReleaseFactories(NativeCore.CAtlReleaseManagedClassFactories* e)
    {
        return e;
    }
    /// <summary>
    /// Ignores the controller pointer e and returns the message map from GetThisMessageMap.
    /// </summary>
    internal unsafe static AFX_MSGMAP* GetControllerMessageMap(CSMBIOSController* e)
    {
        AFX_MSGMAP* p = GetThisMessageMap();
        return p;
    }
    /// <summary>
    /// Casts the controller to CWinApp and runs the application-object destructor on it. No memory
    /// is freed here.
    /// </summary>
    internal unsafe static void DestroyController(CSMBIOSController* e)
    {
        DestroyWinApp((CWinApp*)e);
    }
    /// <summary>
    /// Follows the native scalar-deleting-destructor shape. The destructor always runs, and bit 0
    /// of p decides whether the memory is also freed. For example, p = 1 destroys and deletes,
    /// while p = 0 only destroys. The original pointer is returned either way, even after it has
    /// been freed.
    /// </summary>
    internal unsafe static void* DeleteWirelessCtrlBios(CWirelessCtrlBIOS* e, uint p)
    {
        DestroyWirelessCtrlBios(e);
        if ((p & 1) != 0)
        {
            delete(e);
        }

        void* r = e;
        return r;
    }
    /// <summary>
    /// Each of the next wrappers forwards to the matching method on the shared g_pWirelessCtrlBIOS
    /// object and returns its result unchanged. The global must be set before any of them is
    /// called.
    /// </summary>
    internal unsafe static ushort FeatureSupported(ushort val)
    {
        ushort e = WirelessFeatureSupported(g_pWirelessCtrlBIOS, val);
        return e;
    }
    internal unsafe static ushort SystemID()
    {
        ushort e = GetWirelessSystemId(g_pWirelessCtrlBIOS);
        return e;
    }
    internal unsafe static int AssertSmbToken(ushort tokenID, int bIsAC)
    {
        int e = AssertWirelessToken(g_pWirelessCtrlBIOS, tokenID, bIsAC);
        return e;
    }
    internal unsafe static int SmbTokenIsAsserted(ushort lVal)
    {
        int e = IsWirelessTokenAsserted(g_pWirelessCtrlBIOS, lVal);
        return e;
    }
    internal unsafe static int ACPIPerformSMI(SMI_STRUCT* pSmiStruct, uint ulExtraBufLen)
    {
        int e = PerformWirelessSmi(g_pWirelessCtrlBIOS, pSmiStruct, ulExtraBufLen);
        return e;
    }
    internal unsafe static int Initilaize()
    {
        int e = InitializeWireless(g_pWirelessCtrlBIOS);
        return e;
    }
    internal unsafe static uint GetPowerSourceID(ushort nTechType)
    {
        uint e = GetWirelessPowerSourceId(g_pWirelessCtrlBIOS, nTechType);
        return e;
    }
    internal unsafe static uint GetRadioOffReasonCode(ushort PowerSourceID)
    {
        uint e = GetWirelessRadioOffReason(g_pWirelessCtrlBIOS, PowerSourceID);
        return e;
    }
    /// <summary>
    /// Copies six 32-bit settings from offsets 44 to 64 of the global controller into offsets 0 to
    /// 20 of the caller's struct, so each destination offset equals the source offset minus 44 (for
    /// example, 60 goes to 16). It returns 1 after the copy and 0 when the pointer is null, in
    /// which case nothing is written.
    /// </summary>
    internal unsafe static int GetWlessSwitchCfgBIOS(SwitchConfig_struct* pWlessswInfo)
    {
        int e = 1;
        if (pWlessswInfo != null)
        {
            *(int*)((nint)pWlessswInfo + 16) = *(int*)((nint)g_pWirelessCtrlBIOS + 60);
            *(int*)((nint)pWlessswInfo + 20) = *(int*)((nint)g_pWirelessCtrlBIOS + 64);
            *(int*)((nint)pWlessswInfo + 8) = *(int*)((nint)g_pWirelessCtrlBIOS + 52);
            *(int*)((nint)pWlessswInfo + 4) = *(int*)((nint)g_pWirelessCtrlBIOS + 48);
            *(int*)((nint)pWlessswInfo + 12) = *(int*)((nint)g_pWirelessCtrlBIOS + 56);
            *(int*)pWlessswInfo = *(int*)((nint)g_pWirelessCtrlBIOS + 44);
            e = 1;
        }
        else
        {
            e = 0;
        }

        int p = e;
        return p;
    }
    internal unsafe static int EnableEvent(int bEnable)
    {
        int e = EnableWirelessEvent(g_pWirelessCtrlBIOS, bEnable);
        return e;
    }
    internal unsafe static int IsGPSSupported()
    {
        int e = IsWirelessGpsSupported(g_pWirelessCtrlBIOS);
        return e;
    }
    /// <summary>
    /// Copy-constructor for a handle struct. It reads the source GCHandle from the first int of r
    /// and allocates a new, separate handle to the same target, and that handle goes into e. Both
    /// structs then own their own handle and each must be freed on its own, so a copy is never a
    /// shared alias.
    /// </summary>
    [SpecialName]
    internal unsafe static WirelessHandle* CopyWirelessHandle(WirelessHandle* e, WirelessHandle* r)
    {
        IntPtr p = new IntPtr(*(int*)r);
        IntPtr t;
        GCHandle ar = (GCHandle)p;
        t = (IntPtr)GCHandle.Alloc(ar.Target);
        *(int*)e = (int)t;
        return e;
    }
    /// <summary>
    /// Frees the GCHandle held in the first int and zeroes that field. Calling this again on the
    /// zeroed struct would try to convert 0 back into a GCHandle, so each struct must be freed only
    /// once.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeWirelessHandle(WirelessHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Free();
        *(int*)e = 0;
    }
    /// <summary>
    /// Assignment keeps e's existing GCHandle and only changes its target to r's target. No handle
    /// is allocated or freed, so e must already hold a handle from one of the Alloc methods.
    /// </summary>
    internal unsafe static WirelessHandle* AssignWirelessHandle(WirelessHandle* e, WirelessHandle* r)
    {
        hpCASL.ChpCaslWireless p = null;
        p = GetWirelessTargetFromHandle(r);
        WirelessHandle* t;
        IntPtr ar = new IntPtr(*(int*)e);
        GCHandle @as = (GCHandle)ar;
        @as.Target = p;
        t = e;
        return t;
    }
    /// <summary>
    /// Same copy pattern as CopyWirelessHandle: a new GCHandle pointing at the source target, so
    /// source and copy are freed separately.
    /// </summary>
    [SpecialName]
    internal unsafe static EventsHandle* CopyEventsHandle(EventsHandle* e, EventsHandle* r)
    {
        IntPtr p = new IntPtr(*(int*)r);
        IntPtr t;
        GCHandle ar = (GCHandle)p;
        t = (IntPtr)GCHandle.Alloc(ar.Target);
        *(int*)e = (int)t;
        return e;
    }
    /// <summary>
    /// Releases the GCHandle and zeroes the stored int. Only a struct that holds a live handle may
    /// be passed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeEventsHandle(EventsHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Free();
        *(int*)e = 0;
    }
    /// <summary>
    /// Retargets e's existing handle to r's current target without allocating, like
    /// AssignWirelessHandle.
    /// </summary>
    internal unsafe static EventsHandle* AssignEventsHandle(EventsHandle* e, EventsHandle* r)
    {
        hpCASL.ChpCaslEvents p = null;
        p = GetEventsTargetFromHandle(r);
        EventsHandle* t;
        IntPtr ar = new IntPtr(*(int*)e);
        GCHandle @as = (GCHandle)ar;
        @as.Target = p;
        t = e;
        return t;
    }
    /// <summary>
    /// Allocates a separate GCHandle to the same handler object as r and stores it in e's first
    /// int.
    /// </summary>
    [SpecialName]
    internal unsafe static CaslHandlerHandle* CopyCaslHandlerHandle(CaslHandlerHandle* e, CaslHandlerHandle* r)
    {
        IntPtr p = new IntPtr(*(int*)r);
        IntPtr t;
        GCHandle ar = (GCHandle)p;
        t = (IntPtr)GCHandle.Alloc(ar.Target);
        *(int*)e = (int)t;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeCaslHandlerHandle(CaslHandlerHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Free();
        *(int*)e = 0;
    }
    /// <summary>
    /// Retargets e's existing handle to r's handler. e must already own a live handle.
    /// </summary>
    internal unsafe static CaslHandlerHandle* AssignCaslHandlerHandle(CaslHandlerHandle* e, CaslHandlerHandle* r)
    {
        MyCASLEventHandler p = null;
        p = GetCaslHandlerFromHandle(r);
        CaslHandlerHandle* t;
        IntPtr ar = new IntPtr(*(int*)e);
        GCHandle @as = (GCHandle)ar;
        @as.Target = p;
        t = e;
        return t;
    }
    /// <summary>
    /// Copies by allocating a second handle to the same delegate, so each struct owns one handle.
    /// </summary>
    [SpecialName]
    internal unsafe static ManagementHandle* CopyManagementHandle(ManagementHandle* e, ManagementHandle* r)
    {
        IntPtr p = new IntPtr(*(int*)r);
        IntPtr t;
        GCHandle ar = (GCHandle)p;
        t = (IntPtr)GCHandle.Alloc(ar.Target);
        *(int*)e = (int)t;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeManagementHandle(ManagementHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Free();
        *(int*)e = 0;
    }
    /// <summary>
    /// Points e's existing handle at the delegate held by r. The number of handles stays the same.
    /// </summary>
    internal unsafe static ManagementHandle* AssignManagementHandle(ManagementHandle* e, ManagementHandle* r)
    {
        System.Management.EventArrivedEventHandler p = null;
        p = GetManagementTargetFromHandle(r);
        ManagementHandle* t;
        IntPtr ar = new IntPtr(*(int*)e);
        GCHandle @as = (GCHandle)ar;
        @as.Target = p;
        t = e;
        return t;
    }
    /// <summary>
    /// Rebuilds the GCHandle from the stored int and casts its target. An unexpected target type
    /// throws InvalidCastException, and a handle created with a null target returns null.
    /// </summary>
    internal unsafe static hpCASL.ChpCaslWireless GetWirelessTargetFromHandle(WirelessHandle* e)
    {
        hpCASL.ChpCaslWireless p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (hpCASL.ChpCaslWireless)t.Target;
        return p;
    }
    internal unsafe static hpCASL.ChpCaslEvents GetEventsTargetFromHandle(EventsHandle* e)
    {
        hpCASL.ChpCaslEvents p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (hpCASL.ChpCaslEvents)t.Target;
        return p;
    }
    internal unsafe static MyCASLEventHandler GetCaslHandlerFromHandle(CaslHandlerHandle* e)
    {
        MyCASLEventHandler p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (MyCASLEventHandler)t.Target;
        return p;
    }
    internal unsafe static System.Management.EventArrivedEventHandler GetManagementTargetFromHandle(ManagementHandle* e)
    {
        System.Management.EventArrivedEventHandler p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (System.Management.EventArrivedEventHandler)t.Target;
        return p;
    }
    internal unsafe static void ObjectDump(CObject* e, CDumpContext* dc)
    {
    }
    internal unsafe static void ObjectAssertValid(CObject* e)
    {
    }
    internal unsafe static void ObjectSerialize(CObject* e, CArchive* ar)
    {
    }
    /// <summary>
    /// Reads the byte at offset 4 of the stream sentry, where any nonzero byte counts as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSentryOk(NativeHelpers.OutputStream.sentry* e)
    {
        bool p = *(byte*)((nint)e + 4) != 0;
        return p;
    }
    internal unsafe static void DeleteObject(void* p)
    {
        delete(p);
    }
    /// <summary>
    /// Deletes the Win32 critical section at the start of the wrapper and always returns 0.
    /// </summary>
    internal unsafe static int DeleteComCriticalSection(NativeCore.CComCriticalSection* e)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)e);
        int p = 0;
        return p;
    }
    /// <summary>
    /// Never returns normally, because both branches throw. The one HRESULT that ConstructBstr and
    /// AssignBstr pass here after a failed allocation becomes a memory exception, and every other
    /// value becomes an OLE exception that carries hr.
    /// </summary>
    internal static void ThrowIfComFailed(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        else
        {
            AfxThrowOleException(hr);
        }
    }
    /// <summary>
    /// A null BSTR (first int equal to 0) gives true. Callers use this right after an allocation to
    /// detect failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsBstrNull(NativeCore.CComBSTR* e)
    {
        int r;
        if (*(int*)e == 0)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    internal static int _AfxInitManaged()
    {
        int e = 0;
        return e;
    }
    /// <summary>
    /// The message string sits at offset 12 of the logic_error object, and its character data is
    /// fetched through the native string accessor.
    /// </summary>
    internal unsafe static sbyte* GetLogicErrorMessage(NativeHelpers.logic_error* e)
    {
        sbyte* p = GetStringData((NativeHelpers.NativeString*)((nint)e + 12));
        return p;
    }
    /// <summary>
    /// The next three accessors read fixed fields of the parser: the word at offset 16, the dword
    /// at offset 4, and the dword at offset 0.
    /// </summary>
    internal unsafe static ushort GetParserWordAt16(CSMBIOSParser* e)
    {
        ushort p = *(ushort*)((nint)e + 16);
        return p;
    }
    internal unsafe static int GetParserDwordAt4(CSMBIOSParser* e)
    {
        int p = *(int*)((nint)e + 4);
        return p;
    }
    internal unsafe static int GetParserDword(CSMBIOSParser* e)
    {
        int p = *(int*)e;
        return p;
    }
    /// <summary>
    /// Releases the mapped view and mapping handle only when the view pointer at offset 4 is
    /// nonzero.
    /// </summary>
    internal unsafe static void CloseHwConfig(CHWConfig* e)
    {
        if (*(int*)((nint)e + 4) != 0)
        {
            ReleaseHwConfigHandles(e);
        }
    }
    /// <summary>
    /// Sets configuration bit 10 as the default.
    /// </summary>
    internal unsafe static void SetHwConfigDefaults(CHWConfig* e)
    {
        SetHwConfigBit(e, 10);
    }
    /// <summary>
    /// The parser used here sits 4 bytes past the object pointer stored at offset 8 of the config,
    /// and the same offset-8 object is also read as a CAcpiWmi for the token checks. Bits 30 and 29
    /// come from the parser's two dwords. The word-0 rules run only when either bit ends up set.
    /// </summary>
    internal unsafe static void ApplyHwConfigRules(CHWConfig* e)
    {
        if (GetParserDword((CSMBIOSParser*)(*(int*)((nint)e + 8) + 4)) != 0)
        {
            SetHwConfigBit(e, 30);
        }

        if (GetParserDwordAt4((CSMBIOSParser*)(*(int*)((nint)e + 8) + 4)) != 0)
        {
            SetHwConfigBit(e, 29);
        }

        if (IsHwConfigFlagSet(e, 29) != 0 || IsHwConfigFlagSet(e, 30) != 0)
        {
            // Maps bits of parser word 0 onto config bits. For example, p = 0x1A (bits 2, 8 and
            // 16) sets 23 and 26, and 25 is skipped because 26 wins when 8 and 16 are both
            // present. With p = 0x08 alone, 25 is set instead.
            ushort p = GetParserWord((CSMBIOSParser*)(*(int*)((nint)e + 8) + 4), 0);
            if ((p & 2) != 0)
            {
                SetHwConfigBit(e, 23);
            }

            if ((p & 4) != 0)
            {
                SetHwConfigBit(e, 24);
            }

            if ((p & 8) != 0 && (p & 16) != 0)
            {
                SetHwConfigBit(e, 26);
            }
            else if ((p & 8) != 0)
            {
                SetHwConfigBit(e, 25);
            }

            if ((p & 32) != 0)
            {
                SetHwConfigBit(e, 27);
            }

            if ((p & 64) != 0)
            {
                SetHwConfigBit(e, 28);
            }

            // Bit 32 lands in the second 32-bit word of the bit array. It is set when either of
            // two SMI tokens is present.
            if (IsSmiTokenPresent((CAcpiWmi*)*(int*)((nint)e + 8), 507) != 0 || IsSmiTokenPresent((CAcpiWmi*)*(int*)((nint)e + 8), 506) != 0)
            {
                SetHwConfigBit(e, 32);
            }
        }
    }
    /// <summary>
    /// Bits live in an array of 32-bit words starting at offset 12, so indexes 0 to 511 span 16
    /// words and any index of 512 or more returns 0. C# masks an int shift count to its low 5 bits,
    /// so 1 &lt;&lt; p tests bit p % 32. For example, p = 40 reads the word at offset 12 + 4 = 16
    /// with mask 1 &lt;&lt; 8.
    /// </summary>
    internal unsafe static int IsHwConfigBitSet(CHWConfig* e, ushort p)
    {
        int r;
        if (p >= 512)
        {
            r = 0;
        }
        else if ((*(int*)((nint)e + 12 + (p >> 5) * 4) & 1 << p) != 0)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        return r;
    }
    /// <summary>
    /// The inverse of IsHwConfigBitSet. Indexes of 512 or more therefore report clear, returning 1.
    /// </summary>
    internal unsafe static int IsHwConfigBitClear(CHWConfig* e, ushort p)
    {
        int t;
        if (IsHwConfigBitSet(e, p) == 0)
        {
            t = 1;
        }
        else
        {
            t = 0;
        }

        int r = t;
        return r;
    }
    internal unsafe static int GetHwConfigCount(CHWConfig* e)
    {
        int p = *(int*)((nint)e + 76);
        return p;
    }
    /// <summary>
    /// Entries are 80 bytes apart, starting at offset 80, with the count at offset 76. For example,
    /// p = 2 reads offset 240. An index at or past the count returns 1 instead of reading.
    /// </summary>
    internal unsafe static int GetHwConfigEntry(CHWConfig* e, int p)
    {
        int r;
        if (p >= *(int*)((nint)e + 76))
        {
            r = 1;
        }
        else
        {
            r = *(int*)((nint)e + 80 + p * 80);
        }

        return r;
    }
    /// <summary>
    /// Unmaps the view at offset 4 before closing the handle at offset 0, so the view is gone
    /// before the mapping handle that backs it. A zero field is skipped.
    /// </summary>
    internal unsafe static void ReleaseHwConfigHandles(CHWConfig* e)
    {
        if (0 != *(int*)((nint)e + 4))
        {
            UnmapViewOfFile((void*)*(int*)((nint)e + 4));
        }

        if (0 != *(int*)e)
        {
            CloseHandle((void*)*(int*)e);
        }
    }
    /// <summary>
    /// Offset 0 receives the HRESULT and offset 4 a flag saying whether CoUninitialize is still
    /// owed. If CoInitializeEx fails, the flag is cleared. If CoInitializeSecurity returns anything
    /// other than success or one tolerated code, COM is uninitialized again, offset 0 is
    /// overwritten with a fixed negative failure HRESULT, and the flag is cleared, so callers must
    /// check offset 0 before using COM.
    /// </summary>
    internal unsafe static CCoInitialize* InitializeComApartment(CCoInitialize* e)
    {
        *(int*)((nint)e + 4) = 1;
        *(int*)e = CoInitializeEx(null, 6u);
        if (*(int*)e < 0)
        {
            *(int*)((nint)e + 4) = 0;
        }
        else
        {
            int p = CoInitializeSecurity(null, -1, null, null, 2u, 2u, null, 0u, null);
            if (p != 0 && p != -2147417831)
            {
                *(int*)e = -2147467259;
                CoUninitialize();
                *(int*)((nint)e + 4) = 0;
            }
        }

        return e;
    }
    /// <summary>
    /// Calls CoUninitialize only when the flag is exactly 1, then clears it. A second call
    /// therefore does nothing, and this balances InitializeComApartment only when that call
    /// succeeded.
    /// </summary>
    internal unsafe static void UninitializeComApartment(CCoInitialize* e)
    {
        if (*(int*)((nint)e + 4) == 1)
        {
            CoUninitialize();
            *(int*)((nint)e + 4) = 0;
        }
    }
    internal unsafe static void ReleaseClassObjectPtr(NativeCore.ClassObjectPtr* e)
    {
        ReleaseClassObject((NativeCore.ClassObjectPtrBase*)e);
    }
    internal unsafe static void ReleaseServicesPtr(NativeCore.ServicesPtr* e)
    {
        ReleaseServices((NativeCore.ServicesPtrBase*)e);
    }
    /// <summary>
    /// Scalar deleting destructor for the config. Cleanup always runs, and bit 0 of p decides
    /// whether the object memory is freed. The returned pointer may already be freed.
    /// </summary>
    internal unsafe static void* DeleteHwConfig(CHWConfig* e, uint p)
    {
        CloseHwConfig(e);
        if ((p & 1) != 0)
        {
            delete(e);
        }

        void* r = e;
        return r;
    }
    internal unsafe static void ReleaseClassObjectHolder(NativeCore.ClassObjectQIPtr* e)
    {
        ReleaseClassObjectPtr((NativeCore.ClassObjectPtr*)e);
    }
    /// <summary>
    /// The order matters: the struct is zeroed and filled by BuildSmiStruct before ExecuteSmi reads
    /// it. ulExtraBufLen is passed only to the execute step.
    /// </summary>
    internal unsafe static int SendSmiRequest(CAcpiWmi* e, SMI_STRUCT* pSmiStruct, ushort Class, ushort Selector, uint Arg1, uint Arg2, uint Arg3, uint Arg4, uint ulExtraBufLen)
    {
        BuildSmiStruct(e, pSmiStruct, Class, Selector, Arg1, Arg2, Arg3, Arg4);
        int p = ExecuteSmi(e, pSmiStruct, ulExtraBufLen);
        return p;
    }
    /// <summary>
    /// memset clears 45 bytes first, so bytes past the written fields (offset 20 onward) start at
    /// 0. The layout is class (word at 0), selector (word at 2) and four 32-bit arguments at
    /// offsets 4, 8, 12 and 16.
    /// </summary>
    internal unsafe static void BuildSmiStruct(CAcpiWmi* e, SMI_STRUCT* pSmiStruct, ushort Class, ushort Selector, uint Arg1, uint Arg2, uint Arg3, uint Arg4)
    {
        memset(pSmiStruct, 0, 45u);
        *(ushort*)pSmiStruct = Class;
        *(ushort*)((nint)pSmiStruct + 2) = Selector;
        *(int*)((nint)pSmiStruct + 4) = (int)Arg1;
        *(int*)((nint)pSmiStruct + 8) = (int)Arg2;
        *(int*)((nint)pSmiStruct + 12) = (int)Arg3;
        *(int*)((nint)pSmiStruct + 16) = (int)Arg4;
    }
    internal unsafe static void ReleaseEnumeratorPtr(NativeCore.EnumeratorPtr* e)
    {
        ReleaseEnumerator((NativeCore.EnumeratorPtrBase*)e);
    }
    /// <summary>
    /// Linear scan of the token deque at offset 24 of the WMI object. The first record whose
    /// leading ushort equals p is returned, or null when no record matches or the deque is empty.
    /// The count is re-read on every pass.
    /// </summary>
    internal unsafe static SMI_TOKEN_ARRAY* FindSmiToken(CAcpiWmi* e, ushort p)
    {
        SMI_TOKEN_ARRAY* t = null;
        SMI_TOKEN_ARRAY* ar = null;
        for (uint r = 0; r < GetSmiTokenCount((NativeHelpers.TokenDeque*)((nint)e + 24)); r++)
        {
            t = GetSmiTokenAt((NativeHelpers.TokenDeque*)((nint)e + 24), r);
            if (*(ushort*)t == p)
            {
                ar = t;
                break;
            }
        }

        return ar;
    }
    internal unsafe static int HasSmiToken(CAcpiWmi* e, ushort tokenID)
    {
        int r;
        if (FindSmiToken(e, tokenID) != null)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        int p = r;
        return p;
    }
    /// <summary>
    /// The element count is the int at offset 28 of the deque.
    /// </summary>
    internal unsafe static uint GetSmiTokenCount(NativeHelpers.TokenDeque* e)
    {
        uint p = (uint)*(int*)((nint)e + 28);
        return p;
    }
    internal unsafe static NativeCore.ClassObjectPtr* ConstructClassObjectPtr(NativeCore.ClassObjectPtr* e)
    {
        InitClassObjectPtr((NativeCore.ClassObjectPtrBase*)e);
        return e;
    }
    /// <summary>
    /// AssignComPtr runs only when the new pointer differs from the stored one. Assigning the same
    /// pointer just returns it, so no release or reference change happens on self-assignment.
    /// </summary>
    internal unsafe static IWbemClassObject* AssignClassObject(NativeCore.ClassObjectPtr* e, IWbemClassObject* lp)
    {
        IWbemClassObject* p;
        if (ClassObjectDiffers((NativeCore.ClassObjectPtrBase*)e, lp))
        {
            p = (IWbemClassObject*)AssignComPtr((IUnknown**)e, (IUnknown*)lp);
        }
        else
        {
            p = GetClassObject((NativeCore.ClassObjectPtrBase*)e);
        }

        return p;
    }
    /// <summary>
    /// The smart pointer's first 32-bit field is the raw interface pointer, and the accessors below
    /// return it or its address.
    /// </summary>
    internal unsafe static IWbemClassObject* GetClassObject(NativeCore.ClassObjectPtrBase* e)
    {
        IWbemClassObject* p = (IWbemClassObject*)*(int*)e;
        return p;
    }
    internal unsafe static IWbemClassObject** GetClassObjectAddress(NativeCore.ClassObjectPtrBase* e)
    {
        IWbemClassObject** p = (IWbemClassObject**)e;
        return p;
    }
    internal unsafe static NativeCore.ClassObjectNoAddRef* GetClassObjectMember(NativeCore.ClassObjectPtrBase* e)
    {
        NativeCore.ClassObjectNoAddRef* p = (NativeCore.ClassObjectNoAddRef*)*(int*)e;
        return p;
    }
    /// <summary>
    /// Plain pointer identity on the stored 32-bit value. Equal pointers give true, and no COM
    /// identity query is made.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassObjectEquals(NativeCore.ClassObjectPtrBase* e, IWbemClassObject* pT)
    {
        int r;
        if (*(int*)e == (nint)pT)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    internal unsafe static NativeCore.ServicesPtr* ConstructServicesPtr(NativeCore.ServicesPtr* e)
    {
        InitServicesPtr((NativeCore.ServicesPtrBase*)e);
        return e;
    }
    /// <summary>
    /// Same self-assignment guard as AssignClassObject: AssignComPtr runs only for a different
    /// pointer.
    /// </summary>
    internal unsafe static IWbemServices* AssignServices(NativeCore.ServicesPtr* e, IWbemServices* lp)
    {
        IWbemServices* p;
        if (ServicesDiffer((NativeCore.ServicesPtrBase*)e, lp))
        {
            p = (IWbemServices*)AssignComPtr((IUnknown**)e, (IUnknown*)lp);
        }
        else
        {
            p = GetServices((NativeCore.ServicesPtrBase*)e);
        }

        return p;
    }
    internal unsafe static IWbemServices* GetServices(NativeCore.ServicesPtrBase* e)
    {
        IWbemServices* p = (IWbemServices*)*(int*)e;
        return p;
    }
    internal unsafe static IWbemServices** GetServicesAddress(NativeCore.ServicesPtrBase* e)
    {
        IWbemServices** p = (IWbemServices**)e;
        return p;
    }
    internal unsafe static NativeCore.ServicesNoAddRef* GetServicesMember(NativeCore.ServicesPtrBase* e)
    {
        NativeCore.ServicesNoAddRef* p = (NativeCore.ServicesNoAddRef*)*(int*)e;
        return p;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ServicesDiffer(NativeCore.ServicesPtrBase* e, IWbemServices* pT)
    {
        int r;
        if (!ServicesEquals(e, pT))
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    internal unsafe static NativeCore.EnumeratorPtr* ConstructEnumeratorPtr(NativeCore.EnumeratorPtr* e)
    {
        InitEnumeratorPtr((NativeCore.EnumeratorPtrBase*)e);
        return e;
    }
    internal unsafe static IEnumWbemClassObject** GetEnumeratorAddress(NativeCore.EnumeratorPtrBase* e)
    {
        IEnumWbemClassObject** p = (IEnumWbemClassObject**)e;
        return p;
    }
    internal unsafe static NativeCore.EnumeratorNoAddRef* GetEnumeratorMember(NativeCore.EnumeratorPtrBase* e)
    {
        NativeCore.EnumeratorNoAddRef* p = (NativeCore.EnumeratorNoAddRef*)*(int*)e;
        return p;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EnumeratorDiffers(NativeCore.EnumeratorPtrBase* e, IEnumWbemClassObject* pT)
    {
        int r;
        if (!EnumeratorEquals(e, pT))
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    /// <summary>
    /// Builds an iterator at the deque's first-element offset (the int at offset 24) and writes it
    /// into caller storage p, which is then returned.
    /// </summary>
    internal unsafe static NativeHelpers.TokenIterator* GetTokenIteratorBegin(NativeHelpers.TokenDeque* e, NativeHelpers.TokenIterator* p)
    {
        ConstructTokenIterator(p, (uint)*(int*)((nint)e + 24), (NativeHelpers._Container_base_aux*)e);
        NativeHelpers.TokenIterator* r = p;
        return r;
    }
    /// <summary>
    /// Sets the raw pointer to 0. Callers rely on this before any assignment, because AssignComPtr
    /// works on the old value.
    /// </summary>
    internal unsafe static NativeCore.ClassObjectPtrBase* InitClassObjectPtr(NativeCore.ClassObjectPtrBase* e)
    {
        *(int*)e = 0;
        return e;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassObjectDiffers(NativeCore.ClassObjectPtrBase* e, IWbemClassObject* pT)
    {
        int r;
        if (!ClassObjectEquals(e, pT))
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    internal unsafe static NativeCore.ServicesPtrBase* InitServicesPtr(NativeCore.ServicesPtrBase* e)
    {
        *(int*)e = 0;
        return e;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ServicesEquals(NativeCore.ServicesPtrBase* e, IWbemServices* pT)
    {
        int r;
        if (*(int*)e == (nint)pT)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    internal unsafe static NativeCore.EnumeratorPtrBase* InitEnumeratorPtr(NativeCore.EnumeratorPtrBase* e)
    {
        *(int*)e = 0;
        return e;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EnumeratorEquals(NativeCore.EnumeratorPtrBase* e, IEnumWbemClassObject* pT)
    {
        int r;
        if (*(int*)e == (nint)pT)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    /// <summary>
    /// Forwards to the base iterator, which resolves the stored offset to the token record.
    /// </summary>
    internal unsafe static SMI_TOKEN_ARRAY* DereferenceTokenIterator(NativeHelpers.TokenIterator* e)
    {
        SMI_TOKEN_ARRAY* p = DereferenceTokenIteratorBase((NativeHelpers.TokenConstIterator*)e);
        return p;
    }
    internal unsafe static NativeHelpers.TokenIterator* ConstructTokenIterator(NativeHelpers.TokenIterator* e, uint _Off, NativeHelpers._Container_base_aux* _Pdeque)
    {
        ConstructTokenIteratorBase((NativeHelpers.TokenConstIterator*)e, _Off, _Pdeque);
        return e;
    }
    internal unsafe static NativeHelpers.TokenIterator* AdvanceTokenIterator(NativeHelpers.TokenIterator* e, int _Off)
    {
        AdvanceTokenIteratorBase((NativeHelpers.TokenConstIterator*)e, _Off);
        NativeHelpers.TokenIterator* p = e;
        return p;
    }
    /// <summary>
    /// Valid offsets lie from the deque's first offset (the int at +24) to first plus size (+24 and
    /// +28), and the end position is allowed. For example, first = 3 and size = 5 allow 3 to 8. A
    /// null container or an offset outside that range goes to the invalid-parameter handler before
    /// the iterator adopts the container and stores the offset at +4.
    /// </summary>
    internal unsafe static NativeHelpers.TokenConstIterator* ConstructTokenIteratorBase(NativeHelpers.TokenConstIterator* e, uint _Off, NativeHelpers._Container_base_aux* _Pdeque)
    {
        InitTokenIterator((NativeHelpers.TokenIteratorBase*)e);
        if (_Pdeque == null || (uint)(*(int*)((nint)_Pdeque + 24)) > _Off || _Off > (uint)(*(int*)((nint)_Pdeque + 24) + *(int*)((nint)_Pdeque + 28)))
        {
            _invalid_parameter_noinfo();
        }

        AdoptContainer((NativeHelpers._Iterator_base_aux*)e, _Pdeque);
        *(int*)((nint)e + 4) = (int)_Off;
        return e;
    }
    /// <summary>
    /// The iterator must already be attached to a container. The new offset, old plus _Off, must
    /// stay within first to first plus size, compared as unsigned. Only then is it written back.
    /// </summary>
    internal unsafe static NativeHelpers.TokenConstIterator* AdvanceTokenIteratorBase(NativeHelpers.TokenConstIterator* e, int _Off)
    {
        if (!HasContainer((NativeHelpers._Iterator_base_aux*)e))
        {
            _invalid_parameter_noinfo();
        }

        if ((uint)(*(int*)((nint)e + 4) + _Off) > (uint)(*(int*)((nint)GetIteratorContainer((NativeHelpers._Iterator_base_aux*)e) + 24) + *(int*)((nint)GetIteratorContainer((NativeHelpers._Iterator_base_aux*)e) + 28)) || (uint)(*(int*)((nint)e + 4) + _Off) < (uint)(*(int*)((nint)GetIteratorContainer((NativeHelpers._Iterator_base_aux*)e) + 24)))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)((nint)e + 4) = *(int*)((nint)e + 4) + _Off;
        NativeHelpers.TokenConstIterator* p = e;
        return p;
    }
    internal unsafe static NativeHelpers.TokenIteratorBase* InitTokenIterator(NativeHelpers.TokenIteratorBase* e)
    {
        InitIteratorBase((NativeHelpers.RanIteratorBase*)e);
        return e;
    }
    internal unsafe static NativeHelpers.RanIteratorBase* InitIteratorBase(NativeHelpers.RanIteratorBase* e)
    {
        ResetIteratorBase((NativeHelpers._Iterator_base_aux*)e);
        return e;
    }
    /// <summary>
    /// Clears the container link. HasContainer reports false until AdoptContainer runs.
    /// </summary>
    internal unsafe static NativeHelpers._Iterator_base_aux* ResetIteratorBase(NativeHelpers._Iterator_base_aux* e)
    {
        *(int*)e = 0;
        return e;
    }
    /// <summary>
    /// Copies the container's first int, its auxiliary link, into the iterator. The iterator does
    /// not hold the container's own address.
    /// </summary>
    internal unsafe static void AdoptContainer(NativeHelpers._Iterator_base_aux* e, NativeHelpers._Container_base_aux* _Pcont)
    {
        *(int*)e = *(int*)_Pcont;
    }
    internal unsafe static NativeHelpers._Container_base_aux* GetAuxContainer(NativeHelpers._Aux_cont* e)
    {
        NativeHelpers._Container_base_aux* p = (NativeHelpers._Container_base_aux*)*(int*)e;
        return p;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool HasContainer(NativeHelpers._Iterator_base_aux* e)
    {
        int r;
        if (*(int*)e != 0)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    /// <summary>
    /// A null source gives a null BSTR. Otherwise the string is copied with SysAllocString, and a
    /// null result throws through ThrowIfComFailed's memory path, so a returned object with a
    /// non-null source always holds a string.
    /// </summary>
    internal unsafe static NativeCore.CComBSTR* ConstructBstr(NativeCore.CComBSTR* e, char* pSrc)
    {
        if (pSrc == null)
        {
            *(int*)e = 0;
        }
        else
        {
            *(int*)e = (int)SysAllocString(pSrc);
            if (IsBstrNull(e))
            {
                ThrowIfComFailed(-2147024882);
            }
        }

        NativeCore.CComBSTR* p = e;
        return p;
    }
    internal unsafe static int ClearVariant(NativeCore.CComVariant* e)
    {
        int p = VariantClear((tagVARIANT*)e);
        return p;
    }
    /// <summary>
    /// Clears the variant, freeing any resource it owns. The HRESULT from VariantClear is discarded
    /// here.
    /// </summary>
    internal unsafe static void DestroyVariant(NativeCore.CComVariant* e)
    {
        ClearVariant(e);
    }
    internal unsafe static NativeCore.CComVariant* ConstructVariant(NativeCore.CComVariant* e)
    {
        VariantInit((tagVARIANT*)e);
        return e;
    }
    /// <summary>
    /// Converts the narrow string with A2WBSTR (length -1) into a new BSTR. A failed conversion
    /// throws, and a null source leaves the field at 0.
    /// </summary>
    internal unsafe static NativeCore.CComBSTR* ConstructBstr(NativeCore.CComBSTR* e, sbyte* pSrc)
    {
        if (pSrc != null)
        {
            *(int*)e = (int)A2WBSTR(pSrc, -1);
            if (IsBstrNull(e))
            {
                ThrowIfComFailed(-2147024882);
            }
        }
        else
        {
            *(int*)e = 0;
        }

        NativeCore.CComBSTR* p = e;
        return p;
    }
    /// <summary>
    /// When the new pointer equals the current one, nothing is freed or copied, so self-assignment
    /// is harmless. Otherwise the old BSTR is freed before the copy. If the copy then fails, the
    /// exception leaves the just-allocated null result in the field rather than the freed pointer.
    /// </summary>
    internal unsafe static NativeCore.CComBSTR* AssignBstr(NativeCore.CComBSTR* e, char* pSrc)
    {
        if ((nint)pSrc != *(int*)e)
        {
            SysFreeString((char*)*(int*)e);
            if (pSrc != null)
            {
                *(int*)e = (int)SysAllocString(pSrc);
                if (IsBstrNull(e))
                {
                    ThrowIfComFailed(-2147024882);
                }
            }
            else
            {
                *(int*)e = 0;
            }
        }

        NativeCore.CComBSTR* p = e;
        return p;
    }
    internal unsafe static char* GetBstr(NativeCore.CComBSTR* e)
    {
        char* p = (char*)*(int*)e;
        return p;
    }
    /// <summary>
    /// Frees the owned BSTR but leaves the field unchanged. The object must not be used afterwards.
    /// </summary>
    internal unsafe static void FreeBstr(NativeCore.CComBSTR* e)
    {
        SysFreeString((char*)*(int*)e);
    }
    internal unsafe static NativeCore.CComBSTR* ConstructBstr(NativeCore.CComBSTR* e)
    {
        *(int*)e = 0;
        return e;
    }
    internal unsafe static void FreeMemory(void* p)
    {
        free(p);
    }
    internal unsafe static NativeCore._ATL_SAFE_ALLOCA_IMPL.SafeAllocaHeader* InitSafeAllocaHeader(NativeCore._ATL_SAFE_ALLOCA_IMPL.SafeAllocaHeader* e)
    {
        *(int*)e = 0;
        return e;
    }
    /// <summary>
    /// Returns a fixed data-version value of 3. GetString reads it but does not use it.
    /// </summary>
    internal static uint GetBiosDataVersion()
    {
        uint e = 3u;
        return e;
    }
    /// <summary>
    /// Resets the six string fields at offsets 0 to 20 to emptyString and zeroes the numeric
    /// fields: the short at 24, the byte at 26, the four shorts at 28 to 34, and the short at 36.
    /// The Parse methods fill only some of these, so calling this first keeps unparsed fields
    /// defined.
    /// </summary>
    internal unsafe static void InitBiosData(BIOSDATA* l_BiosData)
    {
        AssignSharedHandle((NativeCore.SharedHandle*)l_BiosData, emptyString);
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)l_BiosData + 4), emptyString);
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)l_BiosData + 8), emptyString);
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)l_BiosData + 16), emptyString);
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)l_BiosData + 12), emptyString);
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)l_BiosData + 20), emptyString);
        *(short*)((nint)l_BiosData + 24) = 0;
        *(sbyte*)((nint)l_BiosData + 26) = 0;
        *(short*)((nint)l_BiosData + 36) = 0;
        for (int e = 0; e < 4; e++)
        {
            *(short*)((nint)l_BiosData + 28 + e * 2) = 0;
        }
    }
    /// <summary>
    /// Walks an SMBIOS structure: byte 1 holds the formatted-area length, and the null-terminated
    /// strings follow it, numbered from 1. For example, with length 0x18 and StringNum 2, it skips
    /// to offset 0x18, steps over the first string and its terminator, and returns a pointer to the
    /// second string. StringNum 0, or a number past the last string (the walk stops at an empty
    /// string), returns emptyString.
    /// </summary>
    internal unsafe static sbyte* GetString(byte* Buffer, uint StringNum)
    {
        uint e;
        sbyte* p, r;
        uint t = GetBiosDataVersion();
        p = emptyString;
        Buffer = (byte*)((nint)Buffer + (*(byte*)((nint)Buffer + 1) & 255));
        for (e = 1u; e <= StringNum && *Buffer != 0; e++)
        {
            if (e == StringNum)
            {
                p = (sbyte*)Buffer;
                break;
            }

            while (*Buffer != 0)
            {
                Buffer = (byte*)((nint)Buffer + 1);
            }

            Buffer = (byte*)((nint)Buffer + 1);
        }

        r = p;
        return r;
    }
    /// <summary>
    /// Reads one of four words starting at offset 8. Any index of 4 or more returns 0.
    /// </summary>
    internal unsafe static ushort GetParserWord(CSMBIOSParser* e, int p)
    {
        ushort r;
        if (p >= 4)
        {
            r = 0;
        }
        else
        {
            r = *(ushort*)((nint)e + 8 + p * 2);
        }

        return r;
    }
    /// <summary>
    /// Always returns 13, whatever parser is passed.
    /// </summary>
    internal unsafe static int GetParserSectionCount(CSMBIOSParser* e)
    {
        int p = 13;
        return p;
    }
    /// <summary>
    /// Maps the string indexes in the BIOS structure to record fields: the byte at 8 goes to field
    /// 4, the byte at 5 to field 8, and the byte at 4 to field 0. A zero index leaves the empty
    /// string.
    /// </summary>
    internal unsafe static void ParseBiosInfo(CSMBIOSParser* e, byte* p, BIOSDATA* r)
    {
        BIOSInfo* t = (BIOSInfo*)p;
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)r + 4), GetString(p, *(byte*)((nint)t + 8)));
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)r + 8), GetString(p, *(byte*)((nint)t + 5)));
        AssignSharedHandle((NativeCore.SharedHandle*)r, GetString(p, *(byte*)((nint)t + 4)));
    }
    /// <summary>
    /// The string indexes at bytes 4 and 5 fill record fields 12 and 16.
    /// </summary>
    internal unsafe static void ParseSystemInfo(CSMBIOSParser* e, byte* p, BIOSDATA* r)
    {
        SystemSM* t = (SystemSM*)p;
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)r + 12), GetString(p, *(byte*)((nint)t + 4)));
        AssignSharedHandle((NativeCore.SharedHandle*)((nint)r + 16), GetString(p, *(byte*)((nint)t + 5)));
    }
    /// <summary>
    /// Copies four words from offset 4 of the structure into the record's shorts at 28 to 34.
    /// </summary>
    internal unsafe static void ParseMiscBiosFlags(CSMBIOSParser* e, byte* p, BIOSDATA* r)
    {
        MISC_BIOS_FLAGS* ar = (MISC_BIOS_FLAGS*)p;
        for (int t = 0; t < 4; t++)
        {
            *(ushort*)((nint)r + 28 + t * 2) = *(ushort*)((nint)ar + 4 + t * 2);
        }
    }
    /// <summary>
    /// Takes the byte at offset 6 as the revision. The value 254 means the real value is in the
    /// word at offset 8, so that word replaces it.
    /// </summary>
    internal unsafe static void ParseRevisions(CSMBIOSParser* e, byte* p, BIOSDATA* r)
    {
        REVS* t = (REVS*)p;
        *(short*)((nint)r + 36) = *(byte*)((nint)t + 6);
        if (*(ushort*)((nint)r + 36) == 254)
        {
            *(ushort*)((nint)r + 36) = *(ushort*)((nint)t + 8);
        }
    }
    /// <summary>
    /// Scans 6-byte token records from r up to, but not including, t, stopping at an id of 65535.
    /// Only the first record whose id equals p is added to the deque at offset 20 of the parser,
    /// and the walk then stops. A match that lies after the 65535 record or at t is not found.
    /// </summary>
    internal unsafe static void CollectSmiTokens(CSMBIOSParser* e, ushort p, SMI_TOKEN_ARRAY* r, SMI_TOKEN_ARRAY* t)
    {
        int ar = 0;
        while (*(ushort*)r != 65535 && r < t && ar == 0)
        {
            if (*(ushort*)r == p)
            {
                ar = 1;
                AddSmiToken((NativeHelpers.TokenDeque*)((nint)e + 20), r);
                break;
            }

            r = (SMI_TOKEN_ARRAY*)((nint)r + 6);
        }
    }
    internal unsafe static void DestroyTokenDeque(NativeHelpers.TokenDeque* e)
    {
        TidyTokenDeque(e);
    }
    internal unsafe static void DestroyTokenDequeValue(NativeHelpers.TokenDequeValue* e)
    {
        DestroyTokenDequeBase((NativeHelpers.TokenDequeBase*)e);
    }
    internal unsafe static void DestroyTokenDequeBase(NativeHelpers.TokenDequeBase* e)
    {
        DestroyTokenDequeStorage((NativeHelpers.TokenDequeStorage*)e);
    }
    internal unsafe static NativeHelpers.ObjectHandle* ConstructObjectHandle(NativeHelpers.ObjectHandle* e)
    {
        return e;
    }
    [SpecialName]
    internal unsafe static NativeHelpers.ObjectHandle* CopyObjectHandle(NativeHelpers.ObjectHandle* e, NativeHelpers.ObjectHandle* p)
    {
        return e;
    }
    /// <summary>
    /// Allocates raw storage for _Count token records without constructing them. ConstructToken
    /// initializes each slot afterwards.
    /// </summary>
    internal unsafe static SMI_TOKEN_ARRAY* AllocateTokens(NativeHelpers.ObjectHandle* e, uint _Count)
    {
        SMI_TOKEN_ARRAY* p = AllocateTokenArray(_Count, null);
        return p;
    }
    internal unsafe static void ConstructToken(NativeHelpers.ObjectHandle* e, SMI_TOKEN_ARRAY* _Ptr, SMI_TOKEN_ARRAY* _Val)
    {
        ConstructTokenAt(_Ptr, _Val);
    }
    /// <summary>
    /// The deque's allocator sits at offset 12. Its limit comes from GetAllocatorMaxSize, so the
    /// deque state itself does not matter.
    /// </summary>
    internal unsafe static uint GetTokenMaxSize(NativeHelpers.TokenDeque* e)
    {
        uint p = GetAllocatorMaxSize((NativeHelpers.ObjectHandle*)((nint)e + 12));
        return p;
    }
    /// <summary>
    /// Empty means the size int at offset 28 is 0, the same field GetSmiTokenCount reads.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsTokenDequeEmpty(NativeHelpers.TokenDeque* e)
    {
        int r;
        if (*(int*)((nint)e + 28) == 0)
        {
            r = 1;
        }
        else
        {
            r = 0;
        }

        bool p = r != 0;
        return p;
    }
    /// <summary>
    /// All three deallocators ignore the count and free with delete. The pointer must therefore
    /// come from the matching allocate call.
    /// </summary>
    internal unsafe static void DeallocateTokens(NativeHelpers.ObjectHandle* e, SMI_TOKEN_ARRAY* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }
    internal unsafe static void DeallocateAuxContainer(NativeHelpers.AuxAllocator* e, NativeHelpers._Aux_cont* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }
    internal unsafe static void DeallocateTokenMap(NativeHelpers.TokenPointerAllocator* e, SMI_TOKEN_ARRAY** _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }
    internal unsafe static SMI_TOKEN_ARRAY** AllocateTokenMap(NativeHelpers.TokenPointerAllocator* e, uint _Count)
    {
        SMI_TOKEN_ARRAY** p = AllocateTokenPointerArray(_Count, null);
        return p;
    }
    internal unsafe static void DestroyTokenPointer(NativeHelpers.TokenPointerAllocator* e, SMI_TOKEN_ARRAY** _Ptr)
    {
        DestroyTokenPointerAt(_Ptr);
    }
    internal unsafe static void DestroyToken(NativeHelpers.ObjectHandle* e, SMI_TOKEN_ARRAY* _Ptr)
    {
        DestroyTokenAt(_Ptr);
    }
    /// <summary>
    /// The limit is a constant: 715827882 is uint.MaxValue divided by 6, rounded down, which
    /// matches the 6-byte token stride. The branch always keeps that value, because it is above 0.
    /// </summary>
    internal unsafe static uint GetAllocatorMaxSize(NativeHelpers.ObjectHandle* e)
    {
        uint p = 715827882u;
        uint t;
        if (0u < p)
        {
            t = p;
        }
        else
        {
            t = 1u;
        }

        uint r = t;
        return r;
    }
    internal unsafe static NativeHelpers._Aux_cont* AllocateAuxContainer(NativeHelpers.AuxAllocator* e, uint _Count)
    {
        NativeHelpers._Aux_cont* p = AllocateAuxContainerArray(_Count, null);
        return p;
    }
    internal unsafe static NativeHelpers.TokenPointerAllocator* CopyPointerAllocator(NativeHelpers.TokenPointerAllocator* e, NativeHelpers.ObjectHandle* p)
    {
        return e;
    }
    internal unsafe static void DestroyTokenPointerAt(SMI_TOKEN_ARRAY** _Ptr)
    {
    }
    internal unsafe static NativeHelpers.AuxAllocator* CopyAuxAllocator(NativeHelpers.AuxAllocator* e, NativeHelpers.ObjectHandle* p)
    {
        return e;
    }
    internal unsafe static void DestroyTokenAt(SMI_TOKEN_ARRAY* _Ptr)
    {
    }
    /// <summary>
    /// Picks the unchanged-base overload through a tag value, which simply reads the raw pointer
    /// stored behind _It.
    /// </summary>
    internal unsafe static SMI_TOKEN_ARRAY** UncheckedBase(SMI_TOKEN_ARRAY*** _It)
    {
        SMI_TOKEN_ARRAY** e;
        NativeHelpers._Unchanged_checked_iterator_base_type_tag p = default;
        e = UncheckedBase(_It, p);
        return e;
    }
    internal unsafe static NativeHelpers._Scalar_ptr_iterator_tag GetPointerIteratorCategory(SMI_TOKEN_ARRAY*** e, SMI_TOKEN_ARRAY*** p)
    {
        NativeHelpers._Scalar_ptr_iterator_tag r, t = default;
        r = t;
        return r;
    }
    /// <summary>
    /// The element count is the byte distance divided by 4, one 32-bit pointer each. For example, 3
    /// pointers are 12 bytes, and the return value is _Dest + 12, one past the last copied slot.
    /// memmove_s tolerates overlapping ranges and is skipped for an empty range.
    /// </summary>
    internal unsafe static SMI_TOKEN_ARRAY** CopyTokenPointers(SMI_TOKEN_ARRAY** _First, SMI_TOKEN_ARRAY** _Last, SMI_TOKEN_ARRAY** _Dest, NativeHelpers.TokenPointerAllocator* __unnamed003, NativeHelpers._Scalar_ptr_iterator_tag __unnamed004, NativeHelpers._Range_checked_iterator_tag __unnamed005)
    {
        uint e = (uint)(int)((nint)_Last - (nint)_First >> 2);
        SMI_TOKEN_ARRAY** p;
        SMI_TOKEN_ARRAY** r = (SMI_TOKEN_ARRAY**)((nint)_Dest + (int)(e * 4u));
        if (e > 0u)
        {
            memmove_s(_Dest, e * 4u, _First, e * 4u);
        }

        p = r;
        return p;
    }
    internal unsafe static void FillTokenPointersChecked(SMI_TOKEN_ARRAY** _First, uint _Count, SMI_TOKEN_ARRAY** _Val, NativeHelpers.TokenPointerAllocator* __unnamed003, NativeHelpers._Scalar_ptr_iterator_tag __unnamed004, NativeHelpers._Range_checked_iterator_tag __unnamed005)
    {
        FillTokenPointers(_First, _Count, _Val);
    }
    internal unsafe static void DestroyTokenPointerRange(SMI_TOKEN_ARRAY** _First, SMI_TOKEN_ARRAY** _Last, NativeHelpers.TokenPointerAllocator* _Al, NativeHelpers._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    internal unsafe static SMI_TOKEN_ARRAY** UncheckedBase(SMI_TOKEN_ARRAY*** _It, NativeHelpers._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        SMI_TOKEN_ARRAY** e = (SMI_TOKEN_ARRAY**)*(int*)_It;
        return e;
    }
    internal unsafe static NativeHelpers.random_access_iterator_tag* GetIteratorCategory(NativeHelpers.random_access_iterator_tag* e, SMI_TOKEN_ARRAY*** p)
    {
        NativeHelpers.random_access_iterator_tag* r = e;
        return r;
    }
    /// <summary>
    /// Writes the same 32-bit pointer value *_Val into each of _Count consecutive slots. A count of
    /// 0 writes nothing.
    /// </summary>
    internal unsafe static void FillTokenPointersRange(SMI_TOKEN_ARRAY** _First, uint _Count, SMI_TOKEN_ARRAY** _Val, NativeHelpers._Range_checked_iterator_tag __unnamed003)
    {
        while (0u < _Count)
        {
            *(int*)_First = *(int*)_Val;
            _Count = _Count - 1u;
            _First = (SMI_TOKEN_ARRAY**)((nint)_First + 4);
        }
    }
    /// <summary>
    /// Stores the container's address in the first int. GetAuxContainer reads it back.
    /// </summary>
    internal unsafe static NativeHelpers._Aux_cont* ConstructAuxContainer(NativeHelpers._Aux_cont* e, NativeHelpers._Container_base_aux* _Pcont)
    {
        *(int*)e = (int)_Pcont;
        return e;
    }
    internal unsafe static void delete(void* e, void* p)
    {
    }
    /// <summary>
    /// Placement form: no memory is allocated, and the caller's address is returned so a
    /// constructor can run in place. The two-argument delete above is its matching no-op.
    /// </summary>
    internal unsafe static void* @new(uint __unnamed000, void* _Where)
    {
        void* e = _Where;
        return e;
    }
    internal unsafe static NativeHelpers._Container_base_aux* ConstructContainerBase(NativeHelpers._Container_base_aux* e)
    {
        return e;
    }
    internal unsafe static void DestroyContainerBase(NativeHelpers._Container_base_aux* e)
    {
    }
    /// <summary>
    /// Returns 0 for the system id without reading the controller.
    /// </summary>
    internal unsafe static ushort GetWirelessSystemId(CWirelessCtrlBIOS* e)
    {
        ushort p = 0;
        return p;
    }
    /// <summary>
    /// Returns 1 regardless of token, power source or controller. The next two methods likewise
    /// return 1 without touching their arguments.
    /// </summary>
    internal unsafe static int AssertWirelessToken(CWirelessCtrlBIOS* e, ushort tokenID, int bIsAC)
    {
        int p;
        int r = 1;
        p = r;
        return p;
    }
    internal unsafe static int IsWirelessTokenAsserted(CWirelessCtrlBIOS* e, ushort lVal)
    {
        int p;
        int r = 1;
        p = r;
        return p;
    }
    internal unsafe static int PerformWirelessSmi(CWirelessCtrlBIOS* e, void* pSmiStruct, uint ulExtraBufLen)
    {
        int p;
        int r = 1;
        p = r;
        return p;
    }
    internal unsafe static void FreeWirelessInstance(IWirelessCtrlBios* instance)
    {
        delete(instance);
    }
    /// <summary>
    /// Creates a GCHandle with a null target and stores it as a 32-bit int. SetWirelessTarget or
    /// AssignWirelessHandle later points it at an object, and FreeWirelessHandle must eventually
    /// release it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static WirelessHandle* AllocWirelessHandle(WirelessHandle* e)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)p;
        return e;
    }
    /// <summary>
    /// Changes the target of the existing handle in place. The handle value stored in the struct
    /// stays the same, so native copies of the int remain valid.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static WirelessHandle* SetWirelessTarget(WirelessHandle* e, hpCASL.ChpCaslWireless t)
    {
        WirelessHandle* p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle ar = (GCHandle)r;
        ar.Target = t;
        p = e;
        return p;
    }
    internal unsafe static hpCASL.ChpCaslWireless GetWirelessTarget(WirelessHandle* e)
    {
        hpCASL.ChpCaslWireless p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (hpCASL.ChpCaslWireless)t.Target;
        return p;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static EventsHandle* AllocEventsHandle(EventsHandle* e)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)p;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static EventsHandle* SetEventsTarget(EventsHandle* e, hpCASL.ChpCaslEvents t)
    {
        EventsHandle* p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle ar = (GCHandle)r;
        ar.Target = t;
        p = e;
        return p;
    }
    internal unsafe static hpCASL.ChpCaslEvents GetEventsTarget(EventsHandle* e)
    {
        hpCASL.ChpCaslEvents p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle t = (GCHandle)r;
        p = (hpCASL.ChpCaslEvents)t.Target;
        return p;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static CaslHandlerHandle* AllocCaslHandlerHandle(CaslHandlerHandle* e)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)p;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static CaslHandlerHandle* SetCaslHandlerTarget(CaslHandlerHandle* e, MyCASLEventHandler t)
    {
        CaslHandlerHandle* p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle ar = (GCHandle)r;
        ar.Target = t;
        p = e;
        return p;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ManagementHandle* AllocManagementHandle(ManagementHandle* e)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)p;
        return e;
    }
    /// <summary>
    /// Allocates the handle already pointing at the delegate, so no separate SetManagementTarget
    /// call is needed.
    /// </summary>
    internal unsafe static ManagementHandle* AllocManagementHandle(ManagementHandle* e, System.Management.EventArrivedEventHandler t)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(t);
        *(int*)e = (int)p;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ManagementHandle* SetManagementTarget(ManagementHandle* e, System.Management.EventArrivedEventHandler t)
    {
        ManagementHandle* p;
        IntPtr r = new IntPtr(*(int*)e);
        GCHandle ar = (GCHandle)r;
        ar.Target = t;
        p = e;
        return p;
    }
    /// <summary>
    /// The first field records whether this image is a module DLL and the second its instance
    /// handle. InternalDllMain is called with reason 1 only in the DLL case, and EndPostDllMain
    /// later uses the same flag and handle to send reason 0, so the two calls always pair up.
    /// </summary>
    internal unsafe static PostDllMain* StartPostDllMain(PostDllMain* e)
    {
        *(int*)e = 0;
        *(int*)e = AfxIsModuleDll();
        HINSTANCE__* p = AfxGetInstanceHandleHelper();
        *(int*)((nint)e + 4) = (int)p;
        if (*(int*)e != 0)
        {
            InternalDllMain(p, 1u, null);
        }

        return e;
    }
    internal unsafe static void EndPostDllMain(PostDllMain* e)
    {
        if (*(int*)e != 0)
        {
            InternalDllMain((HINSTANCE__*)*(int*)((nint)e + 4), 0u, null);
        }
    }
    internal unsafe static PostRawDllMain* ConstructPostRawDllMain(PostRawDllMain* e)
    {
        RawDllMain(null, 1u, null);
        return e;
    }
    /// <summary>
    /// Runs RawDllMain with reason 1 now and registers DetachRawDllMain with _atexit_m, so reason 0
    /// is sent during module exit.
    /// </summary>
    internal unsafe static void AttachRawDllMain()
    {
        RawDllMain(null, 1u, null);
        _atexit_m(&DetachRawDllMain);
    }
    internal unsafe static void DetachRawDllMain()
    {
        RawDllMain(null, 0u, null);
    }
    /// <summary>
    /// Returns true when the dllmain reason is unset (-1), or when the vcclrit reason is set.
    /// Otherwise it returns true only while the dllmain reason is neither 1 nor 0. For example,
    /// with the dllmain reason at 1 and the vcclrit reason unset, the result is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeInitializationSafe()
    {
        int p;
        if (__native_dllmain_reason == unchecked((uint)-1))
        {
            p = 0;
        }
        else
        {
            p = 1;
        }

        if ((byte)p == 0)
        {
            return true;
        }

        int r;
        if (__native_vcclrit_reason == unchecked((uint)-1))
        {
            r = 0;
        }
        else
        {
            r = 1;
        }

        if ((byte)r != 0)
        {
            return true;
        }

        int e;
        if (__native_dllmain_reason != 1u && __native_dllmain_reason != 0u)
        {
            e = 1;
        }
        else
        {
            e = 0;
        }

        return (byte)e != 0;
    }
    internal unsafe static int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive((object)(int.MaxValue));
        return 0;
    }
    /// <summary>
    /// &amp;&amp; binds tighter than ||. The result is true either for process scope without
    /// process initialization, or for app-domain scope when neither the domain nor the native
    /// startup state has been initialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsRuntimeShuttingDown()
    {
        int e;
        if (IsProcessScope() && !isProcessInitialized || IsAppDomainScope() && !isDomainInitialized && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            e = 1;
        }
        else
        {
            e = 0;
        }

        return (byte)e != 0;
    }
    internal static void ResetUl()
    {
        exitCallbackRegistered = 0;
    }
    internal static void ResetUb()
    {
        exitInProgress = 0;
    }
    internal static void ResetUg()
    {
        isUnloading = false;
    }
    internal static void ResetStartupState()
    {
        startupState = CrtSupport.Progress.State.NotStarted;
    }
    internal static void ResetThreadState()
    {
        threadState = CrtSupport.Progress.State.NotStarted;
    }
    internal static void ResetUnloadState()
    {
        unloadState = CrtSupport.Progress.State.NotStarted;
    }
    internal static void ResetAppDomainState()
    {
        appDomainState = CrtSupport.Progress.State.NotStarted;
    }
    internal unsafe static void LogDefaultDomainFailure(CrtSupport.LanguageSupport* e)
    {
        SetErrorMessage((ErrorMessageHandle*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultAppDomain();
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void LogUnloadRegistrationFailure(CrtSupport.LanguageSupport* e)
    {
        SetErrorMessage((ErrorMessageHandle*)e, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(OnAppDomainUnload));
    }
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }
    /// <summary>
    /// Runs the process exit callbacks before clearing the process flag. The native runtime is shut
    /// down with _cexit only if it was initialized, and its startup state is reset then, so a later
    /// load starts from uninitialized. It always returns 0.
    /// </summary>
    internal unsafe static int RunExitCallback(void* cookie)
    {
        _exit_callback();
        isProcessInitialized = false;
        if (isNativeCrtInitialized)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            isNativeCrtInitialized = false;
        }

        isDomainInitialized = false;
        return 0;
    }
    /// <summary>
    /// Runs at most once per module, and only after an exit callback was registered, because the
    /// Exchange lets just the first caller in. The decrement happens before the app exit callbacks,
    /// and only the call that brings moduleInitCount to 0 also uninitializes the default domain.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void OnAppDomainUnload(object source, System.EventArgs arguments)
    {
        if (exitCallbackRegistered != 0 && System.Threading.Interlocked.Exchange(ref exitInProgress, 1) == 0)
        {
            bool e = System.Threading.Interlocked.Decrement(ref moduleInitCount) == 0;
            _app_exit_callback();
            if (e)
            {
                UninitializeDefaultDomain();
            }
        }
    }
    /// <summary>
    /// Undoes the increment from LoadLanguageSupport and runs the app exit callbacks,
    /// uninitializing the default domain when the count reaches 0. A failure during this cleanup is
    /// rethrown as a nested load exception that carries both the original and the cleanup
    /// exception.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void CleanupAfterFailure(CrtSupport.LanguageSupport* e, System.Exception innerException)
    {
        try
        {
            bool r = System.Threading.Interlocked.Decrement(ref moduleInitCount) == 0;
            RunAppExitCallback();
            if (r)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception p)
        {
            ThrowNestedModuleLoadException(innerException, p);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }
    /// <summary>
    /// The error message is set first so that any failure reports it. The counter increment sits in
    /// a finally block of an empty try inside a constrained region, so it cannot be interrupted
    /// partway. p then records whether the increment happened, and the catch blocks undo it only in
    /// that case before raising the module-load exception.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void LoadLanguageSupport(CrtSupport.LanguageSupport* e)
    {
        bool p = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((ErrorMessageHandle*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref moduleInitCount);
                p = true;
            }

            InitializeLanguageSupport(e);
        }
        catch (System.Exception r)
        {
            if (p)
            {
                CleanupAfterFailure(e, r);
            }

            ThrowModuleLoadException(GetErrorMessage((ErrorMessageHandle*)e), r);
        }
        catch
        {
            if (p)
            {
                CleanupAfterFailure(e, null);
            }

            ThrowModuleLoadException(GetErrorMessage((ErrorMessageHandle*)e), (System.Exception)null);
        }
    }
    /// <summary>
    /// The language-support object starts as a GCHandle with no target, which SetErrorMessage later
    /// fills with a message string.
    /// </summary>
    internal unsafe static CrtSupport.LanguageSupport* ConstructLanguageSupport(CrtSupport.LanguageSupport* e)
    {
        AllocErrorMessageHandle((ErrorMessageHandle*)e);
        return e;
    }
    internal unsafe static void DestroyLanguageSupport(CrtSupport.LanguageSupport* e)
    {
        FreeErrorMessageHandle((ErrorMessageHandle*)e);
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ErrorMessageHandle* AllocErrorMessageHandle(ErrorMessageHandle* e)
    {
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)p;
        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeErrorMessageHandle(ErrorMessageHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Free();
        *(int*)e = 0;
    }
    /// <summary>
    /// Points the handle at the new message string in place. GetErrorMessage then returns that
    /// string. Before the first call it returns null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ErrorMessageHandle* SetErrorMessage(ErrorMessageHandle* e, string t)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        r.Target = t;
        return e;
    }
    internal unsafe static string GetErrorMessage(ErrorMessageHandle* e)
    {
        IntPtr p = new IntPtr(*(int*)e);
        GCHandle r = (GCHandle)p;
        return (string)r.Target;
    }
    /// <summary>
    /// Converts the stored raw value back into a GCHandle and returns it boxed. The handle itself
    /// is returned, not its target. When nothing is stored, the result is null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ValueType GetManagedObject()
    {
        if (managedObjectHandle != null)
        {
            IntPtr e = new IntPtr(managedObjectHandle);
            return (ValueType)GCHandle.FromIntPtr(e);
        }

        return null;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLockObject()
    {
        int e;
        if (GetLockObject() == null)
        {
            e = 0;
        }
        else
        {
            e = 1;
        }

        return (byte)e != 0;
    }
    /// <summary>
    /// Creates a new lock object only when none exists, resetting the depth to 0 and clearing
    /// managedObjectHandle first. Every call then raises the depth by one. For example, two calls
    /// with no object leave the depth at 2, and two ReleaseLockDepth calls are needed before
    /// ReleaseLockObject runs.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void EnsureLockObject()
    {
        if (!HasLockObject())
        {
            object e = new object();
            managedObjectHandle = null;
            SetLockObject(e);
            lockDepth = 0;
        }

        lockDepth += 1;
    }
    /// <summary>
    /// Enters the monitor only if a lock object exists and returns whether it did. A false result
    /// means no lock is held, so the caller must not call ExitLock for it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool e = false;
        if (HasLockObject())
        {
            System.Threading.Monitor.Enter(GetLockObject());
            e = true;
        }

        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLock()
    {
        bool e = false;
        if (HasLockObject())
        {
            System.Threading.Monitor.Exit(GetLockObject());
            e = true;
        }

        return e;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AcquireLockObject()
    {
        EnsureLockObject();
        return HasLockObject();
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLockDepth()
    {
        lockDepth -= 1;
        if (lockDepth == 0)
        {
            ReleaseLockObject();
        }
    }
    /// <summary>
    /// Acquires the lock object, then allocates 128 bytes: 32 slots of 4-byte function pointers. It
    /// stores the block in encoded form with begin equal to end, meaning an empty list, and sets
    /// the capacity to 32. It returns 1 on success and 0 when no lock object was available, in
    /// which case nothing is allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool r = true;
        int p = 0;
        if (AcquireLockObject() == r)
        {
            IntPtr e = Marshal.AllocHGlobal(128);
            onExitBegin = (delegate*<void>*)_encode_pointer(e.ToPointer());
            onExitEnd = onExitBegin;
            exitListSize = 32u;
            p = 1;
        }

        return p;
    }
    /// <summary>
    /// Same setup as _initatexit_m but for the app-domain list fields. It returns 1 even when the
    /// lock object could not be acquired and the list was never allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        bool p = true;
        if (AcquireLockObject() == p)
        {
            IntPtr e = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(e.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        return 1;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtSupport.ThisModule).Module.ModuleHandle;
    }
    /// <summary>
    /// Treats the pointer value as a metadata method token, resolves it in this module's handle,
    /// and returns the resolved method's native entry point. A value that is not a method token of
    /// this module makes ResolveMethodHandle throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr e;
        RuntimeMethodHandle p;
        ModuleHandle r = GetThisModuleHandle();
        p = r.ResolveMethodHandle((int)methodToken);
        e = p.GetFunctionPointer();
        return (delegate*<void*>)e.ToPointer();
    }
}
