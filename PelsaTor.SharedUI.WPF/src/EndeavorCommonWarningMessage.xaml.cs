using System.Windows;
using System.Windows.Controls;
using hp.BRANEREX.UI.Controls;
using System;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for EndeavorCommonWarningMessage.xaml
    /// </summary>
    public partial class EndeavorCommonWarningMessage : UserControl
    {
        EndeavorCommonWarningMessageViewModel _viewModel = null;

        public EndeavorCommonWarningMessage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read-only property indicating whether the dialog has been been confirmed by the user.
        /// </summary>
        public bool DialogResults
        {
            // False until ShowDialog has created the view model; afterwards whatever the view
            // model reports.
            get
            {
                bool dialogResults = false;
                if (_viewModel != null)
                {
                    dialogResults = _viewModel.DialogResults;
                }
                return dialogResults;
            }
        }

        /// <summary>
        /// Shows this dialog modaly.
        /// </summary>
        /// <param name="body">The details.</param>
        /// <param name="title">The title.</param>
        public void ShowDialog(string body, string title)
        {
            StyleWindow dialog = new StyleWindow()
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            // The view model gets the window's Close as its callback to dismiss the dialog; the
            // window shows the view model, not this control.
            _viewModel = new EndeavorCommonWarningMessageViewModel(new Action(dialog.Close), body, title);
            dialog.Content = _viewModel;

            // Blocks until the window closes, so DialogResults is meaningful after this returns.
            dialog.ShowDialog();
        }
    }
}
