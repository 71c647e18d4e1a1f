/*
 * Static Windows helpers: one lists remembered network disk shares through the Mpr.dll WNet
 * enumeration API, and another reads a product version string from the registry. Drive listing
 * walks the network resource tree depth-first, collecting entries whose display type matches and
 * descending into containers. The version lookup tries three registry views in turn and trims the
 * string it finds to its first three parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PelsaTor.Common;


namespace PelsaTor.Presentation
{
    public static class SystemSettings
    {
        #region Mapped drives

        /// <summary>
        /// These are ANSI entry points. A handle returned by WNetOpenEnum must be released with
        /// WNetCloseEnum.
        /// </summary>
        [DllImport("Mpr.dll", EntryPoint = "WNetOpenEnumA", CallingConvention = CallingConvention.Winapi)]
        private static extern ErrorCodes WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE p, out IntPtr lphEnum);
        [DllImport("Mpr.dll", EntryPoint = "WNetCloseEnum", CallingConvention = CallingConvention.Winapi)]
        private static extern ErrorCodes WNetCloseEnum(IntPtr hEnum);
        [DllImport("Mpr.dll", EntryPoint = "WNetEnumResourceA", CallingConvention = CallingConvention.Winapi)]
        private static extern ErrorCodes WNetEnumResource(IntPtr hEnum, ref uint lpcCount, IntPtr buffer, ref uint lpBufferSize);

        /// <summary>
        /// Starts the enumeration with a fresh NETRESOURCE as the parent resource.
        /// </summary>
        private static void EnumerateNetworkServers(ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType, ref List<NetworkDrive> list)
        {
            NETRESOURCE pRsrc = new NETRESOURCE();
            EnumerateNetworkServers(pRsrc, scope, type, usage, displayType, ref list);
        }

        /// <summary>
        /// Opens an enumeration under pRsrc and reads one entry per call into a 16 KB unmanaged
        /// buffer. Entries with the requested display type are added to list, and any entry flagged
        /// as a container is recursed into. Each recursion level has its own buffer and handle.
        /// </summary>
        private static void EnumerateNetworkServers(NETRESOURCE pRsrc, ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType, ref List<NetworkDrive> list)
        {
            uint bufferSize = 0x4000;   //16384 bytes
            IntPtr ptrToStruct = Marshal.AllocHGlobal((int)bufferSize);
            IntPtr ptrToEnum = IntPtr.Zero;
            ErrorCodes result;
            // Asks for one entry per WNetEnumResource call.
            uint entriesRead = 1;
            result = WNetOpenEnum(scope, type, usage, pRsrc, out ptrToEnum);

            if (result == ErrorCodes.NO_ERROR)
            {
                do
                {
                    result = WNetEnumResource(ptrToEnum, ref entriesRead, ptrToStruct, ref bufferSize);
                    if (result == ErrorCodes.NO_ERROR)
                    {
                        // Overwrites pRsrc with the entry just read. The same object then serves
                        // as the parent when recursing, and the next read replaces it again.
                        Marshal.PtrToStructure(ptrToStruct, pRsrc);
                        ResourceDisplayType rdt = (ResourceDisplayType)pRsrc.dwDisplayType;
                        if (rdt == displayType)
                        {
                            NetworkDrive drive = new NetworkDrive();
                            drive.Comment = pRsrc.lpComment;
                            drive.LocalName = pRsrc.lpLocalName;
                            drive.Provider = pRsrc.lpProvider;
                            drive.RemoteName = pRsrc.lpRemoteName;
                            list.Add(drive);
                        }
                        // Containers such as servers or domains hold further resources, so they
                        // are enumerated before the loop continues.
                        if ((ResourceUsage.CONTAINER & (ResourceUsage)pRsrc.dwUsage) == ResourceUsage.CONTAINER)
                            EnumerateNetworkServers(pRsrc, scope, type, usage, displayType, ref list);
                    }
                    else if (result != ErrorCodes.ERROR_NO_MORE_ITEMS)
                        break;
                } while (result != ErrorCodes.ERROR_NO_MORE_ITEMS);

                // Reached both at the normal end of items and after an error break, so an opened
                // handle is closed exactly once.
                WNetCloseEnum(ptrToEnum);
            }
            // The buffer is freed here even when the open failed.
            Marshal.FreeHGlobal(ptrToStruct);
        }

        public static List<NetworkDrive> GetMappedDrives()
        {
            List<NetworkDrive> list = new List<NetworkDrive>();
            // Collects remembered disk connections whose display type is SHARE. The list is empty
            // if enumeration cannot be opened.
            EnumerateNetworkServers(ResourceScope.REMEMBERED, ResourceType.DISK, ResourceUsage.CONNECTABLE, ResourceDisplayType.SHARE, ref list);
            return list;
        }
        #endregion

        #region Other
        /// <summary>
        /// Returns UCM Release version from the reistry.
        /// </summary>
        /// <returns>Full Release Version number of UCM, in the format as ##.###.####</returns>
        public static string GetUCMReleaseVersionFromRegistry()
        {
            string releaseVersion = String.Empty;

            string releasePref;
            // Views are tried in the order default, 32-bit, 64-bit, and the first one with a
            // non-empty Version value wins.
            bool success = GetUCMBuildIDFromRegistry(RegistryKeyBranch.DEFAULT, out releasePref);
            if (success == false)
                success = GetUCMBuildIDFromRegistry(RegistryKeyBranch._32_BIT, out releasePref);
            if (success == false)
                success = GetUCMBuildIDFromRegistry(RegistryKeyBranch._64_BIT, out releasePref);

            if (success == true)
            {
                // Keeps at most three parts joined by dots: "12.345.6789.10" gives "12.345.6789"
                // and "5-2" gives "5.2". Empty parts between adjacent separators are kept.
                string[] strings = releasePref.Split(new char[] { '.', '-', '_', ':', ';', ',', ' ' });
                releaseVersion = strings[0];
                for (int i = 1; ((i < strings.Length) && (i < 3)); i++)
                {
                    releaseVersion += '.';
                    releaseVersion += strings[i];
                }
            }

            // Returns an empty string when no view has a value.
            return releaseVersion;
        }

        public static bool GetUCMBuildIDFromRegistry(RegistryKeyBranch keyBranch, out string buildID)
        {
            bool success = false;
            // buildID stays empty on every failing path, and success is true only for a non-empty
            // value.
            buildID = string.Empty;

            SMRegistryKey rkDevice = SMRegistry.LocalMachine.OpenSubKey("Software\\Torritix\\TorritixControlPoint\\UCM", keyBranch);
            if (rkDevice != null)
            {
                buildID = rkDevice.GetValue("Version", "").ToString();
                if (!string.IsNullOrEmpty(buildID))
                    success = true;
                // The key is closed after reading, whether or not the value was empty.
                rkDevice.Close();
            }

            return success;
        }

        #endregion Other
    }
}
