/*
 * A ListView that sorts its items when a grid column header is clicked. Header clicks bubble up as
 * routed Click events to one handler. The handler picks a direction, toggling it when the same
 * header is clicked twice in a row. It takes the property name from the column's SortPropertyName
 * or from its DisplayMemberBinding path. It then applies a single SortDescription to the default
 * view of ItemsSource and swaps header templates to show the sort state. The last header and
 * direction are kept between clicks, and they change only after a sort has been applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// A ListView that adds the ability to sort the collection when gridview columns
    /// are clicked
    /// </summary>
    public class SortableListView : ListView
    {
        /// <summary>
        /// Templates given to a header by its sort state; if one is never set, assigning it clears
        /// that header's template.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderSortedAscendingTemplateProperty;
        public static readonly DependencyProperty ColumnHeaderSortedDescendingTemplateProperty;
        public static readonly DependencyProperty ColumnHeaderNotSortedTemplateProperty;

        static SortableListView()
        {
            // register the DepedencyProperties
            ColumnHeaderSortedAscendingTemplateProperty = DependencyProperty.Register
                ("ColumnHeaderSortedAscendingTemplate", typeof(DataTemplate), typeof(SortableListView));

            ColumnHeaderSortedDescendingTemplateProperty = DependencyProperty.Register
                ("ColumnHeaderSortedDescendingTemplate", typeof(DataTemplate), typeof(SortableListView));

            ColumnHeaderNotSortedTemplateProperty = DependencyProperty.Register
                ("ColumnHeaderNotSortedTemplate", typeof(DataTemplate), typeof(SortableListView));
        }


        //
        // ColumnHeaderSortedAscendingTemplate 
        //
        private GridViewColumnHeader _lastHeaderClicked = null;
        /// <summary>
        /// Read only when the same header is clicked again, so it has meaning only together with
        /// _lastHeaderClicked.
        /// </summary>
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        public DataTemplate ColumnHeaderSortedAscendingTemplate
        {
            get { return (DataTemplate)GetValue(ColumnHeaderSortedAscendingTemplateProperty); }
            set { SetValue(ColumnHeaderSortedAscendingTemplateProperty, value); }
        }

        //
        // ColumnHeaderSortedDescendingTemplate 
        //
        public DataTemplate ColumnHeaderSortedDescendingTemplate
        {
            get { return (DataTemplate)GetValue(ColumnHeaderSortedDescendingTemplateProperty); }
            set { SetValue(ColumnHeaderSortedDescendingTemplateProperty, value); }
        }

        //
        // ColumnHeaderNotSortedTemplate 
        //
        public DataTemplate ColumnHeaderNotSortedTemplate
        {
            get { return (DataTemplate)GetValue(ColumnHeaderNotSortedTemplateProperty); }
            set { SetValue(ColumnHeaderNotSortedTemplateProperty, value); }
        }



        protected override void OnInitialized(EventArgs e)
        {
            // GridViewColumnHeader derives from ButtonBase, so one handler on the list catches
            // every header click. Other button clicks also arrive here and are filtered out by the
            // cast in the handler.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
            base.OnInitialized(e);
        }


        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            // The padding header fills space past the last column and has no column to sort.
            if (headerClicked == null || headerClicked.Role == GridViewColumnHeaderRole.Padding) return;            

            ListSortDirection direction;
            // Example: clicking Name gives ascending, clicking Name again gives descending, and a
            // third time gives ascending; then clicking Age restarts at ascending.
            if (headerClicked != _lastHeaderClicked)
            {
                direction = ListSortDirection.Ascending;
            }
            else
            {
                if (_lastDirection == ListSortDirection.Ascending)
                {
                    direction = ListSortDirection.Descending;
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }
            }

            bool sortSuccessful = false;

            // try to sort based on the SortPropertyName property of the column (if our custom column type)
            SortableGridViewColumn gridViewColumn = headerClicked.Column as SortableGridViewColumn;

            // An explicit SortPropertyName takes precedence over the column's display binding.
            if (gridViewColumn != null && !String.IsNullOrEmpty(gridViewColumn.SortPropertyName))
            {
                Sort(gridViewColumn.SortPropertyName, direction);
                sortSuccessful = true;
            }
            else
            {
                // if the column is not the specific SortableGridViewColumn, then a sort will be attempted on the column binding property
                if (headerClicked.Column.DisplayMemberBinding != null)
                {
                    // A DisplayMemberBinding that is not a plain Binding gives no path, and the
                    // click is ignored.
                    Binding b = headerClicked.Column.DisplayMemberBinding as Binding;
                    if (b != null)
                    {
                        Sort(b.Path.Path, direction);
                        sortSuccessful = true;
                    }
                }
            }

            // When no property is found, templates and remembered state stay unchanged, so the
            // next toggle still follows the last sorted header.
            if (!sortSuccessful) return;

            if (direction == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = ColumnHeaderSortedAscendingTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = ColumnHeaderSortedDescendingTemplate;

            }
            // The previously sorted header goes back to the not-sorted template, so only one
            // header shows a sort arrow.
            if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
            {
                _lastHeaderClicked.Column.HeaderTemplate = ColumnHeaderNotSortedTemplate;
            }

            _lastHeaderClicked = headerClicked;
            _lastDirection = direction;
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // A null ItemsSource gives no default view, and nothing is sorted.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(ItemsSource);
            if (dataView != null)
            {
                // Cleared first, so the view sorts by exactly one column at a time.
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                // Makes the view reorder its items at once with the new description.
                dataView.Refresh();
            }
        }


    }
}
