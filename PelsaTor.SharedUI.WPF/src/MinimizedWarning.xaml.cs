/*
 * Code-behind for the minimized-warning control, whose checkbox turns off the
 * ShowMinimizedWarningDialog program setting.
 */
using System.Windows;
using System.Windows.Controls;
using PelsaTor.Business.Controllers;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for MinimizedWarning.xaml
    /// </summary>
    public partial class MinimizedWarning : UserControl
    {
        public MinimizedWarning()
        {
            InitializeComponent();
        }

        private void DontRemindMeChckBox_Checked(object sender, RoutedEventArgs e)
        {
            var settings = ApplicationManager.SettingsController.GetProgramSettings();
            // The setting is the inverse of the box, so checked means the dialog stops showing;
            // the whole settings object is read, changed and written back.
            settings.ShowMinimizedWarningDialog = !DontRemindMeChckBox.IsChecked.Value;
            ApplicationManager.SettingsController.SetProgramSettings(settings);
        }
    }
}
