/*
 * Wraps one DiagnosticGroup for display, exposing its name and description and a list of view
 * models for its tests. Selecting or deselecting the group pushes that state onto every test in
 * Tests. Two queries report whether any test, or all tests, are selected. The list starts empty
 * and is filled by whoever sets Tests or adds to it.
 */
namespace PelsaTor.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using PelsaTor.Presentation;

    public class DiagnosticGroupViewModel : ViewModelBase
    {
        #region Fields

        private DiagnosticGroup _diagnosticGroup;

        private bool _isSelected = false;

        private List<DiagnosticTestViewModel> _tests = new List<DiagnosticTestViewModel>();
        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return _diagnosticGroup.Name;
            }
        }

        public string Description
        {
            get
            {
                return _diagnosticGroup.Description;
            }
        }

        public List<DiagnosticTestViewModel> Tests
        {
            get
            {
                return _tests;
            }
            set
            {
                // Assigning a new list raises the change, but adding items to the existing list
                // does not.
                _tests = value;
                OnPropertyChanged("Tests");
            }
        }


        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The cascade runs only when the value changes. Example: with the group at false
                // and the tests at [true, false], setting false does nothing and the tests keep
                // their own selections.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    foreach (DiagnosticTestViewModel test in Tests)
                    {
                        test.IsSelected = value;
                    }
                    OnPropertyChanged("IsSelected");
                }
            }
        }


        public DiagnosticGroup DiagnosticGroup
        {
            get
            {
                return _diagnosticGroup;
            }
        }

        #endregion
        #region Constructor & Destructor

        public DiagnosticGroupViewModel(DiagnosticGroup group)
        {
            // Rejecting null here means Name and Description can dereference the group without
            // checks.
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            _diagnosticGroup = group;
        }
        #endregion
        #region Public Methods


        /// <summary>
        /// Determines whether [is any selected test].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is any selected tests] <c>false</c> otherwise.
        /// </returns>
        public bool IsAnySelectedTest()
        {
            // An empty test list returns false, because the loop never runs.
            bool isAnyTest = false;
            foreach (DiagnosticTestViewModel test in Tests)
            {
                if (test.IsSelected)
                {
                    isAnyTest = true;
                    break;
                }
            }

            return isAnyTest;
        }

        /// <summary>
        /// Determines whether [are all tests selected].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [all tests are selected] <c>false</c> otherwise.
        /// </returns>
        public bool IsAllSelectedTests()
        {
            // An empty test list returns true, because no test is found unselected; the group then
            // counts as fully selected even with nothing in it.
            bool isAllTest = true;
            foreach (DiagnosticTestViewModel test in Tests)
            {
                if (!test.IsSelected)
                {
                    isAllTest = false;
                    break;
                }
            }

            return isAllTest;
        }

        #endregion
    }
}
