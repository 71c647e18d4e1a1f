/*
 * Maps a decimal signal percentage to a brush for a signal display. Two flags choose one of four
 * thresholds. IsEricsonDevice selects between the 2G and 3G thresholds, using IsUse2GTable.
 * Otherwise IsGsmTechnology selects GSM or CDMA. A value at or above the chosen threshold returns
 * the ReturnedColorIfOK gradient, and anything lower returns a new solid brush of
 * ReturnedColorIfNotOK. The class derives from FrameworkElement, so the flags and thresholds are
 * dependency properties that can be binding targets.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PelsaTor.SharedUI.WPF
{
    public class WWanSignalLevelConverter : FrameworkElement, IValueConverter
    {
        #region Dependency Properties (7) 

        /// <summary>
        /// Defaults are a GSM, non-Ericsson device using the 2G table, with every threshold at 0.
        /// With these defaults, any non-negative value gets the OK brush.
        /// </summary>
        public static readonly DependencyProperty IsGsmTechnologyProperty =
            DependencyProperty.Register("IsGsmTechnology", typeof(bool), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty IsUse2GTableProperty =
            DependencyProperty.Register("IsUse2GTable", typeof(bool), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty IsEricsonDeviceProperty =
            DependencyProperty.Register("IsEricsonDevice", typeof(bool), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty MinimalPercentToGetOKColorGSMProperty =
            DependencyProperty.Register("MinimalPercentToGetOKColorGSM", typeof(decimal), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(0M));
        public static readonly DependencyProperty MinimalPercentToGetOKColorCDMAProperty =
            DependencyProperty.Register("MinimalPercentToGetOKColorCDMA", typeof(decimal), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(0M));
        public static readonly DependencyProperty MinimalPercentToGetOKColor2GProperty =
            DependencyProperty.Register("MinimalPercentToGetOKColor2G", typeof(decimal), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(0M));
        public static readonly DependencyProperty MinimalPercentToGetOKColor3GProperty =
            DependencyProperty.Register("MinimalPercentToGetOKColor3G", typeof(decimal), typeof(WWanSignalLevelConverter), new FrameworkPropertyMetadata(0M));
        #endregion Dependency Properties 

        #region Properties (9) 

        public bool IsGsmTechnology
        {
            get { return (bool)GetValue(IsGsmTechnologyProperty); }
            set { SetValue(IsGsmTechnologyProperty, value); }
        }

        public bool IsUse2GTable
        {
            get { return (bool)GetValue(IsUse2GTableProperty); }
            set { SetValue(IsUse2GTableProperty, value); }
        }

        public bool IsEricsonDevice
        {
            get { return (bool)GetValue(IsEricsonDeviceProperty); }
            set { SetValue(IsEricsonDeviceProperty, value); }
        }

        public decimal MinimalPercentToGetOKColorGSM
        {
            get { return (decimal)GetValue(MinimalPercentToGetOKColorGSMProperty); }
            set { SetValue(MinimalPercentToGetOKColorGSMProperty, value); }
        }

        public decimal MinimalPercentToGetOKColorCDMA
        {
            get { return (decimal)GetValue(MinimalPercentToGetOKColorCDMAProperty); }
            set { SetValue(MinimalPercentToGetOKColorCDMAProperty, value); }
        }

        public decimal MinimalPercentToGetOKColor2G
        {
            get { return (decimal)GetValue(MinimalPercentToGetOKColor2GProperty); }
            set { SetValue(MinimalPercentToGetOKColor2GProperty, value); }
        }

        public decimal MinimalPercentToGetOKColor3G
        {
            get { return (decimal)GetValue(MinimalPercentToGetOKColor3GProperty); }
            set { SetValue(MinimalPercentToGetOKColor3GProperty, value); }
        }

        /// <summary>
        /// Plain CLR properties rather than dependency properties, so they are set directly and
        /// cannot be bound. The same OK brush instance is returned on every call.
        /// </summary>
        public LinearGradientBrush ReturnedColorIfOK { get; set; }
        public Color ReturnedColorIfNotOK { get; set; }


        #endregion Properties 

        #region Methods (2) 

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed decimal, because each branch unboxes it with a decimal
            // cast that accepts no other type.
            if (IsEricsonDevice)
            {
                // Only Ericsson devices use the 2G/3G thresholds; IsGsmTechnology is ignored for
                // them.
                if (IsUse2GTable)
                {
                    if ((decimal)value >= MinimalPercentToGetOKColor2G)
                    {
                        return ReturnedColorIfOK;
                    }
                }
                else
                {
                    // Example: an Ericsson device with IsUse2GTable false,
                    // MinimalPercentToGetOKColor3G 40 and value 35 fails here, so the not-OK brush
                    // is returned.
                    if ((decimal)value >= MinimalPercentToGetOKColor3G)
                    {
                        return ReturnedColorIfOK;
                    }
                }
            }
            else
            {
                // Non-Ericsson devices use the GSM/CDMA thresholds, and IsUse2GTable is ignored
                // for them.
                if (IsGsmTechnology)
                {
                    if ((decimal)value >= MinimalPercentToGetOKColorGSM)
                    {
                        return ReturnedColorIfOK;
                    }
                }
                else
                {
                    // IsGsmTechnology false means CDMA, so MinimalPercentToGetOKColorCDMA decides.
                    if ((decimal)value >= MinimalPercentToGetOKColorCDMA)
                    {
                        return ReturnedColorIfOK;
                    }
                }
            }
            // Reached only when the chosen threshold was not met; a fresh SolidColorBrush is built
            // from the stored color on each call.
            return new SolidColorBrush(ReturnedColorIfNotOK);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a brush cannot be mapped back to a percentage.
            throw new System.NotSupportedException();
        }

        #endregion Methods 
    }
}
