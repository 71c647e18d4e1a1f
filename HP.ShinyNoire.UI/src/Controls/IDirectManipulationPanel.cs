/*
 * Declares two scrolling operations for a panel: jump to the top or to the bottom.
 */
using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    interface IDirectManipulationPanel
    {
        void ScrollToTop();
        void ScrollToBottom();
    }
}
