using System.Windows;
using System.Windows.Controls;
using PelsaTor.Common;
using PelsaTor.Resources.WPF;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ExtendedVPNClient.xaml
    /// </summary>
    public partial class ExtendedVPNClient : System.Windows.Controls.UserControl
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ExtendedVPNClient()
        {
            // Loads the markup, which holds only an empty grid; this control adds no members of
            // its own.
            InitializeComponent();
        }
        #endregion
    }
}
