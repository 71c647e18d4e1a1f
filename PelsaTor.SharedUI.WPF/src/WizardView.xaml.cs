using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WizardView.xaml
    /// </summary>
    public partial class WizardView : UserControl
    {
        public WizardView()
        {
            // Loads the empty grid declared in WizardView.xaml.
            InitializeComponent();            
        }     
    }
}
