namespace PelsaTor.SharedUI.WPF
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WWanSimOperations.xaml
    /// </summary>
    public partial class WWanSimOperations : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the WWanSimOperations class.
        /// </summary>
        public WWanSimOperations()
        {
            // Plain UserControl with no F1 binding of its own.
            this.InitializeComponent();
        }
    }
}
