/*
 * Exposes four static SMRegistryKey root keys, built once from SMRegistryKey's HKEY constants
 * through GetBaseKey.
 */
using Microsoft.Win32;

namespace PelsaTor.Common
{
    public class SMRegistry
    {
        #region - Public Constants -
        public static readonly SMRegistryKey LocalMachine;
        public static readonly SMRegistryKey CurrentUser;
        public static readonly SMRegistryKey ClassesRoot;
        public static readonly SMRegistryKey Users;
        #endregion

        /// <summary>
        /// The runtime runs this once before any field is first read, so all four roots are set
        /// before use, and readonly keeps them from being reassigned.
        /// </summary>
        static SMRegistry()
        {
            CurrentUser = SMRegistryKey.GetBaseKey(SMRegistryKey.HKEY_CURRENT_USER);
            LocalMachine = SMRegistryKey.GetBaseKey(SMRegistryKey.HKEY_LOCAL_MACHINE);
            ClassesRoot = SMRegistryKey.GetBaseKey(SMRegistryKey.HKEY_CLASSES_ROOT);
            Users = SMRegistryKey.GetBaseKey(SMRegistryKey.HKEY_USERS);
        }
    }
}
