/*
 * Wraps content as a view item that carries a display name, an icon, an index and several layout
 * and launch states, mostly as dependency properties for binding. Its one piece of behavior is in
 * the MouseXLocation setter. When rotation is allowed and the item is a Dragger, each change of
 * mouse X moves RotationValue in the direction of movement, scaled by the distance moved. The
 * private _lastMouseXLocation holds the previous X between calls, so each step uses only the
 * latest delta. Plain properties announce changes through PropertyChanged, while dependency
 * properties rely on WPF's change tracking.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace hp.BRANEREX.UI.Controls
{
    public class InfoViewContainer : ContentControl, INotifyPropertyChanged
    {

        #region Public Properties

        /// <summary>
        /// Starts as "InfoView" and raises PropertyChanged only on a real change.
        /// </summary>
        private string _displayName = "InfoView";
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        private Uri _iconUri;
        public Uri IconUri
        {
            get
            {
                return _iconUri;
            }
            set
            {
                if (_iconUri != value)
                {
                    _iconUri = value;
                    NotifyPropertyChanged("IconUri");
                }
            }
        }

        /// <summary>
        /// Stays 0 until the first accepted set; values sent while AllowRotation is false are
        /// dropped, not stored.
        /// </summary>
        private double _mouseXLocation = 0;
        public double MouseXLocation
        {
            get { return _mouseXLocation; }
            set
            {
                // With rotation off the whole setter does nothing, so no notification is raised
                // and the old stored X remains.
                if (AllowRotation)
                {
                    if (_mouseXLocation != value)
                    {
                        _mouseXLocation = value;

                        // Only the Dragger type turns movement into rotation; for other types the
                        // X is just stored and announced.
                        if (InfoViewType == InfoViewTypes.Dragger)
                        {
                            // On the first move the previous X is seeded with the current one, so
                            // the delta is zero and the rotation does not jump.
                            if (!_lastMouseXLocation.HasValue)
                            {
                                _lastMouseXLocation = _mouseXLocation;
                            }

                            // Each step is 0.2 × 0.2 = 0.04 per unit of X moved: going from 100 to
                            // 150 adds 2.0, and going from 150 to 100 subtracts 2.0. The limit is
                            // tested before the step. With the default maximum of 15, a value of
                            // 14 moving right by 50 ends at 16, and further moves that way then
                            // leave it there until the mouse moves back.
                            if (_lastMouseXLocation.Value > _mouseXLocation && RotationValue > -MaxRotationValue)
                            {
                                RotationValue -= .2 * (Math.Abs(_lastMouseXLocation.Value - _mouseXLocation) * .2);
                            }
                            else if (_lastMouseXLocation.Value < _mouseXLocation && RotationValue < MaxRotationValue)
                            {
                                RotationValue += .2 * (Math.Abs(_lastMouseXLocation.Value - _mouseXLocation) * .2);
                            }

                            // Updated after every Dragger move, even when a limit blocked the
                            // step, so the next delta is measured from here.
                            _lastMouseXLocation = _mouseXLocation;
                        }

                        NotifyPropertyChanged("MouseXLocation");
                    }
                }
            }
        }

        private int _originalIndex;
        public int OriginalIndex
        {
            get
            {
                return _originalIndex;
            }
            // Unlike the other plain properties, this one notifies on every set, even when the
            // value is unchanged.
            set
            {
                _originalIndex = value;
                NotifyPropertyChanged("OriginalIndex");
            }
        }

        /// <summary>
        /// Within this class only Dragger changes behavior; the other values are just stored in
        /// InfoViewType.
        /// </summary>
        public enum InfoViewTypes
        {
            Medium,
            Small,
            Dragger
        }

        /// <summary>
        /// Held in PushedLocation; nothing in this class reads it.
        /// </summary>
        public enum PushedLocations
        {
            CenteredFromLeft,
            CenteredFromRight,
            PushedLeft,
            PushedRight
        }

        /// <summary>
        /// Held in LaunchState, which starts at None; nothing in this class changes it.
        /// </summary>
        public enum LaunchStates
        {
            None,
            Launching,
            Launched,
            Receding,
            ReturnFromRecede,
            ReturnFromLaunch
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty RotationValueProperty =
            DependencyProperty.Register("RotationValue", typeof(double), typeof(InfoViewContainer), new FrameworkPropertyMetadata(0.0d));
        public double RotationValue
        {
            get { return (double)GetValue(RotationValueProperty); }
            set { SetValue(RotationValueProperty, value); }
        }

        /// <summary>
        /// Rotation is driven within minus to plus this value, 15 by default, with the overshoot
        /// described in the MouseXLocation setter.
        /// </summary>
        public static readonly DependencyProperty MaxRotationValueProperty =
            DependencyProperty.Register("MaxRotationValue", typeof(double), typeof(InfoViewContainer), new FrameworkPropertyMetadata(15.0d));
        public double MaxRotationValue
        {
            get { return (double)GetValue(MaxRotationValueProperty); }
            set { SetValue(MaxRotationValueProperty, value); }
        }

        public static readonly DependencyProperty AllowRotationProperty =
            DependencyProperty.Register("AllowRotation", typeof(bool), typeof(InfoViewContainer), new FrameworkPropertyMetadata(true));
        public bool AllowRotation
        {
            get { return (bool)GetValue(AllowRotationProperty); }
            set { SetValue(AllowRotationProperty, value); }
        }

        public static readonly DependencyProperty InfoViewTypeProperty =
            DependencyProperty.Register("InfoViewType", typeof(InfoViewTypes), typeof(InfoViewContainer), new FrameworkPropertyMetadata(InfoViewTypes.Medium));
        public InfoViewTypes InfoViewType
        {
            get { return (InfoViewTypes)GetValue(InfoViewTypeProperty); }
            set { SetValue(InfoViewTypeProperty, value); }
        }

        public static readonly DependencyProperty PushedLocationProperty =
            DependencyProperty.Register("PushedLocation", typeof(PushedLocations), typeof(InfoViewContainer), new FrameworkPropertyMetadata(PushedLocations.CenteredFromLeft));
        public PushedLocations PushedLocation
        {
            get { return (PushedLocations)GetValue(PushedLocationProperty); }
            set { SetValue(PushedLocationProperty, value); }
        }

        /// <summary>
        /// Both insertion hints start hidden and are only stored in this class.
        /// </summary>
        public static readonly DependencyProperty ShowInsertionHintLeftProperty =
            DependencyProperty.Register("ShowInsertionHintLeft", typeof(bool), typeof(InfoViewContainer), new FrameworkPropertyMetadata(false));
        public bool ShowInsertionHintLeft
        {
            get { return (bool)GetValue(ShowInsertionHintLeftProperty); }
            set { SetValue(ShowInsertionHintLeftProperty, value); }
        }

        public static readonly DependencyProperty ShowInsertionHintRightProperty =
            DependencyProperty.Register("ShowInsertionHintRight", typeof(bool), typeof(InfoViewContainer), new FrameworkPropertyMetadata(false));
        public bool ShowInsertionHintRight
        {
            get { return (bool)GetValue(ShowInsertionHintRightProperty); }
            set { SetValue(ShowInsertionHintRightProperty, value); }
        }

        public static readonly DependencyProperty LaunchStateProperty
            = DependencyProperty.Register("LaunchState", typeof(LaunchStates), typeof(InfoViewContainer), new FrameworkPropertyMetadata(LaunchStates.None));
        public LaunchStates LaunchState
        {
            get { return (LaunchStates)GetValue(LaunchStateProperty); }
            set { SetValue(LaunchStateProperty, value); }
        }

        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Null until the first Dragger move and never set back to null. After switching away from
        /// Dragger and back, the first delta is therefore measured from the last X seen while it
        /// was a Dragger.
        /// </summary>
        private double? _lastMouseXLocation = null;

        /// <summary>
        /// Called by DisplayName, IconUri, MouseXLocation and OriginalIndex; changes to dependency
        /// properties are not reported through here.
        /// </summary>
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
