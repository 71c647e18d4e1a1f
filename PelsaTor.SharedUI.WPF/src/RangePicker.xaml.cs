/*
 * Code-behind for a date-range control in which two popups, each anchored to a stack panel, hold
 * the begin and end date pickers. Opening a popup initializes its picker, the popup-closed
 * handlers uninitialize it, and the close handlers only clear IsOpen. Dependency properties carry
 * the From/To labels, the orientation and both dates, and the date callbacks turn an unset
 * DateTime into today's date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PelsaTor.SharedUI.WPF
{
    public partial class RangePicker : UserControl
    {
        public RangePicker()
        {
            InitializeComponent();
            // Config Popup's to point to their StackPanels
            BeginDatePopup.PlacementTarget = BeginSP;
            EndDatePopup.PlacementTarget = EndSP;
        }

        #region Handle Date Picker Open
        /// <summary>
        /// Init runs on every open, after IsOpen is set, and is balanced by Uninit in the matching
        /// popup-closed handler.
        /// </summary>
        private void HandleShowStartDatePicker(object sender, EventArgs e)
        {
            BeginDatePopup.IsOpen = true;
            BeginDatePicker.Init();
        }

        private void HandleShowEndDatePicker(object sender, EventArgs e)
        {
            EndDatePopup.IsOpen = true;
            EndDatePicker.Init();
        }
        #endregion Handle Date Picker Open

        #region Handle Date Picker Closed
        public void HandleBeginDatePopupClosed(object sender, EventArgs e)
        {
            BeginDatePicker.Uninit();
        }

        public void HandleEndDatePopupClosed(object sender, EventArgs e)
        {
            EndDatePicker.Uninit();
        }
        #endregion Handle Date Picker Closed

        #region Handle Date Picker Close
        /// <summary>
        /// Only hides the popup; the picker's Uninit is left to the popup-closed handler.
        /// </summary>
        public void HandleBeginPickerClose(object sender, RoutedEventArgs e)
        {
            BeginDatePopup.IsOpen = false;
        }

        public void HandleEndPickerClose(object sender, RoutedEventArgs e)
        {
            EndDatePopup.IsOpen = false;
        }
        #endregion Handle Date Picker Close

        #region Dependency Properties
        /// <summary>
        /// The label texts default to "From:" and "To:" until set or bound.
        /// </summary>
        public static readonly DependencyProperty FromTextProperty = DependencyProperty.Register("FromText", typeof(string), typeof(RangePicker), new PropertyMetadata("From:"));
        public static readonly DependencyProperty ToTextProperty = DependencyProperty.Register("ToText", typeof(string), typeof(RangePicker), new PropertyMetadata("To:"));

        public string FromText
        {
            get { return (string)GetValue(FromTextProperty); }
            set { SetValue(FromTextProperty, value); }
        }

        public string ToText
        {
            get { return (string)GetValue(ToTextProperty); }
            set { SetValue(ToTextProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(RangePicker), new PropertyMetadata(Orientation.Horizontal));

        public DateTime BeginDate
        {
            get { return (DateTime)GetValue(BeginDateProperty); }
            set { SetValue(BeginDateProperty, value); }
        }

        /// <summary>
        /// The default DateTime.Today is read once, when the type's static fields initialize, so
        /// every instance starts with that day's date until a value is set.
        /// </summary>
        public static readonly DependencyProperty BeginDateProperty = DependencyProperty.Register("BeginDate", typeof(DateTime), typeof(RangePicker), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnBeginDateChanged)));

        /// <summary>
        /// Turns default(DateTime), 1 January of year 1, into today; for example, a binding that
        /// pushes an unset DateTime leaves BeginDate at today. The nested set re-enters this
        /// callback once with today's date, which fails the test, so the recursion stops there.
        /// </summary>
        private static void OnBeginDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangePicker t = d as RangePicker;
            if (t != null)
            {
                if (t.BeginDate.Equals(new DateTime(1, 1, 1)))
                {
                    t.BeginDate = DateTime.Today;
                }
            }
        }

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }

        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register("EndDate", typeof(DateTime), typeof(RangePicker), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnEndDateChanged)));

        /// <summary>
        /// Applies the same rule to EndDate. The two dates are not compared with each other, so
        /// EndDate can precede BeginDate.
        /// </summary>
        private static void OnEndDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangePicker t = d as RangePicker;
            if (t != null)
            {
                if (t.EndDate.Equals(new DateTime(1, 1, 1)))
                {
                    t.EndDate = DateTime.Today;
                }
            }
        }
        #endregion Dependency Properties
    }
}
