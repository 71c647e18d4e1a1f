/*
 * Code-behind for a logo user control that only loads its markup layout.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    public partial class WWAN_Logo_On : UserControl
    {
        public WWAN_Logo_On()
        {
            InitializeComponent();
        }
    }
}
