/*
 * Gives static access to the string and object resources embedded in this assembly under
 * PelsaTor.UI.ViewModel.Properties.Resources. GetLoader creates one instance holding the
 * ResourceManager on first use. It uses double-checked locking on a lock object that is itself
 * published with Interlocked.CompareExchange. Every lookup uses the calling thread's current
 * culture.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Threading;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// A class that wraps a resource catalog.
    /// </summary>
    public sealed class SR_VM
    {
        private ResourceManager resources;

        internal SR_VM()
        {
            resources = new ResourceManager(@"PelsaTor.UI.ViewModel.Properties.Resources", GetType().Assembly);
        }

        private static SR_VM GetLoader()
        {
            if (loader == null)
            {
                lock (InternalSyncObject)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from creating two instances.
                    if (loader == null)
                    {
                        loader = new SR_VM();
                    }
                }
            }
            return loader;
        }

        public static Object GetObject(string name)
        {
            SR_VM sys = GetLoader();
            if (sys == null)
            {
                return null;
            }
            return sys.resources.GetObject(name, Culture);
        }

        public static string GetString(string name)
        {
            SR_VM sys = GetLoader();
            if (sys == null)
                return null;
            // ResourceManager returns null for a name that is not in the resources.
            return sys.resources.GetString(name, Culture);
        }

        public static string GetString(string name, params object[] args)
        {
            SR_VM sys = GetLoader();
            if (sys == null)
                return null;
            string resourceStr = sys.resources.GetString(name, Culture);
            // With no arguments the raw string is returned unformatted, so braces in it are not
            // treated as placeholders.
            if (args != null && args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string str = args[i] as string;
                    // String arguments over 1024 characters are cut to 1021 characters plus three
                    // dots, 1024 in all, so a 2000-character argument becomes 1024 characters.
                    // This writes into the args array itself, so a caller passing its own array
                    // sees the shortened value.
                    if (str != null && str.Length > 1024)
                    {
                        args[i] = str.Substring(0, 1021) + "...";
                    }
                }
                return string.Format(CultureInfo.CurrentCulture, resourceStr, args);
            }
            return resourceStr;
        }

        private static CultureInfo Culture
        {
            get { return System.Threading.Thread.CurrentThread.CurrentCulture; }
        }

        private static object InternalSyncObject
        {
            get
            {
                if (s_InternalSyncObject == null)
                {
                    object value = new object();
                    // Only the first thread to get here installs its object; the others drop
                    // theirs, and all of them return the stored one.
                    Interlocked.CompareExchange(ref s_InternalSyncObject, value, null);
                }
                return s_InternalSyncObject;
            }
        }

        public static ResourceManager Resources
        {
            get { return GetLoader().resources; }
        }

        private static SR_VM loader;
        private static object s_InternalSyncObject;
    }
}
