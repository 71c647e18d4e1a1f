using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace PelsaTor.Common
{
    /// <summary>
    /// Represents the HKEY (Handle) of a registry key.
    /// </summary>
    public class SMRegistryKey
    {
        
        /// <summary>
        /// Opens a new <see cref="SMRegistryKey"/> that represents the requested key on the local machine, allowing one
        ///             to specify whether write access is allowed.
        /// <para>
        /// The logic implemented is this, for every key open for write or R/W access using
        /// the regular 32-bit hive; if does not exist under 32 bit hive but exist under
        /// 64 bit hive.
        /// </para>
        /// <para> We would return the corresponding object, except that the returned handle 
        /// is marked to be closed only for a 32 bit hive object and a flag is set to indicate that
        /// this is admin registry (the main caller of this function)</para>
        /// </summary>
        public SMRegistryKey OpenSubKey(string name, bool writable)
        {
            // DEFAULT adds no view flag to the access mask.
            return OpenSubKey(name, writable, RegistryKeyBranch.DEFAULT);
        }

        /// <summary>
        /// Opens a <see cref="SMRegistryKey"/> object for read with the specified branch <see cref="RegistryKeyBranch"/>.
        /// </summary>
        /// <param name="name">Name of the registry key.</param>
        /// <param name="branch">This branch instructs to open from 32-bit or 64-bit branch.</param>
        /// <returns></returns>
        public SMRegistryKey OpenSubKey(string name, RegistryKeyBranch branch)
        {
            return OpenSubKey(name, false, branch);
        }

        /// <summary>
        /// Opens a <see cref="SMRegistryKey"/> object for read.
        /// </summary>
        /// <param name="name">Name of the registry key.</param>
        /// <returns></returns>
        public SMRegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false, RegistryKeyBranch.DEFAULT);
        }

        /// <summary>
        /// Opens a new <see cref="SMRegistryKey"/> that represents the requested key on the local machine, allowing one
        ///             to specify whether write access is allowed.
        /// <para>
        /// The logic implemented is this, for every key open for write or R/W access using
        /// the regular 32-bit hive; if does not exist under 32 bit hive but exist under
        /// 64 bit hive.
        /// </para>
        /// <para>
        /// We would return the corresponding object, except that the returned handle 
        /// is marked to be closed only for a 32 bit hive object and a flag is set to indicate that
        /// this is admin registry (the main caller of this function)
        /// </para>
        ///</summary>
        /// <param type="String" name="name"></param>
        /// <param type="Boolean" name="writable"></param>
        /// <param type="RegistryKeyBranch" name="branch"></param>
        public SMRegistryKey OpenSubKey(string name, bool writable, RegistryKeyBranch branch)
        {
            // Validation and the disposed check run before any native call. FixupName then
            // collapses repeated backslashes and drops one trailing backslash, so "Software\\Foo\"
            // becomes "Software\Foo".
            ValidateKeyName(name);
            EnsureNotDisposed();
            name = FixupName(name);

            IntPtr result;
            // The raw handle is passed, so this key must not be disposed until the call returns.
            int res = RegAPI.RegOpenKeyEx(hkey.DangerousGetHandle(), name, 0,
                GetRegistryKeyAccess(writable, branch), out result);
            if (res == 0)
            {
                // The child owns its handle and closes it on Dispose. It inherits this key's
                // branch, not the branch argument.
                SMRegistryKey key =  new SMRegistryKey(new SMSafeRegistryHandle(result, true), writable, this.keyBranch);
                key.checkMode = GetSubKeyPermissonCheck(writable);
                // For a root key this gives, for example, "HKEY_LOCAL_MACHINE\Software\Foo".
                key.keyName = keyName + "\\" + name;
                return key;
            }
            // Only these two codes raise SecurityException; any other failure, including a missing
            // key, returns null.
            if (res == unchecked((int)0x80000004) ||
                res == unchecked((int)0x80000018))
                throw new SecurityException("Can't get required permissions");
            return null;
        }

        /// <summary>
        /// Creates the sub key.
        /// </summary>
        /// <param type="String" name="name"></param>
        /// <returns></returns>
        public bool CreateKey(string name)
        {
            bool retVal = false;
            try
            {
                IntPtr result;
                // retVal is true only when the API reports success and no managed exception occurs.
                retVal = RegAPI.RegCreateKey(hkey.DangerousGetHandle(), name, out result) == 0;
            }
            catch (Exception e) { SMTraceUtility.Trace((int)SMTrace.Category.UTIL, e.ToString()); }

            return retVal;
        }

        /// <summary>
        /// Sets the value of the registry key.
        /// </summary>
        /// <param type="String" name="name"></param>
        /// <param type="String" name="data"></param>
        public void SetValue(string name, string data)
        {
            // A null or empty name or data is skipped silently, so this never writes an empty
            // string or the unnamed default value.
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(name))
            {
                return;
            }
            
            // The size is in bytes: "abc" with two-byte characters gives 6.
            RegAPI.RegSetValueEx(hkey.DangerousGetHandle(), name, IntPtr.Zero, RegistryValueKind.String, data, data.Length * Marshal.SystemDefaultCharSize);
        }

        /// <summary>
        /// Gets the value of the registry key
        /// </summary>
        /// <param type="String" name="name"></param>
        /// <returns></returns>
        public object GetValue(string name)
        {
            return GetValue(name, null, false, true);
        }  

        /// <summary>
        /// Gets the value of the registry key with the default value as set in <paramref name="defaultValue"/>.
        /// </summary>
        /// <param type="String" name="name"></param>
        /// <param type="Object" name="defaultValue"></param>
        /// <returns></returns>
        public object GetValue(string name, object defaultValue)
        {
            return GetValue(name, defaultValue, false, true);
        }
        
        /// <summary>
        /// When checkSecurity is false, the disposed check is skipped.
        /// </summary>
        internal object GetValue(string name, object defaultValue, bool doNotExpand, bool checkSecurity)
        {
            if (checkSecurity)
                EnsureNotDisposed();

            uint type;
            uint cbBytes = 0;
            // This first call passes no buffer, only to learn the type and the byte size in
            // cbBytes. Any result other than success or the one tolerated code, including a
            // missing value, returns defaultValue.
            int ret = RegAPI.RegQueryValueEx(hkey.DangerousGetHandle(), name, 0, out type, (StringBuilder)null, ref cbBytes);
            if (ret != 0 && ret != unchecked((int)0x8000000C))
                return defaultValue;

            // The capacity is the byte count, which is never less than the character count needed.
            StringBuilder lpData = new StringBuilder((int)cbBytes);
 
            switch (type)
            {
                // Value types not converted here return defaultValue rather than throwing.
                case (uint)RegistryValueKind.Unknown:
                case 6:  // REG_LINK
                case 8:  // REG_RESOURCE_LIST
                case 9:  // REG_FULL_RESOURCE_DESCRIPTOR
                case 10: // REG_RESOURCE_REQUIREMENTS_LIST
                    return defaultValue;
                case (uint)RegistryValueKind.String:
                case (uint)RegistryValueKind.ExpandString:
                    {
                        ret = RegAPI.RegQueryValueEx(hkey.DangerousGetHandle(), name, 0, out type, lpData, ref cbBytes);
                        if (ret == 0)
                            return lpData.ToString();
                        return defaultValue;
 
                    }
                // Bytes are returned raw, so big-endian DWORDs keep their stored byte order.
                case (uint)RegistryValueKind.Binary:
                case 5: // REG_DWORD_BIG_ENDIAN
                    {
                        byte[] blob = new byte[cbBytes];
                        ret = RegAPI.RegQueryValueEx(hkey.DangerousGetHandle(), name, 0, out type,  blob, ref cbBytes);
                        if (ret == 0)
                            return blob;
                        return defaultValue;
                    }
                case (uint)RegistryValueKind.DWord:
                    {
                        byte[] blob = new byte[cbBytes];
                        ret = RegAPI.RegQueryValueEx(hkey.DangerousGetHandle(), name, 0, out type, blob, ref cbBytes);
                        if (ret == 0)
                            return BitConverter.ToInt32(blob, 0);
                        return defaultValue;
                    }
                case (uint)RegistryValueKind.QWord:
                    {
                        byte[] blob = new byte[cbBytes];
                        ret = RegAPI.RegQueryValueEx(hkey.DangerousGetHandle(), name, 0, out type, blob, ref cbBytes);
                        if (ret == 0)
                            return BitConverter.ToInt64(blob, 0);
                        return defaultValue;
                    }
                default:
                    return defaultValue;
 
            }
        }

        /// <summary>
        /// Close this instance of registry.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// This wraps a predefined root handle without ownership and marks it as a system key, so
        /// Dispose never closes it.
        /// </summary>
        internal static SMRegistryKey GetBaseKey(IntPtr hKey)
        {
            // Root keys are restricted to less than 0x0fffffff, so masking
            // away this nibble should have no consequence.
            int keyNum = ((int)hKey) & 0x0FFFFFFF;
            SMSafeRegistryHandle srh = new SMSafeRegistryHandle(hKey, false);
            SMRegistryKey key = new SMRegistryKey(srh, true, true);
            key.checkMode = Microsoft.Win32.RegistryKeyPermissionCheck.Default;
            // HKEY_LOCAL_MACHINE (0x80000002) masks to 2 and selects "HKEY_LOCAL_MACHINE". Only
            // the four roots in hkeyNames are valid; any other handle indexes past the array.
            key.keyName = key.keyName = hkeyNames[keyNum];
            return key;
        }

        /// <summary>
        /// Return permissions for registry.
        /// </summary>
        /// <param name="subkeyWritable">write permissions</param>
        /// <returns></returns>
        private Microsoft.Win32.RegistryKeyPermissionCheck GetSubKeyPermissonCheck(bool subkeyWritable)
        {
            // A parent in Default mode passes Default to all descendants. Otherwise the child's
            // mode follows its writable flag.
            if (checkMode == RegistryKeyPermissionCheck.Default)
                return checkMode;

            if (subkeyWritable)
            {
                return RegistryKeyPermissionCheck.ReadWriteSubTree;
            }
            return RegistryKeyPermissionCheck.ReadSubTree;
        }

        /// <summary>
        /// Gets the registry key access options.
        /// </summary>
        /// <param type="Boolean" name="isWritable"></param>
        /// <param type="RegistryKeyBranch" name="branch"></param>
        /// <returns></returns>
        private static int GetRegistryKeyAccess(bool isWritable, RegistryKeyBranch branch)
        {
            int result;
            if (!isWritable)
            {
                result = 0x20019 /* Read Access */;
            }
            else
                result = 0x2001F /* Read/Write Access */;

            // The RegistryKeyBranch value itself is OR'd into the access mask, so its numeric
            // value is the view flag passed to the API.
            if (branch != RegistryKeyBranch.DEFAULT)
                result |= (int) branch;

            return result;
        }

        /// <summary>
        /// Checks if the RegistryKeyObject is dispossed.
        /// </summary>
        private void EnsureNotDisposed()
        {
            // hkey becomes null only when Dispose releases a non-system key.
            if (hkey == null)
                throw new Exception("Registry key is disposed");
        }

        /// <summary>
        /// Does some validation tests for registry key path name.
        /// </summary>
        /// <param name="name"></param>
        private static void ValidateKeyName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name", "Registry Key name cannot be null");

            // Each backslash-separated segment may hold at most 255 characters. The last segment
            // has no following backslash and is checked after the loop.
            int nextSlash = name.IndexOf("\\", StringComparison.OrdinalIgnoreCase);
            int current = 0;
            while (nextSlash != -1)
            {
                if ((nextSlash - current) > 255)
                    throw new ArgumentException("Invalid registry key name length");

                current = nextSlash + 1;
                nextSlash = name.IndexOf("\\", current, StringComparison.OrdinalIgnoreCase);
            }

            if ((name.Length - current) > 255)
                throw new ArgumentException("Registry key name is to long");
        }

        /// <summary>
        /// Fixed up path, removes repeated "\" characters from path, has happened before in windows.
        /// </summary>
        /// <param type="String" name="name"></param>
        /// <returns></returns>
        internal static string FixupName(string name)
        {
            // Names without a backslash skip the copy.
            if (name.IndexOf('\\') == -1)
            {
                //If there is no "\" in the path, then return.
                return name;
            }
            StringBuilder nameBuilder = new StringBuilder(name);
            FixupPath(nameBuilder);

            int length = nameBuilder.Length - 1;

            // At most one trailing backslash remains after collapsing, and it is removed.
            if (nameBuilder[length] == '\\')
            {
                nameBuilder.Length = length;
            }
            return nameBuilder.ToString();
        }

        /// <summary>
        /// Finishing off it doing <see cref="FixupName"/>
        /// </summary>
        /// <param type="StringBuilder" name="path"></param>
        private static void FixupPath(StringBuilder path)
        {
            int destinationIndex;
            int length = path.Length;
            bool flag = false;
            // '\xffff' is a Unicode noncharacter used to mark characters for deletion. It is
            // assumed never to appear in key names.
            char topSlash = '\xffff';
            // Scanning starts at index 1, so a run at the very start keeps two backslashes: four
            // leading backslashes become two.
            destinationIndex = 1;
            // Each backslash keeps its place and the backslashes directly after it are marked:
            // "Software\\\Foo" becomes "Software\Foo".
            for (; destinationIndex < (length - 1); destinationIndex++)
            {
                if (path[destinationIndex] == '\\')
                {
                    destinationIndex++;
                    while (destinationIndex < length)
                    {
                        if (path[destinationIndex] != '\\')
                        {
                            break;
                        }
                        path[destinationIndex] = topSlash;
                        destinationIndex++;
                        flag = true;
                    }
                }
            }
            // The in-place compaction runs only when something was marked.
            if (flag)
            {
                destinationIndex = 0;
                int writeIndex = 0;
                while (destinationIndex < length)
                {
                    if (path[destinationIndex] == topSlash)
                    {
                        destinationIndex++;
                    }
                    else
                    {
                        path[writeIndex] = path[destinationIndex];
                        destinationIndex++;
                        writeIndex++;
                    }
                }
                // destinationIndex equals length here, so the builder shrinks by exactly the
                // number of marked characters.
                path.Length += (writeIndex - destinationIndex);
            }
        }


        #region Instance Variables

        private SMSafeRegistryHandle hkey = null;
        private string keyName;
        private RegistryKeyPermissionCheck checkMode;
        /// <summary>
        /// Bit flags: 0x2 marks a root (system) key that Dispose leaves open, 0x4 marks writable,
        /// and 0x8 marks a performance-data key.
        /// </summary>
        private readonly int state = 0x0;
        private readonly RegistryKeyBranch keyBranch;

        #endregion


        #region Windows API method definition

        /// <summary>
        /// The low bits of these root handles index hkeyNames in GetBaseKey, so the array order
        /// must match.
        /// </summary>
        internal static readonly IntPtr HKEY_CLASSES_ROOT = new IntPtr(unchecked((int)0x80000000));
        internal static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));
        internal static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));	
        internal static readonly IntPtr HKEY_USERS = new IntPtr(unchecked((int)0x80000003));
        private readonly static string[] hkeyNames = new string[] { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };
        #endregion

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        /// <param type="SMSafeRegistryHandle" name="hkey"></param>
        /// <param type="Boolean" name="writable"></param>
        /// <param type="Boolean" name="systemKey"></param>
        private SMRegistryKey(SMSafeRegistryHandle hkey, bool writable, bool systemKey)
        {
            this.hkey = hkey;
            keyName = string.Empty;

            if (writable)
            {
                this.state |= 0x04;
            }
            if (systemKey)
                this.state |= 0x2;
        }

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        /// <param type="SMSafeRegistryHandle" name="hkey"></param>
        /// <param type="Boolean" name="writable"></param>
        /// <param type="RegistryKeyBranch" name="branch"></param>
        private SMRegistryKey(SMSafeRegistryHandle hkey, bool writable, RegistryKeyBranch branch)
            : this(hkey, writable, false)
        {
            keyBranch = branch;
        }

        /// <summary>
        /// Dispose in this file.
        /// </summary>
        private void Dispose()
        {
            // Root keys keep their handle unless flagged as performance data. Clearing hkey makes
            // later use fail in EnsureNotDisposed.
            if (hkey != null)
            {
                bool isPerfKey = IsPerfDataKey();
                if (!IsSystemKey() || isPerfKey)
                {
                    try
                    {
                        hkey.Dispose();
                    }
                    catch (IOException)
                    {
                        // No need to do anything with this exception.
                    }
                    hkey = null;
                }
            }
        }

        /// <summary>
        /// Return if this is a system key
        /// </summary>
        /// <returns></returns>
        private bool IsSystemKey()
        {
            return ((state & 0x2) != 0);
        }

        /// <summary>
        /// Return if this is a performance data key
        /// </summary>
        /// <returns></returns>
        private bool IsPerfDataKey()
        {
            return (((this.state & 0x8) != 0));
        }

    }



        /// <summary>
        /// Output is lowercase hex, two characters per byte, with no separators. An empty array
        /// gives an empty string.
        /// </summary>
        public static class SMConvert
        {
            /// <summary>
            /// Converts an array of bytes (0-255 types only) to hex format and returns as a string.
            /// </summary>
            /// <param name="bytes">Array of bytes, non-zero length.</param>
            /// <returns>A string text converted version of hex values.</returns>
            public static string BytesToHex(byte[] bytes)
            {
                // create a 2X size string builder, two hex characters per byte.
                System.Text.StringBuilder hexString = new System.Text.StringBuilder(bytes.Length*2);
                foreach (byte b in bytes)
                    hexString.AppendFormat("{0,2:x}", b);

                // "{0,2:x}" pads single digits with a space, and this turns the space into a
                // leading zero: 0x0A becomes " a", then "0a".
                hexString.Replace(' ', '0');

                return hexString.ToString();
            }

            /// <summary>
            /// Converts a hexadecimal string to an array of 0-255 values.
            /// </summary>
            /// <param name="hexString">Valid hexadecimal string with no spaces.</param>
            /// <returns>An array of byte that was interpreted from the string passed in.</returns>
            public static byte[] HexToBytes(String hexString)
            {
                // we need to evenly split the hex value
                if ((hexString.Length%2) != 0)
                {
                    throw new Exception("Hexadecimal strings must contain two characters per byte.");
                }
                // Either case is accepted: "0a1F" gives {0x0A, 0x1F}. Non-hex pairs throw
                // FormatException, and an empty string gives an empty array.
                byte[] bytesFromHexString = new Byte[hexString.Length/2];

                for (int i = 0; i < hexString.Length; i += 2)
                    bytesFromHexString[i/2] = Byte.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);

                return bytesFromHexString;
            }
        }
}
