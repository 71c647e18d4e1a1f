namespace PelsaTor.SharedUI.WPF
{
    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Interaction logic for Phonebook.xaml
    /// </summary>
    public partial class Phonebook : UserControlWithHelp
    {
        /// <summary>
        /// Initializes a new instance of the Phonebook class.
        /// </summary>
        public Phonebook()
        {
            // Inherits F1 help through UserControlWithHelp.
            this.InitializeComponent();
        }
    }
}
