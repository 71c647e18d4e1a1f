/*
 * Code-behind for a container control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ReceivedConvoContainerControl.xaml
    /// </summary>
    public partial class ReceivedConvoContainerControl : UserControl
    {
        public ReceivedConvoContainerControl()
        {
            InitializeComponent();
        }
    }
}
