/*
 * Code-behind for an unlock-failure view. Its two buttons record the user's choice on the view
 * model and then close the window that hosts the control.
 */
using System.Windows;
using System.Windows.Controls;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for FailedUnlock.xaml
    /// </summary>
    public partial class FailedUnlock : UserControl
    {
        /// <summary>
        /// Assigned from DataContext in UserControl_Loaded; both click handlers expect Loaded to
        /// have run first.
        /// </summary>
        private UnlockFailedViewModel _viewModel;

        public FailedUnlock()
        {
            InitializeComponent();
        }

        #region event handlers

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the window closes, so code that reads the view model after
            // closing sees this choice.
            _viewModel.ShouldViewUnblockNext = false;
            var window = Window.GetWindow(this);
            // Window.GetWindow returns null when the control is not hosted in a window; in that
            // case only the flag is set.
            if (window != null) window.Close();
        }

        private void EnterPUKButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.ShouldViewUnblockNext = true;
            var parent = Window.GetWindow(this);
            if (parent != null) parent.Close();
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Stays null if the DataContext is not an UnlockFailedViewModel.
            _viewModel = DataContext as UnlockFailedViewModel;
        }
    }
}
