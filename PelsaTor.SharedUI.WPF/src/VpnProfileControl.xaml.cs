using System.Windows;
using System.Windows.Controls;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for VpnProfileControl.xaml
    /// </summary>
    public partial class VpnProfileControl : UserControl
    {
        public VpnProfileControl()
        {
            // Creates the ErrorDescription label declared in the XAML.
            InitializeComponent();            
        }

        // The password box's focus goes to the view model, which clears and restores the kept password's placeholder.
        private void Password_GotFocus(object sender, RoutedEventArgs e)
        {
            VpnProfileViewModelBase viewModel = DataContext as VpnProfileViewModelBase;
            if (viewModel != null)
                viewModel.GotFocus.Execute(null);
        }

        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            VpnProfileViewModelBase viewModel = DataContext as VpnProfileViewModelBase;
            if (viewModel != null)
                viewModel.LostFocus.Execute(null);
        }
    }
}
