/*
 * Hosts a panel named spinnerScrollPanel inside a user control and fills it from the DomainValues
 * collection. Setting DomainValues to another collection instance runs DomainValuesChangedHandler,
 * which clears the panel's children and adds each item in collection order. Items added to or
 * removed from that collection afterwards are not copied over. Wrap and SelectedIndex are stored
 * as dependency properties that nothing in this code reads. IsOpenConverter maps a bool to Visible
 * or Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace hp.BRANEREX.UI.Controls
{
    public partial class SpinnerPopup : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty WrapProperty = DependencyProperty.Register("Wrap", typeof(Boolean), typeof(SpinnerPopup), new PropertyMetadata(true));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(Int32), typeof(SpinnerPopup), new PropertyMetadata(0));
        public static readonly DependencyProperty DomainValuesProperty = DependencyProperty.Register("DomainValues", typeof(ObservableCollection<SpinnerItem>), typeof(SpinnerPopup), new FrameworkPropertyMetadata(new ObservableCollection<SpinnerItem>(), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(DomainValuesChangedHandler)));

        /// <summary>
        /// A reference-type default in property metadata is one instance shared by every
        /// SpinnerPopup, so each popup is given its own collection here. That assignment runs the
        /// change handler, which empties the panel. It comes after InitializeComponent because the
        /// handler needs spinnerScrollPanel to exist.
        /// </summary>
        public SpinnerPopup()
        {
            InitializeComponent();
            DomainValues = new ObservableCollection<SpinnerItem>();

        }

        public void Reset()
        {
            spinnerScrollPanel.Reset();
        }

        private static void DomainValuesChangedHandler(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            SpinnerPopup spinnerPopup = o as SpinnerPopup;
            ObservableCollection<SpinnerItem> collection = e.NewValue as ObservableCollection<SpinnerItem>;
            // A null value, or one that is not this collection type, skips the rebuild and leaves
            // the current children in place.
            if (spinnerPopup != null && collection != null)
            {

                spinnerPopup.spinnerScrollPanel.Children.Clear();
                for (int i = 0; i < collection.Count; i++)
                {
                    spinnerPopup.spinnerScrollPanel.Children.Add(collection[i]);
                }
            }
        }

        public Boolean Wrap
        {
            get
            {
                return (Boolean)GetValue(WrapProperty);
            }
            set
            {
                SetValue(WrapProperty, value);
            }
        }

        public Int32 SelectedIndex
        {
            get
            {
                return (Int32)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        public ObservableCollection<SpinnerItem> DomainValues
        {
            get
            {
                return (ObservableCollection<SpinnerItem>)GetValue(DomainValuesProperty);
            }
            set
            {
                SetValue(DomainValuesProperty, value);
            }
        }

        private void NotifyPropertyChanged(String property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    public class IsOpenConverter : IValueConverter
    {
        /// <summary>
        /// Unboxing throws on a null or non-bool value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returning null means no value is converted back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
