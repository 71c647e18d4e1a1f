/*
 * Raises RadioSwitchChanged and WiFiCatcherStart from two independent sources: a global low-level
 * keyboard hook and a WMI watcher on BIOSEvent in root/WMI. The constructor installs the hook
 * first and then starts the watcher. The keyboard path copies the native record at lParam into
 * KeyboardHookMessage and checks vkCode, scanCode and flags. The BIOS path turns the event's byte
 * payload into 16-bit words, takes the scan code from word 2 and switches on the same two codes.
 * Dispose removes the hook and stops the watcher once, guarded by _isDisposed.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PelsaTor.Common
{
    /// <summary>
    /// Hook that intercepts F12 and F10
    /// </summary>
    public class RadioSwitchHook : IDisposable
    {
        /// <summary>
        /// Sequential layout keeps the five int fields in declared order, so Marshal.PtrToStructure
        /// can copy the native hook record field for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class KeyboardHookMessage
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }


        /// <summary>
        /// Carries the lParam address as an object for HandleKeyboardHook, which takes Object and
        /// casts it back; the address is held as an int.
        /// </summary>
        private class IntegerPointerWrapper
        {
            internal int integerPointer;

            internal IntegerPointerWrapper( int intPtr )
            {
                integerPointer = intPtr;
            }
        }

        /// <summary>
        /// Static, so BIOS event handling runs one event at a time across every RadioSwitchHook
        /// instance; the keyboard path does not take this lock.
        /// </summary>
        private static readonly object _syncObject = new object();

        #region Public Events
        public event EventHandler RadioSwitchChanged;
        public event EventHandler WiFiCatcherStart;
        #endregion

        #region  Constructor & Destructor
        /// <summary>
        /// If hook registration throws Win32Exception, the constructor fails before the WMI
        /// listener is started.
        /// </summary>
        public RadioSwitchHook()
        {
            //Register hook to keyboard message
            RegisterKeyboardMessageHandler();

            //Register ACPI event
            StartListenBIOSEvent();
        }

        /// <summary>
        /// Passes false so that a failed unhook during finalization is ignored rather than thrown.
        /// </summary>
        ~RadioSwitchHook()
        {
            Dispose(false);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Cleanup all resource.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Cleanup all resource.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing once _isDisposed is set. Unhooking runs first; if it throws
            // while disposing, the watcher keeps running and _isDisposed stays false, so a later
            // call tries again.
            if (!_isDisposed)
            {
                UnregisterKeyboardMessageHandler(disposing);
                // _wmiWatcher is null when StartListenBIOSEvent failed before creating it.
                if (_wmiWatcher != null)
                {
                    _wmiWatcher.Stop();
                }
                _isDisposed = true;
            }
        }
        #endregion

        #region Sub Functions
        /// <summary>
        /// Listen WMI BIOSEvent
        /// </summary>
        private void StartListenBIOSEvent()
        {
            // Only ManagementException is caught and logged, leaving BIOS events unheard while the
            // keyboard hook still works; other exception types leave the constructor.
            try
            {
                //Get the BIOSEvent events
                ManagementScope msScope = new ManagementScope("root/WMI");
                WqlEventQuery oEventQuery = new WqlEventQuery("SELECT * FROM BIOSEvent");
                msScope.Connect();

                _wmiWatcher = new ManagementEventWatcher(msScope, oEventQuery);
                
                Console.WriteLine("Waiting for an event...");
                
                // The handler is attached before Start so no event that arrives right after
                // starting is missed.
                _wmiWatcher.EventArrived += HandleBIOSEvent;
                
                _wmiWatcher.Start();
            }
            catch(ManagementException ex)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, ex);                
            }
        }

        /// <summary>
        /// Reads the embedded Data object's Bytes, converts them to words and parses a scan code.
        /// Example: Bytes {03 00 10 00 08 00} gives words {3, 0x10, 8}, scan code 8, and
        /// RadioSwitchChanged. Any exception, including one from a payload too short for the
        /// indexes read, is logged by the catch and dropped.
        /// </summary>
        private void HandleBIOSEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                lock (_syncObject)
                {
                    ManagementBaseObject newEvent = e.NewEvent;
                    if (newEvent != null)
                    {
                        // Access the properties of the event object:
                        ManagementBaseObject managementBaseObject = newEvent["Data"] as ManagementBaseObject;
                        if (managementBaseObject != null)
                        {
                            byte[] eventData = (byte[])managementBaseObject["Bytes"];
                            if (eventData != null)
                            {
                                int[] intData = BytesToWords(eventData);
                                int? scanCode = ParseEventBuffer(intData);

                                if (scanCode.HasValue)
                                {
                                    switch (scanCode.Value)
                                    {
                                        case 0x8:
                                            //Radio Switch.
                                            if (RadioSwitchChanged != null)
                                            {
                                                RadioSwitchChanged(this, EventArgs.Empty);
                                            }
                                            break;
                                        case 0x11:
                                            if (WiFiCatcherStart != null)
                                            {
                                                WiFiCatcherStart(this, EventArgs.Empty);
                                            }
                                            break;
                                        // Only codes other than 0x8 and 0x11 reach this log; a
                                        // buffer whose word 1 is not 0x10 yields null and is
                                        // skipped without logging.
                                        default:
                                            SMTraceUtility.Info(SMTraceUtility.TraceLevel.Error,
                                                                string.Format(
                                                                    "RadioSwitchHook: Unrecognized Scan Code: {0}",
                                                                    scanCode.Value));
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception exception)
            {
                SMTraceUtility.Trace(SMTraceUtility.TraceLevel.Error, exception);
            }
        }

        /// <summary>
        /// Parse the ACPI event buffer
        /// </summary>
        /// <param name="words"></param>
        private static int? ParseEventBuffer( int[] words )
        {
            //The list of words should be at least 2 words long
            int length = words[0];
            // The whole of word 0 is taken as the list length and must be at least 2. A length of
            // 0 or 1 logs and returns null. A larger length with word 1 not equal to 0x10 returns
            // null silently. words[2] is read without checking it against the array size.
            if( 1 < length )
            {
                //Word  Bit 15-0 Bit 15-12 Bit 11-0
                //     0         Event Indicator  <Event List Length: 
                //“Initial header” word (Event List Length)>
                //     1         00               10h    (Event Type)
                //     2         Scan Code
                //...n   Other keys (optional)

                // Word 1 also needs to be checked to be 10.
                if (words[1] == 0x10)
                {
                    return words[2]; // The event type of a Scan code.
                }
            }
            else
            {
                SMTraceUtility.Info(SMTraceUtility.TraceLevel.Error, "Error of identifying BIOSEvent!");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Joins byte pairs low byte first, so bytes 0x10, 0x00 give 0x0010 and each word lies in 0
        /// to 65535. An odd trailing byte is dropped because Length / 2 truncates, and an empty
        /// array gives an empty result.
        /// </summary>
        private static int[] BytesToWords(byte[] bytes)
        {
            int[] words = new int[bytes.Length / 2];
            for (int i = 0; i < words.Length; i++)
            {
                if ((2 * i + 1) < bytes.Length)
                {
                    int word = bytes[2 * i + 1];
                    word = word << 8;
                    word |= bytes[2 * i];
                    words[i] = word;
                }
            }
            return words;
        }
        #endregion

        #region HotKey Private Functions
        /// <summary>
        /// Add a hook
        /// </summary>
        private void RegisterKeyboardMessageHandler()
        {
            // The delegate is kept in a field so it stays referenced for as long as native code
            // may call it.
            _keyboardMessageHandler = RadioSwitchHookHandler;

            //Prevent the delegate instances from being collected, which serve as call back handler
            // to other process when the delegate instances are passed into unmanaged code
            GC.KeepAlive(_keyboardMessageHandler);

            // WH_KEYBOARD_LL with thread id 0 installs a hook for all threads, using the handle of
            // the executing assembly's first module; a result of 0 means failure.
            _hKeyboardMessage = WindowsHookAPI.SetWindowsHookEx(WindowsHookAPI.WH_KEYBOARD_LL,
                                                               _keyboardMessageHandler,
                                                               (int)Marshal.GetHINSTANCE(Assembly.GetExecutingAssembly().GetModules()[0]), 0);

            if (0 == _hKeyboardMessage)
            {
                // The error code is read straight away. The unregister call then does nothing
                // because the handle is still 0.
                int errorCode = Marshal.GetLastWin32Error();
                UnregisterKeyboardMessageHandler(true);
                throw new Win32Exception(errorCode);
            }
        }

        /// <summary>
        /// Unregister a hook
        /// If not succeed and the disposing is called because of your program exit
        /// ,you can ignore this error safely. Because the OS will do the clean up.
        /// </summary>
        /// <param name="disposing"></param>
        private void UnregisterKeyboardMessageHandler(bool disposing)
        {
            // The handle is cleared before any throw, so a repeat call does not unhook again. When
            // not disposing (the finalizer path), a failed unhook is ignored.
            if (0 != _hKeyboardMessage)
            {
                int ret = WindowsHookAPI.UnhookWindowsHookEx(_hKeyboardMessage);
                _hKeyboardMessage = 0;
                if (0 == ret && disposing)
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    throw new Win32Exception(errorCode);
                }
            }
        }

        /// <summary>
        /// The point where hook handler deletegate are passed into unmanaged code
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private int RadioSwitchHookHandler(int nCode, int wParam, int lParam )
        {
            // A negative nCode must be passed on unprocessed, as the Win32 hook contract requires.
            if( nCode < 0 )
            {
                return WindowsHookAPI.CallNextHookEx(_hKeyboardMessage, nCode, wParam, lParam);
            }

            HandleKeyboardHook(new IntegerPointerWrapper(lParam));

            // Both paths return CallNextHookEx's result, so this hook never swallows a key on its
            // own.
            return WindowsHookAPI.CallNextHookEx(_hKeyboardMessage, nCode, wParam, lParam);
        }

        private void HandleKeyboardHook( Object integerPointerWrapper )
        {
            KeyboardHookMessage keyboardMessage =
                (KeyboardHookMessage)Marshal.PtrToStructure(
                    (IntPtr)((IntegerPointerWrapper)integerPointerWrapper).integerPointer, typeof(KeyboardHookMessage));

            // vkCode 0xFF gates both events. Scan code 0x8 fires regardless of flags, while 0x11
            // fires only when flags equals exactly 1, so the same scan code with any other flag
            // value is ignored.
            if(keyboardMessage.vkCode == 0xFF)
            {
                //This is F10 or F12 keyboard message
                if (keyboardMessage.scanCode == 0x8) 
                {
                    if (RadioSwitchChanged != null)
                    {
                        RadioSwitchChanged(this, EventArgs.Empty);
                    }
                }
                else if ( keyboardMessage.scanCode == 0x11 && keyboardMessage.flags == 1)
                {
                    if (WiFiCatcherStart != null)
                     {
                         WiFiCatcherStart(this, EventArgs.Empty);
                     }
                }
            }
        }
        #endregion

        #region Private Fields
        private WindowsHookAPI.WindowsHookMessageHandler _keyboardMessageHandler;
        /// <summary>
        /// 0 means no hook is installed; both registration failure and unregistering reset it to 0.
        /// </summary>
        private int _hKeyboardMessage = 0;
        private bool _isDisposed = false;
        /// <summary>
        /// Stays null if WMI setup threw before the watcher was created.
        /// </summary>
        private ManagementEventWatcher _wmiWatcher;
        #endregion
    }
} // End namespace
