/*
 * Shows an error in a modal, borderless, fixed-size window that is centred on screen, sized to its
 * content, and holds a view model with the body and title.
 */
using System.Windows;
using System.Windows.Controls;
using hp.BRANEREX.UI.Controls;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for EndeavorCommonErrorMessage.xaml
    /// </summary>
    public partial class EndeavorCommonErrorMessage : UserControl
    {
        public EndeavorCommonErrorMessage()
        {
            InitializeComponent();
        }

        public static void ShowDialog(string body, string title)
        {
            StyleWindow modalWindow = new StyleWindow()
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            // The window's Close method is passed to the view model as a callback so the view
            // model can dismiss the dialog; ShowDialog blocks until that happens.
            modalWindow.Content = new EndeavorCommonErrorMessageViewModel(modalWindow.Close, body, title);

            modalWindow.ShowDialog();
        }
    }
}
