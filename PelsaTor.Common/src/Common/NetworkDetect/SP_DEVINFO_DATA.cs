using System;
using System.Runtime.InteropServices;

namespace PelsaTor.Common.NetworkDetect
{
    /// <summary>
    /// Contains device information
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SP_DEVINFO_DATA
    {
        /// <summary>
        /// Size of the structure, in bytes
        /// </summary>
        public uint cbSize;

        /// <summary>
        /// The GUID for the class to which the device belongs
        /// </summary>
        public Guid ClassGuid;

        /// <summary>
        /// Handle to the device instance (opaque handle)
        /// </summary>
        public uint DevInst;

        /// <summary>
        /// Reserved (for internal use by the operating system)
        /// </summary>
        public IntPtr Reserved;
    }
}
