/*
 * Panel code-behind that points a static command callback on GPSSettingsViewModel at its own
 * handler. Running that command opens a modal agreement dialog owned by the panel's window and
 * waits until the user closes it.
 */
using System.Windows;
using System.Windows.Controls;
using PelsaTor.UI.ViewModel;
using hp.BRANEREX.UI.Controls;

namespace PelsaTor.SharedUI.WPF
{
    public partial class GPSSettingsPanel : UserControl
    {
        public GPSSettingsPanel()
        {
            // The callback lives on a static member, so each newly built panel replaces the
            // callback set by the one before it.
            GPSSettingsViewModel.EulaCommandExecute = DownloadSatelliteCommandImpl;
            this.InitializeComponent();
        }

        private void DownloadSatelliteCommandImpl(object param)
        {
            DownloadSatelliteAgreementViewModel viewModel = new DownloadSatelliteAgreementViewModel();

            // With SizeToContent.Height the window height follows the content, limited by
            // MaxHeight 350, while the width stays fixed at 550.
            StyleWindow win = new StyleWindow()
            {
                ResizeMode = ResizeMode.NoResize,
                Content = viewModel,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Width = 550,
                MaxHeight = 350,
                IsAutoSetMaxHeight = false,
                TopBottomSpaceFree = 8,
                SizeToContent = SizeToContent.Height,
                Owner = Window.GetWindow(this)
            };

            win.ShowDialog();
        }
    }
}
