using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// This class extends GridViewColumn so that you can set a SortPropertyName on
    /// the column which specifies what the class should use for sorting
    /// </summary>
    public class SortableGridViewColumn : GridViewColumn
    {
        public SortableGridViewColumn() : base() { }

        /// <summary>
        /// Property path given to SortDescription on a header click; when null or empty, the list
        /// falls back to the column's DisplayMemberBinding path.
        /// </summary>
        public string SortPropertyName
        {
            get { return (string)GetValue(SortFieldProperty); }
            set { SetValue(SortFieldProperty, value); }
        }

        public static readonly DependencyProperty SortFieldProperty =
            DependencyProperty.Register("SortPropertyName", typeof(string),
            typeof(SortableGridViewColumn));
    }
}
