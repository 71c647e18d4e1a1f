/*
 * Code-behind for the ActivateTypePage user control; the constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ActivateTypePage.xaml
    /// </summary>
    public partial class ActivateTypePage : UserControl
    {

        #region Construction

        public ActivateTypePage()
        {
            InitializeComponent();
        }

        #endregion Construction


    }
}
