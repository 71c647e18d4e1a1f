/*
 * Code-behind for a user control that only loads its layout from XAML and holds no logic of its
 * own.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ActivateProgressPage.xaml
    /// </summary>
    public partial class ActivateProgressPage : UserControl
    {
        public ActivateProgressPage()
        {
            InitializeComponent();
        }        
    }
}
