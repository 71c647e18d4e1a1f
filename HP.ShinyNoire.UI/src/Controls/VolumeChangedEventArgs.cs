/*
 * Routed event arguments that carry a volume value, fixed at construction and exposed read-only
 * through VolumeValue.
 */
using System.Windows;

namespace hp.BRANEREX.UI.Controls
{
    public class VolumeChangedEventArgs : RoutedEventArgs
    {
        private double _volumeValue;

        public double VolumeValue
        {
            get { return _volumeValue; }
        }

        public VolumeChangedEventArgs(RoutedEvent id, object source, double volumeValue)
        {
            RoutedEvent = id;
            Source = source;
            _volumeValue = volumeValue;
        }
    }
}
