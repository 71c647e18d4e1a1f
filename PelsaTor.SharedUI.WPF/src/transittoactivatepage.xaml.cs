/*
 * User control with no behaviour beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for TransitToActivatePage.xaml
    /// </summary>
    public partial class TransitToActivatePage : UserControl
    {
        public TransitToActivatePage()
        {
            InitializeComponent();
        }
    }
}
