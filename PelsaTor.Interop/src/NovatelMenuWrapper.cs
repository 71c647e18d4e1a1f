using System;
using System.Reflection;
using System.Runtime.InteropServices;
using PelsaTor.Common;

namespace PelsaTor.Interop
{
    /// <summary>
    /// Abstraction on top of the COM Interop layer for the Novatel Engineering Menus. This class is a
    /// wrapper around the engineering menus so we can load them up and use them in Smooth Sailing's code.
    /// </summary>
    public unsafe class NovatelMenuWrapper : IDisposable
    {
        /// <summary>
        /// used to make the carrier-specific modifications, which requries that MRU be enabled and that
        /// the menus launch with Ca parameter.
        /// </summary>
        public static ValueType LoadForSprint = false;

        #region Private Members

        /// <summary>
        /// Set only when the MenuLib assembly loads. The constructor swallows any failure, so this
        /// field and menu may stay null.
        /// </summary>
        private Assembly menuLibRcw;
        private object menu;
        private HWND__* m_hwndParentWindowHandle;
        private HINSTANCE__* hEngineeingUtilitiesModule;
        #endregion


        #region Contruction

        /// <summary>
        /// Never throws. Any failure while loading or initialising is caught and traced, which
        /// turns the debug features off.
        /// </summary>
        public NovatelMenuWrapper(IntPtr s)
        {
            try
            {
                // Load the MENULib.interop and the MenuClass from the references that were added to our project as a 
                // link to the original. Thank you Novatel. This allows us to compile *without* the references of the 
                // Novatel Menus library and more importantly without the need of registering(but they still need to be installed).
                menuLibRcw = Assembly.Load("MenuLib");
                menu = menuLibRcw.CreateInstance("MENULib.MenuClass");
                // LoadForSprint holds a boxed bool, so Equals(true) compares values. A value of
                // any other boxed type never matches, and Init runs instead.
                if (LoadForSprint.Equals(true))
                {
                    InvokeMethod("LoadForSprint", null);
                }
                else
                {
                    InvokeMethod("Init", null);
                }
                
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(SMTraceLevel.Basic, "Failed to load MenuLib RCW for Menu.ocx from Novatel. ##Debug features are disabled.\n" + e.Message);
            }
        }
        #endregion
        #region Disposal
        private void ReleaseEngineeringMenusObject()
        {
            if (menu != null)
            {
                // Each ReleaseComObject drops one RCW reference. Looping until the count reaches
                // zero releases the COM object however many references the RCW had gathered.
                while (Marshal.ReleaseComObject(menu) > 0)
                {
                }
                menu = null;
            }
            this.ReleaseMenuModule();
        }


        #region Novatel targeted methods
        /// <summary>
        /// Unloads the Novatel Menus library module if it was loaded in this process
        /// </summary>
        private void ReleaseMenuModule()
        {
            // Frees the native module only when a handle was stored. A zero handle means there is
            // nothing to free.
            if ((System.IntPtr)hEngineeingUtilitiesModule != IntPtr.Zero)
            {
                Module1.FreeLibrary(hEngineeingUtilitiesModule);
            }
        }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing when the menus failed to load.
        /// </summary>
        public void ShowRtnMenu()
        {
            if (menu != null)
            { // initialize it first!!!!! AFter that, you may call ShowDebug 8)
                InvokeMethod("ShowRTN", null);
            }
        }

        public void ShowDebugMenu()
        {
            if (menu != null)
            { // initialize it first!!!!! AFter that, you may call ShowDebug 8)
                InvokeMethod("ShowDebug", null);
            }
        }


        #region Private Methods

        /// <summary>
        /// Makes a method call on the novatel engineering menus
        /// </summary>
        /// <param name="methodName">Name of the method to invoke</param>
        /// <param name="parameters">Parameters of the method in an object array</param>
        private void InvokeMethod(string methodName, object[] parameters)
        {
            MethodInfo methodInfo = null;
            Type type = null;

            // Callers check menu for null first. GetMethod returns null for an unknown name, and
            // the Invoke call then throws.
            type = menu.GetType();
            methodInfo = type.GetMethod(methodName);
            methodInfo.Invoke(menu, parameters);
        }
        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// With disposing false, only the native module is freed. The COM object is released only
        /// on an explicit Dispose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseEngineeringMenusObject();
            }
            else
            {
                this.ReleaseMenuModule();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
