/*
 * Code-behind for the WWAN carrier pane; clicking its hyperlink asks the application's
 * WwanDeviceController to run RunVzUsageTool.
 */
using System.Windows.Controls;
using System.Windows;
using PelsaTor.Presentation;
using System.Resources;
using PelsaTor.Business.Controllers;
using PelsaTor.Business;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WWanCarrierPane.xaml
    /// </summary>
    public partial class WWanCarrierPane : UserControl
    {
        #region Methods

        public WWanCarrierPane()
        {
            this.InitializeComponent();
        }
    
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The controller is looked up from ApplicationManager.DeviceManager on each click
            // rather than held in a field.
            var controller = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            controller.RunVzUsageTool();
        }

        #endregion
    }
}
