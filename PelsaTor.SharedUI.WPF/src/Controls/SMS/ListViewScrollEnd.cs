/*
 * Attached-property helper that scrolls a ListView to its last item. Whenever the attached bool
 * changes on a ListView, the change callback brings the final item into view. The stored value
 * itself is otherwise never read.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF.Controls.SMS
{
    public class ListViewScrollEnd
    {
        public static bool k;
        ~ListViewScrollEnd()
        {
            k = false;
        }

        private ListViewScrollEnd()
        {
            k = true;
        }

        public static readonly DependencyProperty IsScrollEndListViewNeedProperty =
        DependencyProperty.RegisterAttached("IsScrollEndListViewNeedProperty", typeof(bool),
          typeof(ListViewScrollEnd), new UIPropertyMetadata(false, OnIsScrollEndListViewNeedProperty));

        public static bool GetIsScrollEndListViewNeedProperty(ListView listView)
        {

            return (bool)listView.GetValue(IsScrollEndListViewNeedProperty);
        }
        public static void SetIsScrollEndListViewNeedProperty(ListView listView, bool value)
        {
            listView.SetValue(IsScrollEndListViewNeedProperty, value);

        }

        /// <summary>
        /// WPF runs this only when the value really changes, so setting the same value twice does
        /// nothing. Flipping it either way, to true or to false, triggers a scroll.
        /// </summary>
        private static void OnIsScrollEndListViewNeedProperty(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var listview = depObj as ListView;
            // Attached to anything other than a ListView, the property is ignored.
            if (listview == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            // An empty list has no last item to index, so nothing is scrolled.
            if (listview.Items.Count > 0)
            {
                listview.ScrollIntoView(listview.Items[listview.Items.Count - 1]);
            }
        }
    }
}
