/*
 * Page-index navigator that keeps CurrentIndex inside a MinIndex..MaxIndex range and mirrors it in
 * a row of numbered ToggleButton circles plus left and right step buttons. Coerce callbacks keep
 * MinIndex no greater than MaxIndex and clamp CurrentIndex to the range. Changed callbacks then
 * grow or shrink the circle list, pull CurrentIndex back inside a shrunken range, and refresh
 * which circle is checked and which step buttons are enabled. Each circle stores its page number
 * as an int in Content, which the click and update code read back. The circle container is shown
 * only when the page count reaches ShowArrowsFromPageCount.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for PageNavigator.xaml
    /// </summary>
    public partial class PageNavigator : UserControl
    {
        ///<summary>
        /// The MaxIndex DependencyProperty
        ///</summary>
        public static readonly DependencyProperty MaxIndexProperty =
            DependencyProperty.Register(
            "MaxIndex",
            typeof(int),
            typeof(PageNavigator),
            new PropertyMetadata(0,
                new PropertyChangedCallback(MaxIndexPropertyChanged),
                new CoerceValueCallback(MaxIndexPropertyCoerce )));

        ///<summary>
        /// The MinIndex DependencyProperty
        ///</summary>
        public static readonly DependencyProperty MinIndexProperty =
            DependencyProperty.Register(
            "MinIndex",
            typeof(int),
            typeof(PageNavigator),
            new PropertyMetadata(0,
                new PropertyChangedCallback(MinIndexPropertyChanged),
                new CoerceValueCallback(MinIndexPropertyCoerce )));

        ///<summary>
        /// The CurrentIndex DependencyProperty
        ///</summary>
        public static readonly DependencyProperty CurrentIndexProperty =
            DependencyProperty.Register(
            "CurrentIndex",
            typeof(int),
            typeof(PageNavigator),
            new PropertyMetadata(0,
                new PropertyChangedCallback(CurrentIndexPropertyChanged),
                new CoerceValueCallback(CurrentIndexPropertyCoerce)));

        /// <summary>
        /// The ShowArrowsFromPageCount DependencyProperty
        /// </summary>
		public static readonly DependencyProperty ShowArrowsFromPageCountProperty =
            DependencyProperty.Register(
			"ShowArrowsFromPageCount",
			typeof (int),
			typeof (PageNavigator),
			new PropertyMetadata(1, new PropertyChangedCallback(ShowArrowsWhenPagesMoreThanChanged), new CoerceValueCallback(ShowArrowsWhenPagesMoreThanCoerce)));

        /// <summary>
        /// Zero or negative requests become 0. Because the page count is always at least 1, a
        /// threshold of 0 or 1 always lets the circles show.
        /// </summary>
        private static object ShowArrowsWhenPagesMoreThanCoerce(DependencyObject d, object basevalue)
        {
            return ((int)basevalue) > 0 ? basevalue : 0;
        }

        private static void ShowArrowsWhenPagesMoreThanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                // The circles are visible only when the page count (MaxIndex - MinIndex + 1) is at
                // least the threshold. For example, MinIndex 0 and MaxIndex 4 give 5 pages, so a
                // threshold of 5 shows the circles and 6 collapses them.
                temp._itemsCircles.Visibility = (int)e.NewValue <= temp.MaxIndex - temp.MinIndex + 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public int ShowArrowsFromPageCount
        {
            get { return (int)GetValue(ShowArrowsFromPageCountProperty); }
            set { SetValue(ShowArrowsFromPageCountProperty, value); }
        }


        /// <summary>
        /// Max index for this navigator
        /// </summary>
        public int MaxIndex
        {
            get { return (int)GetValue(MaxIndexProperty); }
            set { SetValue(MaxIndexProperty, value); }
        }

        /// <summary>
        /// Min index for this navigator
        /// </summary>
        public int MinIndex
        {
            get { return (int)GetValue(MinIndexProperty); }
            set { SetValue(MinIndexProperty, value); }
        }

        /// <summary>
        /// The current index to show
        /// </summary>
        public int CurrentIndex
        {
            get { return (int)GetValue(CurrentIndexProperty); }
            set { SetValue(CurrentIndexProperty, value); }
        }

        /// <summary>
        /// Clamps any requested index into [MinIndex, MaxIndex]. With a range of 0..4, a request of
        /// -1 becomes 0 and 7 becomes 4, which keeps the step-button handlers from leaving the
        /// range.
        /// </summary>
        private static object CurrentIndexPropertyCoerce(DependencyObject d, object basevalue)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                if ((int)basevalue < temp.MinIndex)
                {
                    return temp.MinIndex;
                }
                if ((int)basevalue > temp.MaxIndex)
                {
                   return temp.MaxIndex;
                }
            }
            return basevalue;
        }


        private static void CurrentIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                // The step buttons are refreshed first. Then every circle is checked or unchecked
                // so that only the one whose Content equals the new index stays checked.
                CheckButtonLeftRightEnabled(temp);
                foreach (ToggleButton button in temp._itemsCircles.Items)
                {
                    int tag = (int)button.Content;
                    if (tag == (int)e.NewValue)
                    {
                        button.IsChecked = true;
                    }
                    else
                    {
                        button.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Right is enabled only below MaxIndex and left only above MinIndex, so each step button
        /// is disabled at its end. When MinIndex equals MaxIndex, both are disabled.
        /// </summary>
        private static void CheckButtonLeftRightEnabled(PageNavigator temp)
        {
            temp._pageButtonRight.IsEnabled = temp.CurrentIndex < temp.MaxIndex;
            temp._pageButtonLeft.IsEnabled = (temp.CurrentIndex > temp.MinIndex);
        }

        /// <summary>
        /// Keeps MinIndex from passing MaxIndex. Together with MaxIndexPropertyCoerce this holds
        /// MinIndex ≤ MaxIndex, so the page count is never below 1.
        /// </summary>
        private static object MinIndexPropertyCoerce(DependencyObject d, object basevalue)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                if ((int)basevalue > temp.MaxIndex)
                {
                    return temp.MaxIndex;
                }
            }
            return basevalue;
        }

        private static void MinIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                // CurrentIndex is not re-coerced on its own when a bound moves, so it is raised
                // explicitly. Assigning it runs its own coercion and changed callback before the
                // circles are rebuilt.
                if ((int)e.NewValue > temp.CurrentIndex)
                {
                    temp.CurrentIndex = (int)e.NewValue;
                }
                ReupdateCirclesByMin(temp, (int)e.NewValue, (int)e.OldValue);
            }
        }

        private static object MaxIndexPropertyCoerce(DependencyObject d, object basevalue)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                if ((int)basevalue < temp.MinIndex)
                {
                    return temp.MinIndex;
                }
            }
            return basevalue;
        }

        private static void MaxIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temp = (PageNavigator)d;
            if (temp != null)
            {
                // Mirror of the MinIndex case: a lowered maximum drags CurrentIndex down before
                // the surplus circles are removed.
                if ((int)e.NewValue < temp.CurrentIndex)
                {
                    temp.CurrentIndex = (int)e.NewValue;
                }
                ReupdateCirclesByMax(temp, (int)e.NewValue, (int)e.OldValue);
            }
        }

        private static void ReupdateCirclesByMax(PageNavigator sender, int newValue, int oldValue)
        {
            // Control state may only be touched on its dispatcher thread. Calls from other threads
            // are sent back through a synchronous Dispatcher.Invoke of this same method.
            if (sender.Dispatcher.CheckAccess())
            {
                sender._itemsCircles.Visibility = sender.ShowArrowsFromPageCount <= sender.MaxIndex - sender.MinIndex + 1 ? Visibility.Visible : Visibility.Collapsed;
				// Growth appends one circle per new page. For example, going from 2 to 4 adds
				// circles labelled 3 and 4 at the end, which keeps the ascending order.
				if (newValue > oldValue)
				{
					for (int i = oldValue + 1; i < newValue + 1; i++)
					{
						ToggleButton button = new ToggleButton();
						button.Content = i;
						button.Click += sender.circle_Click;
						sender._itemsCircles.Items.Add(button);
					}
				}
				else
				{
					Collection<ToggleButton> mustBeRemoved = new Collection<ToggleButton>();
				    foreach (ToggleButton item in sender._itemsCircles.Items)
				    {
				        int tag = (int)item.Content;
				        // When the range has collapsed to one page (MinIndex equals the new
				        // maximum), every circle except that page is removed. Otherwise only
				        // circles above the new maximum are removed.
				        if (sender.MinIndex == newValue)
				        {
				            if (tag != newValue)
				            {
                                mustBeRemoved.Add(item);
                            }
				        }
				        else
                        {
                            if (tag > newValue)
                            {
                                mustBeRemoved.Add(item);
                                item.Click -= sender.circle_Click;
                            }
                        }
				    }

					// Removal happens in a second pass because the Items collection cannot be
					// changed while it is being enumerated.
					foreach (ToggleButton button in mustBeRemoved)
					{
						sender._itemsCircles.Items.Remove(button);
					}
					mustBeRemoved.Clear();
				}
                CheckButtonLeftRightEnabled(sender);
            }
            else
            {
                sender.Dispatcher.Invoke(new Action<PageNavigator, int, int>(ReupdateCirclesByMax), new object[] { sender, newValue, oldValue });
            }
        }

		/// <summary>
		/// Counterpart of ReupdateCirclesByMax for MinIndex changes, with the same dispatcher check
		/// and visibility update.
		/// </summary>
		private static void ReupdateCirclesByMin(PageNavigator sender, int newValue, int oldValue)
		{
			if (sender.Dispatcher.CheckAccess())
			{
				sender._itemsCircles.Visibility = sender.ShowArrowsFromPageCount <= sender.MaxIndex - sender.MinIndex + 1 ? Visibility.Visible : Visibility.Collapsed;
				if(newValue < oldValue)
				{
					// Circles for the new lower pages can only be appended at the end, so at first
					// they are out of order.
					for(int i = newValue; i < oldValue; i ++)
					{
						ToggleButton button = new ToggleButton();
						button.Content = i ;
						button.Click += sender.circle_Click;
						sender._itemsCircles.Items.Add(button);
					}
					// Every circle is then relabelled in sequence from the new minimum and its
					// checked state recomputed. For example, circles [2,3,4] with the minimum
					// dropping from 2 to 0 become [2,3,4,0,1] after appending and [0,1,2,3,4]
					// after relabelling.
					int index = newValue;
				    foreach (ToggleButton item in sender._itemsCircles.Items)
				    {
				        item.Content = index;
				        if (index == sender.CurrentIndex)
				        {
				            item.IsChecked = true;
				        }
				        else
				        {
				            item.IsChecked = false;
				        }
				        index++;
				    }
				}
				else
				{
					Collection<ToggleButton> mustBeRemoved = new Collection<ToggleButton>();
				    foreach (ToggleButton item in sender._itemsCircles.Items)
				    {
				        int tag = (int)item.Content;
				        // This is the same single-page case as for the maximum: only the circle
				        // equal to the new minimum is kept. Otherwise, circles below the new
				        // minimum are removed.
				        if (sender.MaxIndex == newValue)
				        {
				            if (tag != newValue)
				            {
                                mustBeRemoved.Add(item);
                            }
				        }
				        else
                        {
                            if (tag < newValue)
                            {
                                mustBeRemoved.Add(item);
                                item.Click -= sender.circle_Click;
                            }
                        }
				    }

					foreach(ToggleButton button in mustBeRemoved)
					{
						sender._itemsCircles.Items.Remove(button);
					}
					mustBeRemoved.Clear();
				}
                CheckButtonLeftRightEnabled(sender);
			}
			else
			{
				sender.Dispatcher.Invoke(new Action<PageNavigator, int, int>(ReupdateCirclesByMin), new object[] { sender, newValue, oldValue });
			}
		}


        /// <summary>
        /// Default constructor
        /// Steps:
        /// Initialize Components
        /// Fill dots container
        /// </summary>
        public PageNavigator()
        {
            InitializeComponent();
            // With the registered defaults of 0 for both bounds, this builds a single circle
            // labelled 0 and checks it. Labels count from 0, not from MinIndex.
            int numOfCircles = this.MaxIndex - MinIndex + 1;// +1 since the min index can be different from zero;
            for (int i = 0; i < numOfCircles; i++)
            {
                ToggleButton button = new ToggleButton();

                button.Content = i;
                button.Click += circle_Click;
                if (i == 0)
                {
                    button.IsChecked = true;
                }
                this._itemsCircles.Items.Add(button);
            }
         }

        private void circle_Click(object sender, RoutedEventArgs e)
        {
            int newIndex = (int)((ToggleButton)sender).Content;
            // A ToggleButton flips its own IsChecked when clicked, so clicking the current circle
            // would uncheck it; that case checks it again. Any other circle becomes CurrentIndex,
            // whose changed callback updates all the circles.
            if (newIndex == this.CurrentIndex)
            {
                ((ToggleButton)sender).IsChecked = true;
            }
            else
            {
                this.CurrentIndex = newIndex;
            }

        }


        #region click Handlers

        private void _pageButtonRight_Click(object sender, RoutedEventArgs e)
        {
            // No bounds check is needed here: CurrentIndexPropertyCoerce clamps the result, and
            // the button is disabled at MaxIndex.
            this.CurrentIndex = this.CurrentIndex + 1;
        }

        private void _pageButtonLeft_Click(object sender, RoutedEventArgs e)
        {
            // Clamped at MinIndex by the same coercion.
            this.CurrentIndex = this.CurrentIndex - 1;
        }

        #endregion
    }
}
