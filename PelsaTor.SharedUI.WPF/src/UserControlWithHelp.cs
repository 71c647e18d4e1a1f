namespace PelsaTor.SharedUI.WPF
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Base class for adding help capability
    /// </summary>
    public class UserControlWithHelp : UserControl
    {
        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnInitialized(System.EventArgs e)
        {
            // Runs once the control has finished initializing, so every derived control gets F1
            // help without calling anything itself.
            base.OnInitialized(e);
            this.InitHelpBinding();
        }

        /// <summary>
        /// Intialize HELP bindings
        /// </summary>
        protected virtual void InitHelpBinding()
        {
            // The binding sits on this control, so a Help command that an inner binding handles
            // first, as in the settings accordion, never reaches HelpExecute.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, new ExecutedRoutedEventHandler(this.HelpExecute), new CanExecuteRoutedEventHandler(this.CanHelpExecute)));
            // F1 pressed anywhere inside the control raises the Help command.
            this.InputBindings.Add(new InputBinding(ApplicationCommands.Help, new KeyGesture(Key.F1)));
        }

        /// <summary>
        /// Help can execute.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        protected virtual void CanHelpExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Setting to always executable, destination can override
            e.CanExecute = true;
        }

        /// <summary>
        /// Execute Help command
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        protected virtual void HelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // data context is VM of page in which this page is embedded
            IHelpProvider helpProvider = this.DataContext as IHelpProvider;
            // A data context that does not implement IHelpProvider makes F1 do nothing here.
            if (helpProvider != null)
            {
                helpProvider.ShowHelp();
            }
        }
    }
}
