/*
 * Code-behind for a profile panel whose constructor only loads its XAML content.
 */
using System.Windows.Controls;
using PelsaTor.Resources.WPF;

namespace PelsaTor.SharedUI.WPF
{
    public partial class WWanProfilePanel : UserControl
    {
        public WWanProfilePanel()
        {
            InitializeComponent();
        }
    }
}
