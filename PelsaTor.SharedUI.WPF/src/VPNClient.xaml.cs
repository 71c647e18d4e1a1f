namespace PelsaTor.SharedUI.WPF
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for VPNClient.xaml
    /// </summary>
    public partial class VPNClient : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the VPNClient class.
        /// </summary>
        public VPNClient()
        {
            // The layout is an empty grid. This only loads it.
            this.InitializeComponent();
        }
    }
}
