namespace PelsaTor.SharedUI.WPF
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using PelsaTor.UI.Models;
    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Interaction logic for NewConversationDialog.xaml
    /// </summary>
    public partial class NewConversationDialog : UserControlWithHelp
    {
        /// <summary>
        /// Initializes a new instance of the NewConversationDialog class.
        /// </summary>
        public NewConversationDialog()
        {
            this.InitializeComponent();
            // A data context set during InitializeComponent changes before this handler is
            // attached and raises nothing here.
            this.DataContextChanged += this.NewConversationDialog_DataContextChanged;
            this.ContactInfoTextField.SelectionChanged += this.ContactInfoTextField_SelectionChanged;
        }

        /// <summary>
        /// Copies the text box's caret and selection into the TextBoxBinding attached properties,
        /// so whatever binds to them follows the user's selection.
        /// </summary>
        private void ContactInfoTextField_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (ContactInfoTextField.SelectionStart != TextBoxBinding.GetSelectionStart(ContactInfoTextField))
            {
                TextBoxBinding.SetSelectionStart(ContactInfoTextField, ContactInfoTextField.SelectionStart);
            }

            if (ContactInfoTextField.SelectionLength != TextBoxBinding.GetSelectionLength(ContactInfoTextField))
            {
                TextBoxBinding.SetSelectionLength(ContactInfoTextField, ContactInfoTextField.SelectionLength);
            }
        }

        void NewConversationDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hook up the "send on control-enter" keyboard shortcut
            NewConversationDialogViewModel viewModel = this.DataContext as NewConversationDialogViewModel;

            // A data context of another type leaves the existing input bindings untouched.
            if (viewModel != null)
            {
                // Clear any keybindings and map the control-return shortcut
                this.InputBindings.Clear();
                // Each new view model replaces the previous shortcut, so only one Ctrl+Enter
                // binding exists.
                this.InputBindings.Add(new KeyBinding(viewModel.SendSmsCommand, new KeyGesture(Key.Return, ModifierKeys.Control)));
            }
        }

        #region Listview events
        /// <summary>
        /// Handles a click on a contact row's template grid and passes that row's item to
        /// ListViewBinding on the enclosing ListView.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // If the grid's direct visual parent is not a ListViewItem, currentParent is null and
            // the loop never runs.
            ListViewItem listViewItem = VisualTreeHelper.GetParent(sender as Grid) as ListViewItem;
            ListView listView = null;
            DependencyObject currentParent = listViewItem;

            // The selected item within a ListView is often a component within an Item Template of the ListView
            // rather than the item itself. The following code finds the list item within the list view.
            while (listView == null && currentParent != null)
            {
                // Climbs one visual parent at a time until a ListView is found or the tree root is
                // passed.
                currentParent = VisualTreeHelper.GetParent(currentParent);
                listView = currentParent as ListView;

                if (listView != null)
                {
                    // Finding a ListView ends the loop at the next check, so only the nearest one
                    // is updated.
                    ListViewBinding.SetSelectedListViewItem(listView, listViewItem.Content);
                }
            }
        }
        #endregion // Listview events
    }
}
