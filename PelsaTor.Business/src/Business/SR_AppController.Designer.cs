using System.Globalization;
using System.Resources;
using System.Threading;

namespace PelsaTor.Business
{
    public sealed class SR_AppController
    {
        private static SR_AppController loader;
        private static CultureInfo mainThreadCulture;
        private static object s_InternalSyncObject;
        private ResourceManager resources;

        static SR_AppController()
        {
            mainThreadCulture = Thread.CurrentThread.CurrentCulture;
        }

        internal SR_AppController()
        {
            resources = new ResourceManager("PelsaTor.Business.Properties.Resources", GetType().Assembly);
        }

        private static SR_AppController GetLoader()
        {
            if (loader == null)
            {
                lock (InternalSyncObject)
                {
                    if (loader == null)
                    {
                        loader = new SR_AppController();
                    }
                }
            }
            return loader;
        }

        public static object GetObject(string name)
        {
            SR_AppController controller = GetLoader();
            if (controller == null)
            {
                return null;
            }
            return controller.resources.GetObject(name, Culture);
        }

        public static string GetString(string name)
        {
            SR_AppController controller = GetLoader();
            if (controller == null)
            {
                return null;
            }
            return controller.resources.GetString(name, Culture);
        }

        public static string GetString(string name, params object[] args)
        {
            SR_AppController controller = GetLoader();
            if (controller == null)
            {
                return null;
            }
            string format = controller.resources.GetString(name, Culture);
            if ((args != null) && (args.Length > 0))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string str = args[i] as string;
                    if ((str != null) && (str.Length > 0x400))
                    {
                        args[i] = str.Substring(0, 0x3fd) + "...";
                    }
                }
                return string.Format(CultureInfo.CurrentCulture, format, args);
            }
            return format;
        }

        private static CultureInfo Culture
        { get { return Thread.CurrentThread.CurrentCulture; } }

        private static object InternalSyncObject
        {
            get
            {
                if (s_InternalSyncObject == null)
                {
                    object obj2 = new object();
                    Interlocked.CompareExchange<object>(ref s_InternalSyncObject, obj2, null);
                }
                return s_InternalSyncObject;
            }
        }

        public static ResourceManager Resources
        {
            get
            {
                return GetLoader().resources;
            }
        }
    }
}
