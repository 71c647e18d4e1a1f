/*
 * A WPF control for one day cell of a date picker: it holds a fixed date plus three bool
 * dependency properties (in range, in current month, selected) that a style or template can bind
 * or trigger on, and its constructor sets all four at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    public class DatePickerDayItem : Control
    {
        /// <summary>
        /// Only the constructor assigns this, so a cell keeps one date for its lifetime.
        /// </summary>
        private DateTime _date;

        public DateTime Date
        {
            get { return _date; }
        }

        /// <summary>
        /// Each flag defaults to false until the constructor sets it.
        /// </summary>
        public static readonly DependencyProperty IsInRangeProperty =
            DependencyProperty.Register("IsInRange", typeof(bool), typeof(DatePickerDayItem),
                                        new PropertyMetadata(false));

        public bool IsInRange
        {
            get { return (bool)GetValue(IsInRangeProperty); }
            set { SetValue(IsInRangeProperty, value); }
        }

        public static readonly DependencyProperty IsInCurrentMonthProperty =
            DependencyProperty.Register("IsInCurrentMonth", typeof(bool), typeof(DatePickerDayItem),
                                        new PropertyMetadata(false));

        public bool IsInCurrentMonth
        {
            get { return (bool)GetValue(IsInCurrentMonthProperty); }
            set { SetValue(IsInCurrentMonthProperty, value); }
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DatePickerDayItem),
                                        new PropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        static DatePickerDayItem()
        {
            // Makes WPF look up a theme style keyed by this type rather than using the one for
            // Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DatePickerDayItem), new FrameworkPropertyMetadata(typeof(DatePickerDayItem)));
        }

        public DatePickerDayItem(DateTime date, bool isInSelectedRange, bool isInCurrentMonth, bool isSelected)
        {
            _date = date;
            // These are local values, so they take precedence over style setters.
            IsInRange = isInSelectedRange;
            IsInCurrentMonth = isInCurrentMonth;
            IsSelected = isSelected;
        }
    }
}
