using System.Windows;
using System.Windows.Input;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// This class is to add support for requering the scroll to selected item in a ListBox as a side effect 
    /// of it's SelectedItem being modified.
    /// </summary>
    public class ListViewBinding
    {
        #region Attached Property  

        /// <summary>
        /// The default is a no-op command, and defaults raise no change callback. When a set value
        /// is not an ICommand, such as a null binding result, the callback substitutes
        /// ScrollIntoView on this ListView; that set calls it again with a non-null command, so it
        /// stops there.
        /// </summary>
        public static readonly DependencyProperty ScrollToItemProperty =
            DependencyProperty.RegisterAttached("ScrollToItem", typeof(ICommand), typeof(ListViewBinding),
            new PropertyMetadata(new RelayCommand((object param) => { }), OnScrollToEndPropertyChanged));

        /// <summary>
        /// Stored only; no change callback is attached.
        /// </summary>
        public static readonly DependencyProperty SelectedListViewItemProperty = 
            DependencyProperty.RegisterAttached("SelectedListViewItem", typeof(object), typeof(ListViewBinding));

        #endregion

        #region Attached Property Supporting Methods - "OnScrollToEndPropertyChanged"

        /// <summary>
        /// Has effect only on a ListView; other targets keep whatever value was set.
        /// </summary>
        static void OnScrollToEndPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var command = d.GetValue(ScrollToItemProperty) as ICommand;
            var scrollViewer = d as System.Windows.Controls.ListView;

            if (command == null && scrollViewer != null)
            {
                // binding is set in XVT using SetBinding, and if binding is null, it will use the defalt command setting above
                SetScrollToItem(scrollViewer, new RelayCommand(scrollViewer.ScrollIntoView));
            }
        }
        #endregion

        #region Attached Property Supporting Methods

        public static void SetScrollToItem(System.Windows.Controls.ListView scrollViewer, ICommand command)   
        {
            scrollViewer.SetValue(ScrollToItemProperty, command);
        }

        public static ICommand GetScrollToItem(System.Windows.Controls.ListView scrollViewer)
        {

            return (ICommand) scrollViewer.GetValue(ScrollToItemProperty);
        }


        public static void SetSelectedListViewItem(System.Windows.Controls.ListView scrollViewer, object item)
        {
            scrollViewer.SetValue(SelectedListViewItemProperty, item);
        }

        public static object GetSelectedListViewItem(System.Windows.Controls.ListView scrollViewer)
        {
            return scrollViewer.GetValue(SelectedListViewItemProperty);
        }
        #endregion
    }
}
