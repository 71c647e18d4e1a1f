/*
 * WPF user control that plays a video through its Player element with a play/pause button and a
 * seek slider. The IsPlaying property is the one switch: its change callback plays or pauses the
 * player and starts or stops a 100 ms timer that copies the playback position into the slider.
 * Moving the slider writes its value back to Player.Position, so each timer tick also sets the
 * position to the value just read. MaximumSeek takes the media length in seconds once the media
 * opens, and IsPlayingConverter turns IsPlaying into button visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace hp.BRANEREX.UI.Controls
{
    public partial class VideoPlayer : UserControl
    {
        /// <summary>
        /// Media length in seconds, 0 until the media opens.
        /// </summary>
        public static readonly DependencyProperty MaximumSeekProperty = DependencyProperty.Register("MaximumSeek", typeof(double), typeof(VideoPlayer), new PropertyMetadata(0.0));

        public static readonly DependencyProperty IsPlayingProperty =
            DependencyProperty.Register("IsPlaying", typeof(bool), typeof(VideoPlayer), new PropertyMetadata(false, OnIsPlayingChanged));

        public static readonly DependencyProperty VideoSourceProperty =
            DependencyProperty.Register("VideoSource", typeof(Uri), typeof(VideoPlayer));

        /// <summary>
        /// Runs only while IsPlaying is true; each tick pushes the current position into the
        /// slider.
        /// </summary>
        DispatcherTimer _videoPlayerTimer;

        public VideoPlayer()
        {
            InitializeComponent();

            _videoPlayerTimer = new DispatcherTimer();
            // 100 ms gives up to ten slider updates per second.
            _videoPlayerTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _videoPlayerTimer.Tick += new EventHandler(_videoPlayerTimer_Tick);
        }

        void _videoPlayerTimer_Tick(object sender, EventArgs e)
        {
            PlayerSeekSlider.Value = Player.Position.TotalSeconds;
        }

        /// <summary>
        /// Only flips IsPlaying; the change callback does the playing and pausing.
        /// </summary>
        private void PlayerButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsPlaying == true)
            {
                IsPlaying = false;
            }
            else
            {
                IsPlaying = true;
            }
        }

        private void Player_MediaOpened(object sender, RoutedEventArgs e)
        {
            MaximumSeek = Player.NaturalDuration.TimeSpan.TotalSeconds;
        }

        private void Player_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Clearing IsPlaying pauses and stops the timer through the callback; Stop then
            // returns the player to the start.
            IsPlaying = false;
            Player.Stop();
        }

        private void PlayerSeekSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider works in seconds, so a value of 12.5 seeks to 12.5 seconds into the
            // media.
            Player.Position = TimeSpan.FromSeconds(PlayerSeekSlider.Value);
        }

        //// https://msdn.microsoft.com/en-us/library/ms752914.aspx#properties
        public double MaximumSeek
        {
            get { return (double)GetValue(MaximumSeekProperty); }
            set { SetValue(MaximumSeekProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            set { SetValue(IsPlayingProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting IsPlaying to its current
        /// value does nothing.
        /// </summary>
        private static void OnIsPlayingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoPlayer control = d as VideoPlayer;

            if (control != null)
            {
                if ((bool)e.NewValue == true)
                {
                    control.Player.Play();
                    control._videoPlayerTimer.Start();
                }
                else
                {
                    control.Player.Pause();
                    control._videoPlayerTimer.Stop();
                }
            }
        }

        public Uri VideoSource
        {
            get { return (Uri)GetValue(VideoSourceProperty); }
            set { SetValue(VideoSourceProperty, value); }
        }
    }

    //// http://www.codeproject.com/Questions/391688/Using-a-Wpf-Converter-on-an-Enum
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class IsPlayingConverter : IValueConverter
    {
        /// <summary>
        /// With parameter "Play", the element shows when not playing and hides when playing; any
        /// other parameter gives the reverse, for example true with "Pause" is Visible.
        /// </summary>
        public object Convert(object value,
        Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value == true)
            {
                if (parameter.ToString().Equals("Play"))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                if (parameter.ToString().Equals("Play"))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Always returns false whatever the visibility passed in.
        /// </summary>
        public object ConvertBack(object value, Type typeTarget, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
