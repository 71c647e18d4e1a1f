/*
 * Modal wizard window that turns its view model's close request into a DialogResult. The
 * constructor gives the model this window as its owner, subscribes to RequestClose and sets the
 * model as DataContext. A static Shown flag on WWanActivationWizardVM is set true once the window
 * loads and false after it closes.
 */
using System.Windows;
using PelsaTor.UI.ViewModel;
using PelsaTor.Business.Controllers;
using hp.BRANEREX.UI.Controls;

namespace PelsaTor.SharedUI.WPF
{
    public partial class WizardDialog : StyleWindow
    {
        // DialogResult true -> Done
        // DialogResult false -> Cancel
        public WizardDialog(WizardViewModelBase viewModelBase)
        {
            InitializeComponent();
            // The owner is set before DataContext, so the model already has its window when
            // bindings first read it.
            viewModelBase.OwnerWindow = this;
            viewModelBase.RequestClose += wizardVM_RequestClose;
            DataContext = viewModelBase;
            this.Loaded += new RoutedEventHandler(WizardDialog_Loaded);
        }

        void WizardDialog_Loaded(object sender, RoutedEventArgs e)
        {
            WWanActivationWizardVM.Shown = true;
        }

        private void wizardVM_RequestClose(object sender, GenericEventArgs<WizardViewModelBase.WizardResults> e)
        {
            // Setting DialogResult closes a window shown with ShowDialog. Done gives true, while
            // Cancel and Close give false, and a value matched by no case leaves the dialog open.
            switch (e.Message)
            {
                case WizardViewModelBase.WizardResults.Done:
                    DialogResult = true;
                    break;
                case WizardViewModelBase.WizardResults.Cancel:
                case WizardViewModelBase.WizardResults.Close:
                    DialogResult = false;
                    break;
            }
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Cleared in OnClosed so the flag drops whether the dialog ended through the view
            // model or through the window itself.
            WWanActivationWizardVM.Shown = false;
            base.OnClosed(e);
        }
    }
}
