namespace SeltaRel
{
    using System.Windows;
    using System.Windows.Input;
    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Interaction logic for SMS_Convo_Dialog.xaml
    /// </summary>
    public partial class SMS_Convo_Dialog
    {
        /// <summary>
        /// Initializes a new instance of the SMS_Convo_Dialog class.
        /// </summary>
        public SMS_Convo_Dialog()
        {
            this.InitializeComponent();
            // Same handler name as in NewConversationDialog. Here it binds Ctrl+Enter to
            // SMSConvoDialogViewModel's send command.
            this.DataContextChanged += this.NewConversationDialog_DataContextChanged;
        }

        void NewConversationDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hook up the "send on control-enter" keyboard shortcut
            SMSConvoDialogViewModel viewModel = this.DataContext as SMSConvoDialogViewModel;

            // Any other data context type leaves the current input bindings as they are.
            if (viewModel != null)
            {
                // Clear any keybindings and map the control-return shortcut
                this.InputBindings.Clear();
                // Clearing first keeps a single Ctrl+Enter binding when the view model changes.
                this.InputBindings.Add(new KeyBinding(viewModel.SendSmsCommand, new KeyGesture(Key.Return, ModifierKeys.Control)));
            }
        }
    }
}
