/*
 * Code-behind for a user control that only loads its markup layout.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    public partial class ConnectionInformationPanel : UserControl
    {
        public ConnectionInformationPanel()
        {
            InitializeComponent();
        }
    }
}
