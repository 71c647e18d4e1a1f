/*
 * Carries the item a routed event reports as re-selected: the constructor sets which routed event
 * the arguments belong to, and ReSelectedItem then returns the stored item read-only.
 */
using System.Windows;
using PelsaTor.Common;

namespace hp.BRANEREX.UI.Controls
{
    public class ItemReSelectedEventArgs : RoutedEventArgs
    {
        private object _reSelectedItem;

        #region Constructors

        public ItemReSelectedEventArgs(RoutedEvent id, object reSelectedItem)
        {
            RoutedEvent = id;
            _reSelectedItem = reSelectedItem;
        }

        #endregion

        #region Properties

        public object ReSelectedItem
        {
            get
            {
                return _reSelectedItem;
            }
        }

        #endregion
    }
}
