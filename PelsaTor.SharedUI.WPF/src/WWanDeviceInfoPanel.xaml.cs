/*
 * Code-behind for the WWAN device info panel; its content is defined in XAML, and the constructor
 * only loads it through InitializeComponent.
 */
using System.Windows.Controls;
using PelsaTor.Presentation;
using System.Windows;
using PelsaTor.Business.Controllers;


namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WWanDeviceInfoPanel.xaml
    /// </summary>
    public partial class WWanDeviceInfoPanel : UserControl
    {
        #region Public Methods

        public WWanDeviceInfoPanel()
        {
            InitializeComponent();
        }

        #endregion
    }
}
