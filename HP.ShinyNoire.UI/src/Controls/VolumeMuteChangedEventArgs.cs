/*
 * Routed event arguments that carry a muted flag, fixed at construction and exposed read-only
 * through VolumeIsMuted.
 */
using System.Windows;

namespace hp.BRANEREX.UI.Controls
{
    public class VolumeMuteChangedEventArgs : RoutedEventArgs
    {
        private bool _volumeIsMuted;

        public bool VolumeIsMuted
        {
            get { return _volumeIsMuted; }
        }

        public VolumeMuteChangedEventArgs(RoutedEvent id, object source, bool volumeIsMuted)
        {
            RoutedEvent = id;
            Source = source;
            _volumeIsMuted = volumeIsMuted;
        }
    }
}
