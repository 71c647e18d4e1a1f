/*
 * Turns a bool into a WPF Visibility the inverse way and back, so a true flag hides an element and
 * frees its layout space; a null or non-bool value gives Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelsaTor.Resources.WPF.Converters
{
    /// <summary>
    /// true gives Collapsed, false gives Visible (the reverse of BooleanToVisibilityConverter).
    /// </summary>
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible maps back to false; Hidden, Collapsed and any non-Visibility value give
            // true.
            return !(value is Visibility && (Visibility)value == Visibility.Visible);
        }
    }
}
