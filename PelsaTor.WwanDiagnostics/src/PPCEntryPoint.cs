namespace PelsaTor.WwanDiagnostics
{

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using IXVEVO.Controls;
    using PelsaTor.Common;
    using PelsaTor.Presentation;
    using System.Security.Permissions;


    /// <summary>
    /// PPCEntryPoint class hosts the entry point of the WwanDiagnostics application
    /// </summary>
    internal class PPCEntryPoint
    {
        /// <summary>
        /// Command List.
        /// </summary>
        readonly string[] m_saCmdLst = new string[] 
            { "##LIST","##ID","##AKEY","##IP","##RTN","##DATA","##GPS","##ATV",
              "##DEBUG","##PRI","##PRL","##ERI","##RPR","##WEB",
              "##OTKSL", "##MSL"
            };

        private static void TestPPC(string[] args)
        {
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public static void MyMain(string[] args)
        {
            // The entry point only opens the master lock code dialog. The command list and TestPPC
            // are not used here.
            TestAsyncOp(args);
        }

        static void TestAsyncOp(string[] args)
        {
            FormMasterLockCode frmMasterLockCode = new FormMasterLockCode();
            // Modal, so the call returns only after the dialog is closed by OK success, Cancel or
            // Escape.
            frmMasterLockCode.ShowDialog();
		}
    } //end of class PPCEntryPoint
}
