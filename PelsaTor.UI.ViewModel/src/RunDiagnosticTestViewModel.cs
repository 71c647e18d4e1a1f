/*
 * Presents one diagnostic test of a group. Name and Description read through to the test, while
 * Data is a fresh DiagnosticsData built in the constructor from the group's type and the test's
 * connection flags. Result reads and writes Data.DiagnosticsResult. UpdateResult only raises the
 * change notice, for when that value was set on Data directly, and ResetResult goes back to
 * NotTested.
 */
using System;
using System.Windows;
using System.ComponentModel;

using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public class RunDiagnosticTestViewModel : ViewModelBase
    {
        #region Public Property

        private DiagnosticTest _diagnosticTest;

        public String Name
        {
            get 
            {
                return _diagnosticTest.Name;
            }
        }

        public String Description
        {
            get
            {
                return _diagnosticTest.Description;
            }
        }

        /// <summary>
        /// Assigned only by InitializeData, so it is never null once construction completes.
        /// </summary>
        public DiagnosticsData Data
        {
            get;
            private set;
        }

        public DiagnosticsResult Result
        {
            get
            {
                return Data.DiagnosticsResult;
            }
            set
            {
                // Writes through to the Data object, then notifies the view.
                Data.DiagnosticsResult = value;
                OnPropertyChanged("Result");
            }
        }

        #endregion

        #region Ctor

        public RunDiagnosticTestViewModel(DiagnosticTest test, DiagnosticGroup group)
        {
            if (test == null)
                throw new ArgumentNullException("test");
            if (group == null)
                throw new ArgumentNullException("group");

            _diagnosticTest = test;

            InitializeData(test, group);
        }

        #endregion

        #region Public Methods

        public void UpdateResult()
        {
            OnPropertyChanged("Result");
        }

        //040712, Reset the test result to the state before test
        public void ResetResult()
        {
            // Goes through the Result setter, so the view is notified as well.
            Result = DiagnosticsResult.NotTested;
        }

        #endregion

        #region Private Methods

        void InitializeData(DiagnosticTest test, DiagnosticGroup group)
        {
            // Only group.Type comes from the group; the five connection flags are copied from the
            // test.
            DiagnosticsData data = new DiagnosticsData();

            data.DiagnosticType = group.Type;

            data.Connection = test.Connection;
            data.LAN = test.LAN;
            data.WAN = test.WAN;
            data.WLAN = test.WLAN;
            data.WWAN = test.WWAN;

            Data = data;
        }

        #endregion
    }
}
