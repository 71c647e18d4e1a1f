/*
 * One-way binding converter from DateTime to a short date string in the current thread culture;
 * the culture argument is not used.
 */
using System;
using System.Windows.Data;

namespace PelsaTor.SharedUI.WPF
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class MakeDatePretty : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Unboxing throws when value is null or not a DateTime.
            return ((DateTime)value).ToShortDateString();
        }

        public object ConvertBack(object value, Type typeTarget, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Converting back yields null.
            return null;
        }

        #endregion
    }
}
