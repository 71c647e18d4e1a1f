/*
 * One-way converter that turns a boolean into one of two configurable brushes for bar bindings.
 */
using System;
using System.Windows.Data;
using PelsaTor.Business.Controllers;
using System.Windows.Media;

namespace PelsaTor.SharedUI.WPF
{
    public class BoolToBarBrushConverter : IValueConverter
    {
        #region Properties (2) 

        public Brush NotActiveBrush { get; set; }
        public Brush ActiveBrush { get; set; }

        #endregion Properties 

        #region Methods (2) 


        // Public Methods (2) 

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            // A non-bool value, or any target type other than Brush, yields a new empty
            // SolidColorBrush instead of either configured brush.
            if (!(value is bool) || targetType != typeof(Brush)) return new SolidColorBrush();

            var signalLevel = (bool)value;
            
            if (signalLevel)
            {
                return ActiveBrush;
            }

            return NotActiveBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always false, because the converter has no reverse mapping.
            return false;
        }

        #endregion Methods 
    }
}
