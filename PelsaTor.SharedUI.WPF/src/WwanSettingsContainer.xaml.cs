/*
 * Shows the WWAN settings container, which gets F1 help from its base class, and sends help for an
 * accordion to its open section. The handler walks the accordion's items and, for each expander
 * that is expanded or focused, asks its content presenter's content to show help if that content
 * is a help provider.
 */
namespace PelsaTor.SharedUI.WPF
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using hp.BRANEREX.UI.Controls;

    using PelsaTor.UI.ViewModel;

    /// <summary>
    /// Interaction logic for WWanSettingsContainer.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public partial class WWanSettingsContainer : UserControlWithHelp
    {
        /// <summary>
        /// Initializes a new instance of the WWanSettingsContainer class.
        /// </summary>
        public WWanSettingsContainer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless the sender is an Accordion, and never marks the event handled.
        /// </summary>
        private void ElementHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Accordion accordion = sender as Accordion;
            if (accordion != null)
            {
                // help ont the menu, look for the Content of the expanded Expander item
                foreach (var item in accordion.Items)
                {
                    var exp = item as Expander;
                    if (exp != null)
                    {
                        // A focused but collapsed expander also matches, and every match shows
                        // help, so two open sections give two help calls.
                        if (exp.IsExpanded || exp.IsFocused)
                        {
                            // Only content wrapped in a ContentPresenter is checked; any other
                            // content yields no help.
                            ContentPresenter cp = exp.Content as ContentPresenter;
                            if (cp != null)
                            {
                                var helper = cp.Content as IHelpProvider;
                                if (helper != null)
                                {
                                    helper.ShowHelp();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
