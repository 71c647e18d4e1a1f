/*
 * WPF binding converter that returns the logical negation of a bool in both directions; a non-bool
 * value makes the cast throw.
 */
using System;
using System.Windows.Data;

namespace PelsaTor.SharedUI.WPF
{
    public class OppositeBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool b = (bool) value;
			return !b;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool b = (bool) value;
			return !b;
		}
	}
}
