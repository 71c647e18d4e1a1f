/*
 * Code-behind for a connection panel user control that only loads its markup layout.
 */
using System.Windows;
using System.Windows.Controls;
using PelsaTor.Business.Controllers;
using System.Windows.Media.Animation;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    public partial class WWanConnectionPanel : UserControl
    {
        public WWanConnectionPanel()
        {
            InitializeComponent();
        }
    }
}
