using System.Windows;
using System.Windows.Controls;
using PelsaTor.Common;
using PelsaTor.Common.NativeWin32;
using PelsaTor.Common.WPF.Controls;
using PelsaTor.Common.WPF.Forms;
using PelsaTor.Common.WPF.Framework;
using PelsaTor.Globalization.OS;
using PelsaTor.MIPC;
using CASL;
using casl;
using PelsaTor.Network;
using PelsaTor.Network.API.SmartPhone;
using PelsaTor.Network.API.VPN;
using PelsaTor.Network.API;
using PelsaTor.SharedUI.ReusableViewModels;
using PelsaTor.Resources.WPF;
using PelsaTor.UI.ViewModel.Pages.Settings.VPN;
using PelsaTor.UI.ViewModel.Pages.Navigation;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for SettingsVPN.xaml
    /// </summary>
    public partial class SettingsVPN : UserControlWithHelp
    {
        #region Constructors

        /// <summary>
        /// Default non-param constructor
        /// </summary>
        public SettingsVPN()
        {
            // Loads the markup, whose root element is UserControlWithHelp. The root type in the
            // XAML must match this base class, or the two partial class halves conflict.
            InitializeComponent();
        }
        #endregion
    }
}
