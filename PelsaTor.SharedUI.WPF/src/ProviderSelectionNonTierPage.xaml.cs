/*
 * Code-behind for a WPF user control that adds no behavior beyond loading its XAML-defined layout.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ProviderSelectionNonTierPage.xaml
    /// </summary>
    public partial class ProviderSelectionNonTierPage : UserControl
    {
        #region Constructor

        public ProviderSelectionNonTierPage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }

        #endregion //Constructor
    }
}
