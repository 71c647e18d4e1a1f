using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for DiagnosticsControl.xaml
    /// </summary>
    public partial class DiagnosticsControl : UserControl
    {
        public DiagnosticsControl()
        {
            // Only loads the XAML; the page has no code-behind logic.
            InitializeComponent();
        }
    }
}
