using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System;
using System.Windows.Data;
using PelsaTor.Resources.WPF;

using hp.BRANEREX.UI.Controls;


namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for DatePicker.xaml
    /// </summary>
    public partial class DatePicker : UserControl, INotifyPropertyChanged
    {
        // NOTE: Had to change picker type as it needed to be settable from the XAML
        #region Constants and Fields
        /// <summary>Type of picker instance</summary>
        public enum PickerTypes
        {
            /// <summary>
            /// An unset PickerType falls back to the default of the enum, which is BeginningDate,
            /// because PickerTypeProperty is registered without metadata.
            /// </summary>
            BeginningDate = 0,
            EndingDate = 1
        };

        /// <summary>Size of day items</summary>
        private Size _dayItemSize = new Size(45, 39);

        /// <summary>Animation that shows a day item</summary>
        private DoubleAnimation _shower =
            new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(150)));

        /// <summary>Animation that hides a day item</summary>
        private DoubleAnimation _hider = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(150)));

        /// <summary>Currently viewing date</summary>
        private DateTime _currentViewingDate;

        /// <summary>Currently selected date</summary>
        private DateTime _currentSelectedDate;

        /// <summary>Currently begin date</summary>
        private DateTime _currentBeginDate;

        /// <summary>Currently end date</summary>
        private DateTime _currentEndDate;

        /// <summary>List of days displayed on screen</summary>
        private ObservableCollection<DatePickerDayItem> _dates = new ObservableCollection<DatePickerDayItem>();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the DatePicker class.
        /// </summary>
        public DatePicker()
        {
            this.InitializeComponent();

            DateTimeFormatInfo DTFI = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            // The headers always run Sunday to Saturday, whatever the culture's first day of the
            // week, to match the grid, which starts each row on a Sunday.
            this.dayHeaderS.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Sunday);
            this.dayHeaderM.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Monday);
            this.dayHeaderT.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Tuesday);
            this.dayHeaderW.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Wednesday);
            this.dayHeaderTh.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Thursday);
            this.dayHeaderF.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Friday);
            this.dayHeaderSd.Content = DTFI.GetAbbreviatedDayName(DayOfWeek.Saturday);
            this.CancelButton.Content = SR.GetString("Global_Cancel");
            this.DoneButton.Content = SR.GetString("Global_Done");
        }
        #endregion

        #region Public Methods and Properties
        /// <summary>
        /// Gets or sets the currently viewing date.
        /// </summary>
        public DateTime CurrentViewingDate
        {
            get
            {
                return _currentViewingDate;
            }

            set
            {
                _currentViewingDate = value;
                // The month header binds to this property through DateMonthConverter, so it only
                // refreshes when this notification is raised.
                this.NotifyPropertyChanged("CurrentViewingDate");
            }
        }

        /// <summary>
        /// Initializes the datepicker.
        /// </summary>
        public void Init()
        {
            // Edits go to these working copies; BeginDate and EndDate stay unchanged until Uninit
            // (on Done, or when the owner's popup closes). Call Init before showing the picker,
            // because BindDaysList reads CurrentViewingDate.
            _currentBeginDate = this.BeginDate;
            _currentEndDate = this.EndDate;
            if (PickerType == PickerTypes.BeginningDate)
            {
                // Opening on the date being edited makes the calendar show that date's month
                // first.
                _currentSelectedDate = CurrentViewingDate = this.BeginDate;
            }
            else
            {
                _currentSelectedDate = CurrentViewingDate = this.EndDate;
            }

            this.BindDaysList();
        }

        /// <summary>
        /// Close the datepicker.
        /// </summary>
        public void Uninit()
        {
            // Writes the working copies back to the dependency properties: on Done, and when the
            // owner's popup closes. Cancel resets the working copies first, so it leaves the bound
            // values alone.
            this.BeginDate = _currentBeginDate;
            this.EndDate = _currentEndDate;
        }

        /// <summary>
        /// Gets size of Day Item
        /// </summary>
        /// <returns>Size of Day Item</returns>
        public Size DayItemSize
        {
            get
            {
                return _dayItemSize;
            }
        }
        #endregion

        #region DatePicker Logic

        /// <summary>
        /// Loads date and bind them to the days list.
        /// </summary>
        private void BindDaysList()
        {
            // The collection is rebuilt rather than updated, because the cell count changes from
            // month to month (28 to 42).
            _dates.Clear();
            bool isSpecial = false;
            int selectedIndex = -1;
            bool isCurrentMonth = false;
            bool isInRange = false;
            // Uses the invariant Gregorian calendar so the count agrees with the DateTime
            // constructor below, which is also Gregorian.
            int cellCount = CultureInfo.InvariantCulture.Calendar.GetDaysInMonth(CurrentViewingDate.Year, CurrentViewingDate.Month);
            int firstVisibleDayCounter = (int)new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, 1).DayOfWeek;
            int lastVisibleDayCounter = (int)new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, cellCount).DayOfWeek;
            // Pads to whole Sunday-to-Saturday weeks. Example: a 31-day month that starts on a
            // Wednesday (3) ends on a Friday (5), giving 31 + 3 + (6 - 5) = 35 cells, or five
            // rows.
            cellCount = cellCount + firstVisibleDayCounter + (6 - lastVisibleDayCounter);
            // The grid starts on the Sunday on or before the 1st.
            DateTime firstVisibleDay = new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, 1).Subtract(TimeSpan.FromDays(firstVisibleDayCounter));

            for (int i = 0; i < cellCount; i++)
            {
                DateTime tempDate = firstVisibleDay.AddDays(i);

                // The range is inclusive at both ends. CompareTo compares whole ticks and every
                // cell is at midnight, so a begin or end date that carries a time of day never
                // matches a cell exactly.
                if ((tempDate.CompareTo(_currentBeginDate) == 0 || tempDate.CompareTo(_currentBeginDate) > 0) &&
                    (tempDate.CompareTo(_currentEndDate) == 0 || tempDate.CompareTo(_currentEndDate) < 0))
                {
                    isInRange = true;
                }
                else
                {
                    isInRange = false;
                }

                // Comparing only the month is enough here: the padding is at most six days on each
                // side, so it never reaches the same month in another year.
                if (tempDate.Month == CurrentViewingDate.Month)
                {
                    isCurrentMonth = true;
                }
                else
                {
                    isCurrentMonth = false;
                }

                // When begin and end fall on the same day, this branch wins and the end branch is
                // not checked.
                if (tempDate.CompareTo(_currentBeginDate) == 0)
                {
                    isSpecial = true;
                    if (PickerType == PickerTypes.BeginningDate)
                    {
                        // If the edited date is not in the visible month, selectedIndex stays -1
                        // and the ListBox shows no selection.
                        selectedIndex = i;
                    }
                }
                else if (tempDate.CompareTo(_currentEndDate) == 0)
                {
                    isSpecial = true;
                    if (PickerType == PickerTypes.EndingDate)
                    {
                        selectedIndex = i;
                    }
                }
                else
                {
                    isSpecial = false;
                }

                _dates.Add(new DatePickerDayItem(tempDate, isInRange, isCurrentMonth, isSpecial));
            }

            this.DaysList.ItemsSource = _dates;
            // Setting this raises SelectionChanged. HandleSelectionChange then finds the same date
            // as _currentSelectedDate and does nothing more.
            this.DaysList.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Updates the date list
        /// </summary>
        private void UpdateDayList()
        {
            // Updates the existing items in place. It relies on _dates already holding the cells
            // for the same CurrentViewingDate, built by BindDaysList; otherwise the indexing below
            // runs out of range.
            bool isSpecial = false;
            int selectedIndex = -1;
            bool isCurrentMonth = false;
            bool isInRange = false;
            int cellCount = CultureInfo.InvariantCulture.Calendar.GetDaysInMonth(CurrentViewingDate.Year, CurrentViewingDate.Month);
            int firstVisibleDayCounter = (int)new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, 1).DayOfWeek;
            int lastVisibleDayCounter = (int)new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, cellCount).DayOfWeek;
            cellCount = cellCount + firstVisibleDayCounter + (6 - lastVisibleDayCounter);
            DateTime firstVisibleDay = new DateTime(CurrentViewingDate.Year, CurrentViewingDate.Month, 1).Subtract(TimeSpan.FromDays(firstVisibleDayCounter));

            for (int i = 0; i < cellCount; i++)
            {
                DateTime tempDate = firstVisibleDay.AddDays(i);

                if ((tempDate.CompareTo(_currentBeginDate) == 0 || tempDate.CompareTo(_currentBeginDate) > 0) &&
                    (tempDate.CompareTo(_currentEndDate) == 0 || tempDate.CompareTo(_currentEndDate) < 0))
                {
                    isInRange = true;
                }
                else
                {
                    isInRange = false;
                }

                if (tempDate.Month == CurrentViewingDate.Month)
                {
                    isCurrentMonth = true;
                }
                else
                {
                    isCurrentMonth = false;
                }

                if (tempDate.CompareTo(_currentBeginDate) == 0)
                {
                    isSpecial = true;
                    if (PickerType == PickerTypes.BeginningDate)
                    {
                        selectedIndex = i;
                    }
                }
                else if (tempDate.CompareTo(_currentEndDate) == 0)
                {
                    isSpecial = true;
                    if (PickerType == PickerTypes.EndingDate)
                    {
                        selectedIndex = i;
                    }
                }
                else
                {
                    isSpecial = false;
                }

                _dates[i].IsInRange = isInRange;
                _dates[i].IsInCurrentMonth = isCurrentMonth;
                // Both the begin and the end day get IsSelected, so both ends of the range stay
                // highlighted.
                _dates[i].IsSelected = isSpecial;
            }
        }
        #endregion

        #region Notification
        /// <summary>
        /// This event will be triggered to notify owner that the datepicker need to be closed.
        /// </summary>
        public static readonly System.Windows.RoutedEvent DatePickerCloseEvent =
            EventManager.RegisterRoutedEvent(
                "DatePickerClose",
                RoutingStrategy.Direct,
                typeof(RoutedEventHandler),
                typeof(DatePicker));

        /// <summary>
        /// This event will be triggered to notify owner that the datepicker need to be closed.
        /// </summary>
        public event RoutedEventHandler DatePickerClose
        {
            add
            {
                // The event uses Direct routing, so the handler has to be attached on this control
                // itself; the event does not bubble up to the owner.
                this.AddHandler(DatePickerCloseEvent, value);
            }

            remove
            {
                this.RemoveHandler(DatePickerCloseEvent, value);
            }
        }
        #endregion

        #region DependancyProperty
        /// <summary>
        /// Gets or sets the title of the date picker.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }

            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Title Dependancy Property
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DatePicker), new PropertyMetadata("Select a Date"));

        /// <summary>
        /// Gets or sets the begin date to be picked
        /// </summary>
        public DateTime BeginDate
        {
            get
            {
                return (DateTime)this.GetValue(BeginDateProperty);
            }

            set
            {
                this.SetValue(BeginDateProperty, value);
            }
        }

        /// <summary>
        /// BeginDate Dependancy Property
        /// </summary>
        public static readonly DependencyProperty BeginDateProperty =
            DependencyProperty.Register("BeginDate", typeof(DateTime), typeof(DatePicker), new PropertyMetadata(DateTime.Today));

        /// <summary>
        /// Gets or sets the end date to be picked
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return (DateTime)this.GetValue(EndDateProperty);
            }

            set
            {
                this.SetValue(EndDateProperty, value);
            }
        }

        /// <summary>
        /// EndDate Dependancy Property
        /// </summary>
        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register("EndDate", typeof(DateTime), typeof(DatePicker), new PropertyMetadata(DateTime.Today));

        /// <summary>
        /// Gets or sets the picker type
        /// </summary>
        public PickerTypes PickerType
        {
            get
            {
                return (PickerTypes)this.GetValue(PickerTypeProperty);
            }

            set
            {
                this.SetValue(PickerTypeProperty, value);
            }
        }

        /// <summary>
        /// PickerType Dependancy Property
        /// </summary>
        public static readonly DependencyProperty PickerTypeProperty =
            DependencyProperty.Register("PickerType", typeof(PickerTypes), typeof(DatePicker));
        #endregion

        #region Click Handlers

        /// <summary>
        /// Triggered when user wants to view the previous month.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Arguments provided for the event</param>
        private void HandlePrevious(object sender, RoutedEventArgs e)
        {
            // AddMonths clamps the day (the 31st becomes the last day of a shorter month). Only
            // the year and month are used, so this has no effect. The property is set first
            // because BindDaysList reads it.
            this.CurrentViewingDate = CurrentViewingDate.AddMonths(-1);
            this.BindDaysList();
        }

        /// <summary>
        /// Triggered when user wants to view the next month.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Arguments provided for the event</param>
        private void HandleNext(object sender, RoutedEventArgs e)
        {
            this.CurrentViewingDate = CurrentViewingDate.AddMonths(1);
            this.BindDaysList();
        }

        /// <summary>
        /// Triggered when a day is selected.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="args">Arguments provided for the event</param>
        public void HandleSelectionChange(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            // Clears the flag on the day that lost the selection; UpdateDayList below then sets
            // the flags again for the whole grid.
            if (args.RemovedItems.Count > 0)
            {
                ((DatePickerDayItem)args.RemovedItems[0]).IsSelected = false;
            }

            // Skips reselection of the current date, which includes the selection that
            // BindDaysList makes in code.
            if (args.AddedItems.Count > 0 && _currentSelectedDate.CompareTo(((DatePickerDayItem)args.AddedItems[0]).Date) != 0)
            {
                ((DatePickerDayItem)args.AddedItems[0]).IsSelected = true;
                _currentSelectedDate = ((DatePickerDayItem)args.AddedItems[0]).Date;
                if (PickerType == PickerTypes.BeginningDate)
                {
                    _currentBeginDate = _currentSelectedDate;
                    // Keeps begin <= end. Example: with a range of the 5th to the 10th, choosing
                    // the 12th as the begin moves both ends to the 12th.
                    if (_currentSelectedDate.CompareTo(_currentEndDate) > 0)
                    {
                        _currentEndDate = _currentSelectedDate;
                    }
                }
                else if (PickerType == PickerTypes.EndingDate)
                {
                    _currentEndDate = _currentSelectedDate;
                    // Same rule from the other side: an end chosen before the begin pulls the
                    // begin back to it.
                    if (_currentSelectedDate.CompareTo(_currentBeginDate) < 0)
                    {
                        _currentBeginDate = _currentSelectedDate;
                    }
                }

                this.UpdateDayList();
            }
        }

        /// <summary>
        /// Cancel data choice
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Arguments provided for the event</param>
        private void HandleCancel(object sender, RoutedEventArgs e)
        {
            // Resets the working copies; the dependency properties were never changed, so nothing
            // else needs to be undone.
            _currentBeginDate = this.BeginDate;
            _currentEndDate = this.EndDate;

            this.RaiseEvent(new RoutedEventArgs(DatePicker.DatePickerCloseEvent, null));
        }

        /// <summary>
        /// Save data choice
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Arguments provided for the event</param>
        private void HandleDone(object sender, RoutedEventArgs e)
        {
            // The new values are written before RaiseEvent runs its handlers, so the owner's close
            // handler reads them; an owner that closes its popup there (RangePicker) writes the
            // same through Uninit again.
            this.Uninit();
            this.RaiseEvent(new RoutedEventArgs(DatePicker.DatePickerCloseEvent, null));
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event to notify dependancy properties are changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify property is changed.
        /// </summary>
        /// <param name="property">Property name.</param>
        private void NotifyPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }

    #region DateMonthConverter Class
    /// <summary>
    /// This converter takes the Month and Year from a DateTime struct and converts it to Text
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class DateMonthConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>Converts DateTime value to its Month Year representation</summary>
        /// <param name="value">Incomming DateTime object</param>
        /// <param name="targetType">Converted Data Type</param>
        /// <param name="parameter">Parameters</param>
        /// <param name="culture">Given Culture</param>
        /// <returns>String representation of the given date. Follows the pattern Month Year</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casting throws if value is not a DateTime. The month name comes from the thread
            // culture, not from the culture parameter, and is followed by a space and the year.
            string month = Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(((DateTime)value).Month) + " ";

            return month + ((DateTime)value).Year.ToString();
        }

        /// <summary>Undefined reverse conversion</summary>
        /// <param name="value">This is ignored</param>
        /// <param name="typeTarget">This is ignored</param>
        /// <param name="parameter">This is ignored</param>
        /// <param name="culture">This is ignored</param>
        /// <returns>Returns null</returns>
        public object ConvertBack(object value, Type typeTarget, object parameter, CultureInfo culture)
        {
            // No reverse conversion; the binding only displays the month.
            return null;
        }
        #endregion
    }
    #endregion
}
