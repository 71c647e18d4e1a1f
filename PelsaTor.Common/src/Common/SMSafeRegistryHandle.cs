/*
 * Wraps a registry key handle so that its release goes through RegAPI.RegCloseKey rather than
 * CloseHandle; zero and -1 count as invalid handles.
 */
using System;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace PelsaTor.Common
{
   internal sealed class SMSafeRegistryHandle : SafeHandleZeroOrMinusOneIsInvalid
   {
      internal SMSafeRegistryHandle() : base(true) { }

      /// <summary>
      /// When ownsHandle is false, the runtime does not release the adopted handle.
      /// </summary>
      internal SMSafeRegistryHandle(IntPtr preexistingHandle, bool ownsHandle)
         : base(ownsHandle)
      {
         base.SetHandle(preexistingHandle);
      }


      private static void RegCloseKey(IntPtr hKey)
      {
         RegAPI.RegCloseKey(hKey);
      }

      //
      // Force usage of RegCloseKey over CloseHandle
      //
      protected override bool ReleaseHandle()
      {
         RegCloseKey(handle);
         return true;
      }
   }
}
