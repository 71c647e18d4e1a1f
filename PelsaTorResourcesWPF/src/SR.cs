/*
 * Loads localized strings from the assembly's embedded Resources catalog through one lazily
 * created ResourceManager, looks names up in the current UI culture, and can format them with
 * arguments in the current culture.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// Wraps the string catalog of PelsaTor.Resources.WPF (the same pattern as SR_VM and SR_Models).
    /// </summary>
    public sealed class SR
    {
        public const string RasController_GetRasEntryInfoFailed = "RasController_GetRasEntryInfoFailed";
        public const string RasController_ERROR_ALREADY_EXISTS = "RasController_ERROR_ALREADY_EXISTS";
        public const string RasController_ERROR_INVALID_NAME = "RasController_ERROR_INVALID_NAME";
        public const string RasController_ERROR_INVALID_PARAMETER = "RasController_ERROR_INVALID_PARAMETER";

        private static SR loader;
        private static readonly object InternalSyncObject = new object();
        private readonly ResourceManager resources;

        internal SR()
        {
            resources = new ResourceManager("PelsaTor.Resources.WPF.Properties.Resources", GetType().Assembly);
        }

        /// <summary>
        /// The outer null test skips the lock once the loader exists; the inner one stops two
        /// threads that both saw null from each creating a loader.
        /// </summary>
        private static SR GetLoader()
        {
            if (loader == null)
            {
                lock (InternalSyncObject)
                {
                    if (loader == null)
                    {
                        loader = new SR();
                    }
                }
            }
            return loader;
        }

        public static ResourceManager Resources
        {
            get { return GetLoader().resources; }
        }

        /// <summary>
        /// Returns null for a name the catalog does not hold.
        /// </summary>
        public static string GetString(string name)
        {
            // The UI culture is read on each call, so a thread's culture change applies to its
            // next lookup.
            return GetLoader().resources.GetString(name, Thread.CurrentThread.CurrentUICulture);
        }

        public static string GetString(string name, params object[] args)
        {
            string resourceStr = GetString(name);
            // With no args, or for a missing name, the raw text or null comes back unformatted.
            if (resourceStr != null && args != null && args.Length > 0)
            {
                return string.Format(CultureInfo.CurrentCulture, resourceStr, args);
            }
            return resourceStr;
        }
    }
}
