namespace PelsaTor.SharedUI.WPF
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using PelsaTor.UI.Models;
    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Interaction logic for WWanCurrentCarrierPane.xaml
    /// </summary>
    public partial class WWanCurrentCarrierPane : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the WWanCurrentCarrierPane class.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public WWanCurrentCarrierPane()
        {
            // Does not derive from UserControlWithHelp, so F1 here only reaches an enclosing
            // control's help handling.
            this.InitializeComponent();
        }
    }
}
