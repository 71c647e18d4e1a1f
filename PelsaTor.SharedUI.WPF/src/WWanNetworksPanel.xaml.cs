/*
 * Code-behind for a user control that only loads its layout from XAML; no event handlers or state
 * are defined in this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel;
using PelsaTor.Resources.WPF;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WWanNetworksPanel.xaml
    /// </summary>
    public partial class WWanNetworksPanel : UserControl
    {
        public WWanNetworksPanel()
        {
            InitializeComponent();
        }
    }
}
