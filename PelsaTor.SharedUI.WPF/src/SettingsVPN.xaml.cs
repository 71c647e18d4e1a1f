using System.Windows;
using System.Windows.Controls;
using PelsaTor.Common;
using PelsaTor.Resources.WPF;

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
