using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelsaTor.Business.Controllers;
using System.Windows.Input;
using System.ComponentModel;
using PelsaTor.UI.ViewModel;
using PelsaTor.Common;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for WWanDeviceControl.xaml
    /// </summary>
    public partial class WWanDeviceControl : UserControl
    {
		/// <summary>
		/// Registered without metadata, so the default is the enum's zero value.
		/// </summary>
		public static DependencyProperty NetworkTechnologyTypeProperty =
		DependencyProperty.Register("NetworkTechnologyType", typeof(TechnologyType), typeof(WWanDeviceControl));

        #region TabControlSizeChanged event definition
        // Raised when the info tab control changes size while the details expander is expanded.
        public static RoutedEvent TabControlSizeChangedEvent = EventManager.RegisterRoutedEvent(
            "TabControlSizeChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Control));

        // Provide CLR accessors for the event.
        public event RoutedEventHandler TabControlSizeChanged
        {
            add { AddHandler(TabControlSizeChangedEvent, value); }
            remove { RemoveHandler(TabControlSizeChangedEvent, value); }
        }
        #endregion

        /// <summary>
        /// In the designer the constructor returns before InitializeComponent, so nothing is loaded
        /// and no commands are wired.
        /// </summary>
        public WWanDeviceControl()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // get out of here if in design mode
                return;
            }

            // Named elements such as the command holders and InfoTabControl exist only after this
            // call, so the wiring below must follow it. The casts assume both commands are
            // DelegateMethodCommand.
            InitializeComponent();

            ((DelegateMethodCommand)UnlockWwanCommand.Command).Method = UnlockWwanCommandImpl;
            ((DelegateMethodCommand)UnblockWwanCommand.Command).Method = UnblockWwanCommandImpl;
            InfoTabControl.SizeChanged += new SizeChangedEventHandler(InfoTabControl_SizeChanged);
        }

        /// <summary>
        /// Bubbles TabControlSizeChanged from this control only while the details expander is open;
        /// resizes while collapsed raise nothing.
        /// </summary>
        private void InfoTabControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (TechDetailsExpander.IsExpanded)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(TabControlSizeChangedEvent, this);
                this.RaiseEvent(newEventArgs);
            }
        }

		[Browsable(true)]
		public TechnologyType NetworkTechnologyType
		{
			get { return (TechnologyType)GetValue(NetworkTechnologyTypeProperty); }
			set { SetValue(NetworkTechnologyTypeProperty, value); }
		}

        /// <summary>
        /// Runs a dialog chain, each step shown only if the previous view model reports failure:
        /// PIN trials exhausted, then unblock chosen, then the SIM reported as fried.
        /// </summary>
        private void UnlockWwanCommandImpl(object parameter)
        {
            // calculation of the popup which calls unlockSim window, offset is based on the image offset in Kittyhawk schematic
            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            Point pointInWindow = ConnectDisconnectBTN.TranslatePoint(new Point(0, 0), this);
            Point pointInScreen = ConnectDisconnectBTN.PointToScreen(pointInWindow);
            // The screen point is in device pixels; the transform converts it to
            // device-independent units, which the dialogs' Top and Left expect.
            Point pointInDevice = presentationSource.CompositionTarget.TransformFromDevice.Transform(pointInScreen);

            //show unlock pin dialog
            UnlockSimViewModel viewModel =
                    new UnlockSimViewModel(ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>());
            // Every dialog in the chain uses the same offsets, 48 up and 64 left, so they appear
            // in one place. For example, point (500, 300) gives Top 252 and Left 436.
            UIHelpers.CreateStyleWindowFromViewModel(viewModel, pointInDevice.Y - 48, pointInDevice.X - 64, false);

            // if pin fails for 3 times
            if (viewModel.RanOutOfAuthenticationTrials)
            {
                UnlockFailedViewModel unlockFailedViewModel = new UnlockFailedViewModel();
                UIHelpers.CreateStyleWindowFromViewModel(unlockFailedViewModel, pointInDevice.Y - 48, pointInDevice.X - 64, false);

                //check if pin is set seting to limited trails
                if (unlockFailedViewModel.ShouldViewUnblockNext)
                {
                    UnblockSimViewModel unblockSimViewModel = new UnblockSimViewModel(ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>());
                    UIHelpers.CreateStyleWindowFromViewModel(unblockSimViewModel, pointInDevice.Y - 48, pointInDevice.X - 64, false);

                    // if pin and puk fails, show pin dead window
                    if (unblockSimViewModel.IsSimFried)
                    {
                        // The final notice is a plain borderless, transparent window owned by the
                        // main window. ShowDialog blocks until it closes.
                        var simIsDead = new SimIsDead();
                        var popup = new Window
                        {
                            SizeToContent = SizeToContent.WidthAndHeight,
                            AllowsTransparency = true,
                            Background = Brushes.Transparent,
                            // Although ResizeMode is ignore in SBM PopupWindow, setting it to NoResize makes the Owner not to resize
                            ResizeMode = ResizeMode.NoResize,
                            Owner = Application.Current.MainWindow,
                            WindowStyle = WindowStyle.None,
                            WindowStartupLocation = WindowStartupLocation.Manual,
                            Content = simIsDead,
                            Top = pointInDevice.Y - 48,
                            Left = pointInDevice.X - 64,
                            ShowInTaskbar = false
                        };

                        // display the failed window                  
                        popup.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// The unblock path skips the PIN dialog and starts at the unlock-failed step, then follows
        /// the same chain and placement as the unlock path.
        /// </summary>
        private void UnblockWwanCommandImpl(object parameter)
        {
            // calculation of the popup which calls unlockSim window, offset is based on the image offset in Kittyhawk schematic
            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            Point pointInWindow = ConnectDisconnectBTN.TranslatePoint(new Point(0, 0), this);
            Point pointInScreen = ConnectDisconnectBTN.PointToScreen(pointInWindow);
            Point pointInDevice = presentationSource.CompositionTarget.TransformFromDevice.Transform(pointInScreen);

            UnlockFailedViewModel unlockFailedViewModel = new UnlockFailedViewModel();
            UIHelpers.CreateStyleWindowFromViewModel(unlockFailedViewModel, pointInDevice.Y - 48, pointInDevice.X - 64, false);

            // check if the unblock dialog should be shown next
            if (unlockFailedViewModel.ShouldViewUnblockNext)
            {
                UnblockSimViewModel unblockSimViewModel = new UnblockSimViewModel(ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>());
                UIHelpers.CreateStyleWindowFromViewModel(unblockSimViewModel, pointInDevice.Y - 48, pointInDevice.X - 64, false);

                // if pin and puk fails, show pin dead window
                if (unblockSimViewModel.IsSimFried)
                {
                    var simIsDead = new SimIsDead();
                    var popup = new Window
                    {
                        SizeToContent = SizeToContent.WidthAndHeight,
                        AllowsTransparency = true,
                        Background = Brushes.Transparent,
                        // Although ResizeMode is ignore in SBM PopupWindow, setting it to NoResize makes the Owner not to resize
                        ResizeMode = ResizeMode.NoResize,
                        Owner = Application.Current.MainWindow,
                        WindowStyle = WindowStyle.None,
                        WindowStartupLocation = WindowStartupLocation.Manual,
                        Content = simIsDead,
                        Top = pointInDevice.Y - 48,
                        Left = pointInDevice.X - 64
                    };

                    // display the failed window                  
                    popup.ShowDialog();
                }
            }
        }

        private void TechDetailsExpander_Expanded(object sender, RoutedEventArgs e)
        {
        }

        private void TechDetailsExpander_Collapsed(object sender, RoutedEventArgs e)
        {
        }

        WWanDeviceControlViewModel _viewModel;
        /// <summary>
        /// Runs only when the DataContext is a WWanDeviceControlViewModel. It expands the details
        /// and starts statistics each time the control loads.
        /// </summary>
        private void TechnologyDevice_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as WWanDeviceControlViewModel;
            if (_viewModel != null)
            {
                // Set the profile selector combo box as the balloon target
                _viewModel.ProfilesBalloonTarget = ProfileSelecter;

                // Note: no need to handle updating of ui when view model sets status
                var WwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

                // Expander expanded by default
                TechDetailsExpander.IsExpanded = true;
				_viewModel.TurnStatisticsOn();

                // Set popup close and confirm keyboard accelerators here, because valid PopUp shold be used here.
                PopUpBeforeConnect.InputBindings.Add((new InputBinding(this._viewModel.CloseAuthenticationDialog, new KeyGesture(Key.Escape))));
                // Escape and Enter are bound on the popup itself so they act while the popup has
                // keyboard focus.
                PopUpBeforeConnect.InputBindings.Add((new InputBinding(this._viewModel.OKAuthenticationDialog, new KeyGesture(Key.Enter))));
            }
        }


		/// <summary>
		/// PasswordBox.Password is not a dependency property and cannot be bound, so it is copied
		/// into the view model by hand.
		/// </summary>
		private void EnterPassword_KeyDown(object sender, KeyEventArgs e)
		{
			_viewModel.UserPassword = EnterPassword.Password;
		}

		// Each prompt starts empty, as the view model's password does when it opens the prompt.
		private void PopUpBeforeConnect_Opened(object sender, System.EventArgs e)
		{
			EnterPassword.Clear();
			EnterPassword.Focus();
		}
    }
}
