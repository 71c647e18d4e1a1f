/*
 * Shows a topmost popup that does not take focus, hosts a given element and removes itself after a
 * delay. StartTimer begins a countdown of Interval milliseconds. When it elapses, the callback is
 * moved to the UI thread and the window either fades out over three seconds and then closes, or
 * closes at once when EnableHidding is false. Moving the mouse over the window, or a tooltip
 * opening, pauses the countdown or stops a running fade, and leaving the window resumes whichever
 * was interrupted. The close button closes the window at once, and clicks on the content are
 * passed on as ContentClicked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// BubbleWindow Content Area
    /// </summary>
    public partial class BubbleWindow : Window
    {
        #region Fields
        private Timer _windowTimer;
        /// <summary>
        /// True when the pointer stopped a fade, or arrived while no countdown was running, so
        /// leaving the window must start hiding again rather than resume the countdown.
        /// </summary>
        private bool _hiddingStarted;
        private Storyboard _fadeOutStoryboard;
        protected EventHandler _contentClicked;
        #endregion

        #region Constructor
        public BubbleWindow(UIElement content)
        {
            InitializeComponent();

            // Default settings for the auto-opening window
            Interval = 5000;
            EnableHidding = true;
            Topmost = true;
            ShowActivated = false;

            // Fades Opacity from 1 to 0 over 3 seconds; HoldEnd keeps the window at 0 until the
            // Completed handler closes it.
            DoubleAnimation animation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(3)), FillBehavior.HoldEnd);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Window.OpacityProperty));
            _fadeOutStoryboard = new Storyboard();
            _fadeOutStoryboard.Children.Add(animation);
            _fadeOutStoryboard.Completed += new EventHandler(_fadeOutStoryboard_Completed);

            _contentPanel.Children.Add(content);
        } 

        private void _fadeOutStoryboard_Completed(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region Event
        public event EventHandler ContentClicked
        {
            add { _contentClicked += value; }
            remove { _contentClicked -= value; }
        } 
        #endregion

        #region properties
        /// <summary>
        /// Returns the panel's first child, or null when the panel is empty; setting replaces all
        /// children, and setting null leaves the panel empty.
        /// </summary>
        public UIElement HostedControl
        {
            get
            {
                if (_contentPanel.Children.Count == 0)
                    return null;

                return _contentPanel.Children[0];
            }
            set
            {
                _contentPanel.Children.Clear();
                if (value != null)
                    _contentPanel.Children.Add(value);
            }
        }

        public string ID
        {
            get;
            set;
        }

        public int Interval
        {
            get;
            set;
        }      

        public int Number
        {
            get;
            set;
        }

        [DefaultValue(true)]
        bool EnableHidding
        {
            get; set;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Creates a timer only when none exists, so repeated calls do not stack timers; Interval
        /// is read here, so changing it later does not affect a timer that is already running.
        /// </summary>
        public void StartTimer()
        {
            if (_windowTimer == null)
            {

                _windowTimer = new Timer();
                _windowTimer.Interval = this.Interval;
                _windowTimer.Elapsed += new ElapsedEventHandler(t_Elapsed);
                _windowTimer.Start();
            }
        }

        /// <summary>
        /// Acts only on a running timer, which is disposed and cleared so a later StartTimer builds
        /// a new one.
        /// </summary>
        public void StopTimer()
        {
            if (_windowTimer != null && _windowTimer.Enabled)
            {
                _windowTimer.Stop();
                _windowTimer.Dispose();
                _windowTimer = null;
            }
        }

        #endregion

        #region Private Methods
        private void StartHiding()
        {
            if (EnableHidding)
                _fadeOutStoryboard.Begin();
            else
                Close();
        }

        /// <summary>
        /// if timer not null and been running, stop it; if timer doesn't exsit, freeze the hiding
        /// </summary>
        private void StopTimersUnderMouse()
        {
            // While the countdown runs, it is paused and the flag notes that hiding has not begun.
            // Otherwise the countdown is over or absent, so any fade is stopped, opacity is
            // restored and the flag makes MouseLeave restart hiding.
            if (_windowTimer != null && _windowTimer.Enabled)
            {
                _windowTimer.Stop();
                _hiddingStarted = false;
            }
            else
            {
                _hiddingStarted = true;
                _fadeOutStoryboard.Stop();
                this.Opacity = 100;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the work goes through the
        /// window's dispatcher with a blocking Invoke before it touches WPF objects.
        /// </summary>
        private void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
                OnTimerElapsed();
            else
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(OnTimerElapsed));
        }

        /// <summary>
        /// Stops the timer so it fires only once, then fades out or closes.
        /// </summary>
        private void OnTimerElapsed()
        {
            _windowTimer.Stop();
            _windowTimer.Dispose();
            StartHiding();
        }

        #endregion

        #region Event Handler
        private void Content_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_contentClicked != null)
                _contentClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops and disposes any countdown, then closes at once without the fade.
        /// </summary>
        private void _btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (_windowTimer != null)
            {
                _windowTimer.Stop();
                _windowTimer.Dispose();
            }

            Close();
        }

        /// <summary>
        /// Resumes what the pointer interrupted: Begin restarts the fade from full opacity if
        /// hiding had begun; otherwise the paused timer restarts and counts a full Interval again.
        /// </summary>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_hiddingStarted)
                StartHiding();
            else if (_windowTimer != null)
                _windowTimer.Start();
        }

        /// <summary>
        /// Treats a tooltip opening like a hover, so it pauses the countdown or the fade just as
        /// mouse movement does.
        /// </summary>
        private void ToolTip_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            //to make tooltip always possible to open even the content is changed
            e.Handled = true;
            OnMouseHover();
        }

        private void OnMouseHover()
        {
            StopTimersUnderMouse();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            StopTimersUnderMouse();
        }

        #endregion
    }
}
