using System.Windows;
using System.Windows.Controls;

using PelsaTor.UI.Models;
using PelsaTor.Resources.WPF;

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
