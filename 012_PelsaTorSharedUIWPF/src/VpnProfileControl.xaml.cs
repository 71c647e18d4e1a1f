using System.Windows.Controls;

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
    }
}
