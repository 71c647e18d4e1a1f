/*
 * Shows a view model as the modal content of a borderless, transparent, non-resizable window that
 * sizes to its content. The window is owned by the application's main window and placed at a given
 * screen position. Right-to-left UI cultures flip its layout and shift it.
 */
using System.Threading;
using System.Windows;
using System.Windows.Media;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    public class UIHelpers
    {
        public static void CreateStyleWindowFromViewModel(ViewModelBase viewModel, double top, double left,bool showInTaskBar)
        {
            Window _sliderWindow = new Window()
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Top = top,
                Left = left,
                Content = viewModel,
                DataContext = viewModel,
                ShowInTaskbar = showInTaskBar
            };

            #region RTL related Code
            //if weere in RTL
            if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                //position the windows accordingly
                _sliderWindow.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                // In a right-to-left UI culture, the window moves 180 units left and 5 down from
                // the requested position.
                _sliderWindow.Left = _sliderWindow.Left - 180;
                _sliderWindow.Top = _sliderWindow.Top + 5;
            }


            #endregion

            // A SimCodeViewModelBase gets its window before ShowDialog, because ShowDialog blocks
            // the caller until the window closes.
            var simDialog = viewModel as SimCodeViewModelBase;
            if (simDialog != null) simDialog.Window = _sliderWindow;
            _sliderWindow.ShowDialog();

        }
    }

}
