namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for DiagnosticsSettingsTab.xaml
    /// </summary>
    public partial class DiagnosticsSettingsTab : UserControlWithHelp
    {
        /// <summary>
        /// Initializes a new instance of the DiagnosticsSettingsTab class.
        /// </summary>
        public DiagnosticsSettingsTab()
        {
            // Inherits F1 help, which calls ShowHelp on an IHelpProvider data context.
            this.InitializeComponent();
        }
    }
}
