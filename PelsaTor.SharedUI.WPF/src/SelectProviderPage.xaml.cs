/*
 * Code-behind for the provider selection page. It follows the page model's firmware-loading flag
 * to enable or disable the close button of the hosting StyleWindow, caps its own height from the
 * screen's working area, and keeps the selected provider scrolled into view. Loaded takes the
 * model from DataContext and subscribes to its change event, and Unloaded removes that
 * subscription. Size changes of the control rerun the height cap, and load or size changes of the
 * list's scroll viewer rerun the scroll.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelsaTor.UI.ViewModel;
using hp.BRANEREX.UI.Controls;
using System.Windows.Interop;
using Screen = System.Windows.Forms.Screen;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for SelectProviderPage.xaml
    /// </summary>
	public partial class ProviderSelectionPage : UserControl
	{
		private ProviderSelectionPageModel _pageModel = null;

		public ProviderSelectionPage()
        {
            this.InitializeComponent();
        }

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			_pageModel = DataContext as ProviderSelectionPageModel;
			if (_pageModel != null)
			{
				// Set window close button enabled or not depending on if firmware loading is in progress
				_pageModel.IsFirmwareLoadingChanged += new System.EventHandler(pageModel_IsFirmwareLoadingChanged);
			}
		}

		void pageModel_IsFirmwareLoadingChanged(object sender, System.EventArgs e)
		{
			// The event can arrive on a thread other than the UI thread, and window properties
			// must be set on the UI thread, so the call is sent through Dispatcher.Invoke when
			// needed.
			if (this.Dispatcher.CheckAccess())
			{
				this.ToggleWindowEnabled();
			}
			else
			{
				this.Dispatcher.Invoke(new System.Action(this.ToggleWindowEnabled), null);
			}
		}

		private void ToggleWindowEnabled()
		{
			var window = Window.GetWindow(this) as StyleWindow;
			if (window != null)
			{
				if (_pageModel.IsFirmwareLoading)
				{
					window.IsCloseButtonEnabled = false;
				}
				else
				{
					window.IsCloseButtonEnabled = true;
				}
			}
		}

		/// <summary>
		/// The height cap is recomputed before the base handling runs, so it follows the latest
		/// window position and size.
		/// </summary>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			SetPageMaxHeight();
			base.OnRenderSizeChanged(sizeInfo);
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (_pageModel != null)
			{
				// A new delegate over the same method and target compares equal, so this removes
				// the handler added in Loaded.
				_pageModel.IsFirmwareLoadingChanged -= new System.EventHandler(pageModel_IsFirmwareLoadingChanged);
			}
		}

		/// <summary>
		/// The working-area bottom is in device pixels, and dividing by the DPI scale converts it
		/// to WPF units. For example, at scale 1 with a bottom of 800 the start value is
		/// 220*800/400 = 440. If the window's bottom edge runs 20 units past the working area,
		/// offsetBottom is -20 and the value drops to 420, and the cap then makes it 330.
		/// </summary>
		private void SetPageMaxHeight()
		{
			double scale = StyleWindow.SystemDpiScale.Dy;

			StyleWindow activateWindow = Window.GetWindow(this) as StyleWindow;

			Screen currentScreen = Screen.FromHandle(new WindowInteropHelper(activateWindow).Handle);
			double dpiDesktopHeight = ((double)currentScreen.WorkingArea.Bottom) / scale;

			double offsetBottom = ((double)currentScreen.WorkingArea.Bottom) / scale -
				(activateWindow.Top + activateWindow.ActualHeight);

			double defaultMaxHeight = (220.0 * dpiDesktopHeight) / 400;

			if (offsetBottom < 0)
			{
				defaultMaxHeight += offsetBottom;
			}

			if (defaultMaxHeight > 330)
			{
				defaultMaxHeight = 330;
			}

			if (this.MaxHeight != defaultMaxHeight)
			{
				this.MaxHeight = defaultMaxHeight;
			}
		}

		private void ProviderListScrollViewer_Loaded(object sender, RoutedEventArgs e)
		{
			ScrollToSelectedProvider();
		}

		/// <summary>
		/// Called from both Loaded and SizeChanged of the scroll viewer, so the selection is
		/// brought back into view after a resize. An empty list or no selection leaves the scroll
		/// position unchanged.
		/// </summary>
		private void ScrollToSelectedProvider()
		{
			if (firmwaresItems.Items.Count == 0)
			{
				return;
			}

			if (firmwaresItems.SelectedItem != null)
			{
				firmwaresItems.ScrollIntoView(firmwaresItems.SelectedItem);
			}
		}

		private void ProviderListScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ScrollToSelectedProvider();
		}
	}
}
