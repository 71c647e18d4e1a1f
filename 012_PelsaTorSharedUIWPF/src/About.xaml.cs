using System.Windows;
using System.Windows.Controls;

using PelsaTor.Application;
using PelsaTor.UI.Models;
using PelsaTor.Globalization.OS;
using PelsaTor.Message.SmartPhone;
using PelsaTor.Network.API;
using PelsaTor.Network.API.SmartPhone;
using PelsaTor.Network.API.VPN;
using PelsaTor.Resources.WPF;
using PelsaTor.Common.WPF;
using PelsaTor.Network;
using PelsaTor.Application.UI.Translation;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : System.Windows.Controls.UserControl
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public About()
        {
            // Loads the markup: two images, three text blocks and a dismiss button, each reachable
            // through its x:Name field.
            InitializeComponent();
        }
        #endregion
    }
}
