/*
 * Code-behind for a settings container that derives from UserControlWithHelp and only loads its
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using PelsaTor.Resources.WPF;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    public partial class ApplicationSettingsContainer : UserControlWithHelp
    {
        public ApplicationSettingsContainer()
        {
            InitializeComponent();
        }
    }
}
