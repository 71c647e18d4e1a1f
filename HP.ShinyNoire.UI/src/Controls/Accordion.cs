/*
 * Collapses the other Expander items whenever one of them expands, so that expanding one closes
 * the rest. The handlers are attached when the template is applied.
 */
using System.Windows;
using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    public class Accordion : ItemsControl
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Only items present when the template is applied get a handler, and items that are
            // not Expanders are skipped.
            foreach (var item in Items)
            {
                var childExpander = item as Expander;
                if (childExpander != null)
                {
                    childExpander.Expanded += new RoutedEventHandler(this.expander_Expanded);
                }
            }
        }

        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            foreach (var item in Items)
            {
                var childExpander = item as Expander;
                // Skipping the sender keeps the expander that just opened expanded.
                if (childExpander != null && childExpander != sender)
                {
                    childExpander.IsExpanded = false;
                }
            }
        }
    }
}
