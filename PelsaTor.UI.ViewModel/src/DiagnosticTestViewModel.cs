/*
 * Wraps one diagnostic test for data binding. The constructor builds a DiagnosticsData request
 * from the test and its group, and Result reads back from that data. The IsSelected setter keeps
 * the parent group view model's selection in step with its tests. A converter in the same file
 * turns a DiagnosticsResult into true only for Pass.
 */
using PelsaTor.Presentation;
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace PelsaTor.UI.ViewModel
{
    public class DiagnosticTestViewModel : ViewModelBase
    {
        #region Private Members
        private DiagnosticTest _diagnosticTest;
        private DiagnosticGroupViewModel _diagnosticGroupViewModel;
        private bool _isSelected;
        #endregion Private Members

        #region Public Properties
        public string Name 
        {
            get { return _diagnosticTest.Name; } 
        }

        /// <summary>
        /// Built once by InitializeData in the constructor; the private setter stops outside code
        /// from replacing it.
        /// </summary>
        public DiagnosticsData Data
        {
            get;
            private set;
        }

        public DiagnosticsResult Result
        {
            // Computed on each read with no change tracking of its own, so bindings see a new
            // value only after UpdateResult raises the change.
            get { return Data.DiagnosticsResult; }
        }

        public string Description
        {
            get { return _diagnosticTest.Description; }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Only a real change notifies and touches the group. Selecting marks the group
                // selected once every test in it is selected. Deselecting clears the group only
                // when no test is left selected, so a partly selected group keeps its current
                // state. Example: with three tests and two already chosen, selecting the third
                // sets the group; unselecting one of them afterwards leaves the group set.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");

                    //For case when we set IsSelected to true by code
                    if (value)
                    {
                        if (_diagnosticGroupViewModel.IsAllSelectedTests())
                        {
                            _diagnosticGroupViewModel.IsSelected = true;
                        }
                    }
                    else //For case when we set IsSelected to false by code
                    {
                        if (!_diagnosticGroupViewModel.IsAnySelectedTest())
                        {
                            _diagnosticGroupViewModel.IsSelected = false;
                        }
                    }
                }
            }
        }
        #endregion Public Properties

        #region Constructor(s)
        public DiagnosticTestViewModel(DiagnosticTest test, DiagnosticGroup group, DiagnosticGroupViewModel groupViewModel)
        {
            if (test == null)
            {
                throw new ArgumentNullException("test");
            }
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            _diagnosticTest = test;
            // Every IsSelected change calls into this group view model.
            _diagnosticGroupViewModel = groupViewModel;

            InitializeData(test, group);
        }
        #endregion Constructor(s)

        #region Public Methods
        public void UpdateResult()
        {
            OnPropertyChanged("Result");
        }
        #endregion Public Methods

        #region Private Methods
        private void InitializeData(DiagnosticTest test, DiagnosticGroup group)
        {
            DiagnosticsData data = new DiagnosticsData();
            // The diagnostic type comes from the group; the connection and the LAN, WAN, WLAN and
            // WWAN values come from the test.
            data.DiagnosticType = group.Type;
            data.Connection = test.Connection;
            data.LAN = test.LAN;
            data.WAN = test.WAN;
            data.WLAN = test.WLAN;
            data.WWAN = test.WWAN;

            Data = data;
        }
        #endregion Private Methods
    }

    public class DiagnosticsResultToBoolConverter : IValueConverter
    {
        #region IValueConverter Implementation
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed DiagnosticsResult; the unboxing cast throws for null or
            // for any other type.
            var diagRes = (DiagnosticsResult)value;
            return (diagRes == DiagnosticsResult.Pass);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a binding that tries to write back gets NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion IValueConverter Implementation
    }
}
