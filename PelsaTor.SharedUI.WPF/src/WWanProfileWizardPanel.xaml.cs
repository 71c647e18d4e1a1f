/*
 * Shows a modal warning dialog whenever the view model in DataContext raises
 * OnShowUIWarningDialog, and returns the dialog's result to that view model. The handler is kept
 * to a single subscription: DataContextChanged moves it from the old context to the new one,
 * Loaded re-adds it, and Unloaded removes it. _viewModel holds only the most recent cast.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WWanProfileWizardPanel.xaml
    /// </summary>
    public partial class WWanProfileWizardPanel : UserControl
    {
        PelsaTor.UI.ViewModel.WWanProfileWizardPanelViewModel _viewModel = null;
        public WWanProfileWizardPanel()
        {
            InitializeComponent();
            DataContextChanged += new DependencyPropertyChangedEventHandler(WWanProfileWizardPanel_DataContextChanged);
            this.Unloaded += new RoutedEventHandler(WWanProfileWizardPanel_Unloaded);
        }

        /// <summary>
        /// Detaches on unload; attaching happens in DataContextChanged and again on a later Loaded.
        /// </summary>
        void WWanProfileWizardPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                _viewModel = DataContext as WWanProfileWizardPanelViewModel;
                if (_viewModel != null)
                {
                    _viewModel.OnShowUIWarningDialog -=_viewModel_OnShowUIWarningDialog;
                }
            }
        }



        void WWanProfileWizardPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the previous context stops a replaced view model from opening dialogs
            // through this panel.
            if (e.OldValue != null)
            {
                _viewModel = e.OldValue as WWanProfileWizardPanelViewModel;
                if (_viewModel != null)
                {
                    _viewModel.OnShowUIWarningDialog -= _viewModel_OnShowUIWarningDialog;
                }
            }

            if(e.NewValue != null)
            {
                _viewModel = e.NewValue as WWanProfileWizardPanelViewModel;
                if (_viewModel != null)
                {
                    _viewModel.OnShowUIWarningDialog += new WWanProfileWizardPanelViewModel.ShowUIWarningDialog(_viewModel_OnShowUIWarningDialog);
                }
            }


        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as WWanProfileWizardPanelViewModel;
            if (_viewModel != null)
            {
                // Removing first means that if DataContextChanged already subscribed, the handler
                // still ends up attached only once; removing a delegate that is not attached does
                // nothing.
                _viewModel.OnShowUIWarningDialog -= _viewModel_OnShowUIWarningDialog;
                _viewModel.OnShowUIWarningDialog += _viewModel_OnShowUIWarningDialog;
            }
        }

        /// <summary>
        /// Blocks until the user dismisses the warning; DialogResults becomes the value handed back
        /// to the code that raised the event.
        /// </summary>
        private bool _viewModel_OnShowUIWarningDialog(string warningString)
        {
            EndeavorCommonWarningMessage warningMessage = new EndeavorCommonWarningMessage();
            warningMessage.ShowDialog(warningString, "Network Link Console");
            return warningMessage.DialogResults;
        }

    }
}
