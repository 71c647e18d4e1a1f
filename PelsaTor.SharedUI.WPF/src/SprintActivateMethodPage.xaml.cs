/*
 * Code-behind for a user control that only loads its layout from XAML; its constructor does
 * nothing beyond InitializeComponent.
 */
using PelsaTor.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for SprintActivateMethodPage.xaml
    /// </summary>
    public partial class SprintActivateMethodPage : UserControl
    {
        public SprintActivateMethodPage()
        {
            InitializeComponent();
        }                
    }
}
