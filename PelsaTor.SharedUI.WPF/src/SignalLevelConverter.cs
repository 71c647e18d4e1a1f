/*
 * Picks a brush for a signal-strength value in a binding. IsGsmTechnology selects whether the GSM
 * or the CDMA threshold applies. A value at or above that threshold yields the ReturnedColorIfOK
 * gradient, and a lower value yields a solid brush of ReturnedColorIfNotOK.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PelsaTor.SharedUI.WPF
{
	/// <summary>
	/// Deriving from FrameworkElement gives this converter dependency properties, so
	/// IsGsmTechnology can be set through a binding.
	/// </summary>
	public class SignalLevelConverter : FrameworkElement, IValueConverter
	{
		/// <summary>
		/// The default is true, so the GSM threshold applies unless this is set to false.
		/// </summary>
		public static readonly DependencyProperty IsGsmTechnologyProperty = DependencyProperty.Register(
		"IsGsmTechnology", typeof(bool), typeof(SignalLevelConverter), new FrameworkPropertyMetadata(true));

		public bool IsGsmTechnology
		{
			get { return (bool)GetValue(IsGsmTechnologyProperty); }
			set { SetValue(IsGsmTechnologyProperty, value); }
		}

		private decimal minimalPercentToGetOKColorGSM;

		public decimal MinimalPercentToGetOKColorGSM
		{
			get { return minimalPercentToGetOKColorGSM; }
			set { minimalPercentToGetOKColorGSM = value; }
		}

		private decimal minimalPercentToGetOKColorCDMA;

		public decimal MinimalPercentToGetOKColorCDMA
		{
			get { return minimalPercentToGetOKColorCDMA; }
			set { minimalPercentToGetOKColorCDMA = value; }
		}

		private LinearGradientBrush returnedColorIfOK;

		public LinearGradientBrush ReturnedColorIfOK
		{
			get { return returnedColorIfOK; }
			set { returnedColorIfOK = value; }
		}

		private Color returnedColorIfNotOK;

		public Color ReturnedColorIfNotOK
		{
			get { return returnedColorIfNotOK; }
			set { returnedColorIfNotOK = value; }
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{            
			if (IsGsmTechnology)
			{
				// The value must be a boxed decimal. For example, with a GSM threshold of 40, a
				// value of 40 returns the OK gradient and 39.9 falls through.
				if ((decimal)value >= MinimalPercentToGetOKColorGSM)
				{
					return ReturnedColorIfOK;
				}
			}
			else
			{
				if ((decimal)value >= MinimalPercentToGetOKColorCDMA)
				{
					return ReturnedColorIfOK;
				}
			}

			// A new SolidColorBrush is created on every call that falls below the threshold.
			return new SolidColorBrush(ReturnedColorIfNotOK);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
