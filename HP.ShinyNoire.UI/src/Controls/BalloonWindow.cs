using System;
using System.Windows;
using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// A window for showing custom balloon tips
    /// </summary>
    public class BalloonWindow : Window
    {
        #region DependencyProperty

        /// <summary>
        /// Target pointer property
        /// </summary>
        public static readonly DependencyProperty TargetPointerProperty = DependencyProperty.Register(
            "TargetPointer",
            typeof (Point),
            typeof (BalloonWindow),
            new UIPropertyMetadata());

        /// <summary>
        /// Target property
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            "Target",
            typeof (FrameworkElement),
            typeof (BalloonWindow),
            new UIPropertyMetadata(null));

        /// <summary>
        /// IsCloseButtonVisble property
        /// </summary>
        public static readonly DependencyProperty IsCloseButtonVisibleProperty = DependencyProperty.Register(
            "IsCloseButtonVisible",
            typeof(bool),
            typeof(BalloonWindow),
            new PropertyMetadata(true));

        #endregion

        private bool _isErrorBalloon = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="BalloonWindow"/> class.
        /// </summary>
        public BalloonWindow()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BalloonWindow"/> class.
        /// </summary>
        /// <param name="isError">if set to <c>true</c> [is error].</param>
        public BalloonWindow(bool isError)
        {
            // Error balloons are not topmost, stay out of the taskbar and hide the close button;
            // they are re-centred over their target each time they activate.
            if (isError)
            {
                _isErrorBalloon = true;

                this.Topmost = false;
                this.ShowInTaskbar = false;
                IsCloseButtonVisible = false;
            }
        }


        /// <summary>
        /// Gets or sets the target pointer.
        /// </summary>
        /// <value>The target pointer.</value>
        public Point TargetPointer
        {
            get
            {
                return (Point) GetValue(TargetPointerProperty);
            }

            set
            {
                SetValue(TargetPointerProperty, value);
                // Setting the property also moves the window, so its top-left corner sits on the
                // given screen point in device-independent units as passed.
                this.Left = value.X;
                this.Top = value.Y;
            }
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public FrameworkElement Target
        {
            get
            {
                return (FrameworkElement)GetValue(TargetProperty);
            }

            set
            {
                SetValue(TargetProperty, value);
                // Setting a target positions the balloon at once, using the uncentred placement
                // below the target.
                SetTargetPointer(value, false);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is close button visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is close button visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCloseButtonVisible
        {
            get
            {
                return (bool)GetValue(IsCloseButtonVisibleProperty);
            }
            set
            {
                SetValue(IsCloseButtonVisibleProperty, value);
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The close button is optional in the template; without a PART_CloseButton the balloon
            // is closed only by code.
            var btnclose = Template.FindName("PART_CloseButton", this) as Button;
            if (btnclose != null)
            {
                btnclose.Click += CloseClick;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.Activated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_isErrorBalloon)
            {
                // Centring needs this window's ActualWidth and ActualHeight, which are only known
                // once it has been laid out, so it is done on activation rather than when Target
                // is set.
                SetTargetPointer(Target, true);
            }
        }
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does nothing when target is null, leaving the current position unchanged.
        /// </summary>
        private void SetTargetPointer(FrameworkElement target , bool isCentered)
        {
            //prepare pointer
            if (target != null)
            {
                var point = target.PointToScreen(new Point(0, 0));

                // For a window, PointToScreen would give its client area origin, so the outer Left
                // and Top are used instead.
                var targetWindow = target as Window;
                if (targetWindow != null)
                {
                    point = new Point(targetWindow.Left, targetWindow.Top);
                }

                if (isCentered)
                {
                    // Centres this window over the target, e.g. a 400-wide target and a 200-wide
                    // balloon give an offset of 100.
                    point.X += (target.ActualWidth - this.ActualWidth) / 2;
                    point.Y += (target.ActualHeight - this.ActualHeight) / 2;
                }
                else
                {
                    // Places the balloon near the bottom centre of the target, shifted 80 left and
                    // 10 up; e.g. a target at (100, 50) sized 200 by 40 gives (120, 80).
                    point.X += target.ActualWidth / 2;
                    point.Y += target.ActualHeight;
                    point.X -= 80;
                    point.Y -= 10;
                }

                this.TargetPointer = point;
            }
        }
    }
}
