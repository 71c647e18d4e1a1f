/*
 * Lays out children as a grid of equal cells sized to the largest child, and scrolls that grid
 * along one axis by moving it with the mouse, with a glide and a spring-back at the ends. A mouse
 * press starts a drag and hooks a per-frame CompositionTarget.Rendering handler. While the drag
 * lasts, each frame moves LocationOffset by the mouse delta. On release, a snapped and clamped
 * TargetOffset is chosen, and later frames ease LocationOffset toward it, pull any overscroll
 * back, then unhook the handler. Measure finds the cell size in _w/_h, and Arrange places cells
 * shifted by LocationOffset, then updates the ShowingListBegin/End fade values.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace hp.BRANEREX.UI.Controls{
    /// <summary>
    /// A wrap panel whose content can be dragged and scrolled with inertia.
    /// 
    /// The public methods "ScrollToTop()" and "ScrollToBottom()" set the
    /// scroll location of the panel immediately.
    /// 
    /// </summary>
    public class DirectManipulationWrapPanel : Panel, IDirectManipulationPanel
    {
        /// <summary>
        /// Attached per child: the top-left of the child's cell before scrolling, written during
        /// arrange and read back each arrange pass and by the next measure.
        /// </summary>
        static readonly DependencyProperty ChildLocationProperty =
            DependencyProperty.RegisterAttached("ChildLocation", typeof(Point), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(default(Point)));
        /// <summary>
        /// The current scroll shift along the scrolling axis, zero or negative when in range; since
        /// it affects arrange, every change re-places the children.
        /// </summary>
        public static readonly DependencyProperty LocationOffsetProperty =
            DependencyProperty.Register("LocationOffset", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata((double)0.0, FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// The resting offset that idle frames ease LocationOffset toward; it does not affect
        /// arrange by itself.
        /// </summary>
        public static readonly DependencyProperty TargetOffsetProperty =
            DependencyProperty.Register("TargetOffset", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata((double)0.0));
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// Fraction of the remaining distance covered per frame: half of it when easing to
        /// TargetOffset, all of it when pulling back overscroll.
        /// </summary>
        public static readonly DependencyProperty InertiaProperty =
            DependencyProperty.Register("Inertia", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata((double)0.3, FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// How far, in device-independent units on either axis, the pointer must travel from the
        /// press point before a drag starts moving content.
        /// </summary>
        public static readonly DependencyProperty MovementThresholdProperty =
            DependencyProperty.Register("MovementThreshold", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata((double)2));
        public static readonly DependencyProperty DragContentWhenFullyVisibleProperty =
            DependencyProperty.Register("DragContentWhenFullyVisible", typeof(bool), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// Changing it runs OnSelectedIndexChanged, which scrolls the selected child's row or
        /// column into view.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(-1, OnSelectedIndexChanged));
        /// <summary>
        /// Edge fade amount from 0 to 1 for the start of the list, recomputed on every arrange by
        /// CheckEdgeBoundaries.
        /// </summary>
        public static readonly DependencyProperty ShowingListBeginProperty =
            DependencyProperty.Register("ShowingListBegin", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(0.0d, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty ShowingListEndProperty =
            DependencyProperty.Register("ShowingListEnd", typeof(double), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(0.0d, FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// How many cells of scroll distance it takes for an edge fade value to climb from 0 to 1.
        /// </summary>
        public static readonly DependencyProperty EdgeItemFadeNumberProperty =
            DependencyProperty.Register("EdgeItemFadeNumber", typeof(int), typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Cell width: the largest desired width seen from any measured child. It is never reduced.
        /// </summary>
        private double _w;
        /// <summary>
        /// Cell height: the largest desired height seen from any measured child. It is never
        /// reduced.
        /// </summary>
        private double _h;
        /// <summary>
        /// Columns and rows come from the last arrange that recomputed cell locations; the drag,
        /// clamp and fade math reads them.
        /// </summary>
        private int _numColumns;
        private int _numRows;
        /// <summary>
        /// Pointer position at the press, used only to test MovementThreshold.
        /// </summary>
        private Point _startPosition;
        /// <summary>
        /// Pointer position at the previous frame; the per-frame delta from it drives both drag
        /// motion and the release fling.
        /// </summary>
        private Point _lastPosition;
        /// <summary>
        /// Last per-frame pointer delta along the scrolling axis; a positive value means the
        /// pointer moved toward the start.
        /// </summary>
        private double _speed;
        /// <summary>
        /// Turns true once the pointer passes MovementThreshold, so a small jitter during a click
        /// does not scroll.
        /// </summary>
        private bool _moved;
        private bool _isDragging;
        /// <summary>
        /// Set by every measure so the next arrange recomputes the grid and the child locations.
        /// </summary>
        private bool _childLocationInvalidated;
        /// <summary>
        /// Tracks whether the frame handler is hooked, so it is added at most once and can be
        /// re-added after it unhooks itself.
        /// </summary>
        private bool _handlerAssigned = false;
        /// <summary>
        /// Kept as a single delegate instance so the same object can be removed from
        /// CompositionTarget.Rendering.
        /// </summary>
        private EventHandler CompositionTarget_RenderingHandler;

        public DirectManipulationWrapPanel()
        {
            // Preview (tunnelling) events reach the panel before its children, so a press on a
            // child can still start a drag.
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DirectManipulationWrapPanel_MouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DirectManipulationWrapPanel_MouseLeftButtonUp);

            // Created once here, and reused for every subscribe and unsubscribe.
            CompositionTarget_RenderingHandler = new EventHandler(CompositionTarget_Rendering);
            // Children placed outside the panel by the scroll offset are hidden by clipping.
            this.ClipToBounds = true;

            //Use to transparent brush in order to enable MouseDown and MouseUp events at the faster speed.
            this.Background = new SolidColorBrush(Colors.Transparent);

        }

        #region Private Methods

        /// <summary>
        /// A drag starts only when content overflows along the scroll axis or
        /// DragContentWhenFullyVisible is set. Horizontal orientation overflows by height (rows ×
        /// _h), and Vertical overflows by width (columns × _w).
        /// </summary>
        void DirectManipulationWrapPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Drag the list only when the whole list cannot be viewed completely.
            if (this.DragContentWhenFullyVisible ||
                ((this.Orientation == System.Windows.Controls.Orientation.Horizontal && (_h * _numRows > this.ActualHeight))
                || (this.Orientation == System.Windows.Controls.Orientation.Vertical && (_w * _numColumns > this.ActualWidth))))
            {

                if (!_isDragging)
                {
                    _isDragging = true;
                    // Both start and last positions are reset so the first frame sees a zero
                    // delta.
                    _startPosition = _lastPosition = Mouse.GetPosition(this);
                    _moved = false;

                    // The handler may still be hooked from an earlier glide; re-adding it would
                    // make it run twice per frame.
                    if (!_handlerAssigned)
                    {
                        _handlerAssigned = true;
                        CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag and picks where the content should come to rest; the frame handler then does
        /// the motion.
        /// </summary>
        void DirectManipulationWrapPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                _isDragging = false;
                // Releases the capture that the frame handler took once movement began.
                if (this.IsMouseCaptured) Mouse.Capture(null);

                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        //The following if-else block stops the infinite looping. 
                        if (_lastPosition.Y != Mouse.GetPosition(this).Y)
                        {
                            // Projects the last frame's motion ten times forward, then snaps to a
                            // whole row. Example: _h=50, LocationOffset=-120, last delta 10 gives
                            // -120-100=-220, then -4.4 rounds to -4, so -200.
                            TargetOffset = _h * Math.Round((LocationOffset - (_lastPosition.Y - Mouse.GetPosition(this).Y) * 10) / _h);

                            // Clamps into the range from ActualHeight minus total rows height up
                            // to 0, so the glide cannot rest past either end.
                            if (TargetOffset > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (TargetOffset < (this.ActualHeight - _numRows * _h))
                            {
                                TargetOffset = this.ActualHeight - _numRows * _h;
                            }
                        }
                        else
                        {
                            // With no motion in the last frame there is no fling and no snap, so
                            // the content rests where it is, and the idle branch then does only
                            // the edge pull-back.
                            TargetOffset = LocationOffset;
                        }
                        break;
                    case Orientation.Vertical:
                        //The following if-else block stops the infinite looping. 
                        if (_lastPosition.X != Mouse.GetPosition(this).X)
                        {
                            // Same projection and snap as the Horizontal case, but on the X axis
                            // with column width _w.
                            TargetOffset = _w * Math.Round((LocationOffset - (_lastPosition.X - Mouse.GetPosition(this).X) * 10) / _w);

                            // Clamps into the range from ActualWidth minus total columns width up
                            // to 0.
                            if (TargetOffset > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (TargetOffset < (this.ActualWidth - _numColumns * _w))
                            {
                                TargetOffset = this.ActualWidth - _numColumns * _w;
                            }
                        }
                        else
                        {
                            TargetOffset = LocationOffset;
                        }
                        break;
                    default:
                        break;
                }

            }

        }

        /// <summary>
        /// Runs every frame while hooked. While dragging it follows the pointer. Otherwise it eases
        /// toward TargetOffset, then pulls back overscroll, and it unhooks itself once at rest.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (_isDragging)
            {
                // The threshold is tested against the press point, not the last frame, so slow
                // drags still start once total travel is large enough.
                if (!_moved)
                {
                    Vector _delta = _startPosition - Mouse.GetPosition(this);
                    if (Math.Abs(_delta.X) > MovementThreshold || Math.Abs(_delta.Y) > MovementThreshold)
                    {
                        _moved = true;
                    }
                }

                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        if (_moved)
                        {
                            double currentPositionY = Mouse.GetPosition(this).Y;
                            // Positive when the pointer moved up, which moves the content up (more
                            // negative offset).
                            _speed = _lastPosition.Y - currentPositionY;

                            //Slows the movement down when dragging beyond the end of the scroll location.
                            if ((LocationOffset - _speed > 0 && _speed < 0) || (LocationOffset - _speed < (this.ActualHeight - _numRows * _h)) && _speed > 0)
                            {
                                // Past either end only a tenth of the motion is applied. Example:
                                // at offset 0, pulling down by 20 moves it to +2.
                                LocationOffset = LocationOffset - _speed * 0.1;
                            }
                            else
                            {
                                LocationOffset = LocationOffset - _speed;
                            }

                            // Capture keeps the drag going when the pointer leaves the panel.
                            if (!this.IsMouseCaptured) Mouse.Capture(this);
                        }
                        break;
                    case Orientation.Vertical:
                        if (_moved)
                        {
                            double _currentPositionX = Mouse.GetPosition(this).X;
                            // Positive when the pointer moved left, which moves the content left
                            // (more negative offset).
                            _speed = _lastPosition.X - _currentPositionX;

                            //Slows the movement down when dragging beyond the end of the scroll location.
                            if ((LocationOffset - _speed > 0 && _speed < 0) || (LocationOffset - _speed < (this.ActualWidth - _numColumns * _w)) && _speed > 0)
                            {
                                // Past either end only a tenth of the motion is applied, as in the
                                // Horizontal case.
                                LocationOffset = LocationOffset - _speed * 0.1;
                            }
                            else
                            {
                                LocationOffset = LocationOffset - _speed;
                            }

                            if (!this.IsMouseCaptured) Mouse.Capture(this);
                        }
                        break;
                    default:
                        break;
                }

                // Updated every dragging frame, even before the threshold is passed, so deltas are
                // always per frame.
                _lastPosition = Mouse.GetPosition(this);
            }
            else
            {
                if (LocationOffset != TargetOffset)
                {
                    // Covers Inertia×0.5 of the gap each frame. With the default 0.3 that is 15%.
                    // Example: from -100 toward -200 the first step goes to -115.
                    LocationOffset -= (LocationOffset - TargetOffset) * (Inertia * 0.5);

                    //fix permanent vertical scrolling bug on PC
                    if (Math.Abs(LocationOffset - TargetOffset) < 1)
                    {
                        // Exponential easing never lands exactly on the target, so within one unit
                        // it snaps to the target. This lets the LocationOffset == TargetOffset
                        // branch be reached.
                        LocationOffset = TargetOffset;
                    }
                }
                else
                {
                    switch (this.Orientation)
                    {
                        case Orientation.Horizontal:

                            if (LocationOffset > 0.05)
                            {
                                // Overscroll past the start decays by Inertia of the excess per
                                // frame. Example: 10 with Inertia 0.3 gives 7, then 4.9, and so on
                                // until it is within 0.05.
                                LocationOffset = LocationOffset - (LocationOffset * Inertia);
                            }
                            else if (LocationOffset < Math.Min(0, this.ActualHeight - _numRows * _h) - 0.05)
                            {
                                // Overscrolled past the end: decays toward ActualHeight -
                                // _numRows*_h, at most 0.
                                LocationOffset = LocationOffset - ((LocationOffset - Math.Min(0, this.ActualHeight - (_numRows * _h))) * Inertia);
                            }
                            else
                            {
                                // Within 0.05 of both bounds the panel is at rest, so the
                                // per-frame work stops until the next press or selection change.
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;

                        case Orientation.Vertical:

                            if (LocationOffset > 0.05)
                            {
                                // Same start-edge decay as the Horizontal case, along X.
                                LocationOffset = LocationOffset - (LocationOffset * Inertia);
                            }
                            else if (LocationOffset < Math.Min(0, this.ActualWidth - _numColumns * _w) - 0.05)
                            {
                                // Decays toward the end bound, ActualWidth minus total columns
                                // width, capped at 0 so a short list returns to 0.
                                LocationOffset = LocationOffset - ((LocationOffset - Math.Min(0, this.ActualWidth - (_numColumns * _w))) * Inertia);
                            }
                            else
                            {
                                // At rest, so the handler unhooks, as in the Horizontal case.
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;
                        default:
                            break;
                    }

                    // Keeps TargetOffset in step during pull-back, so the next frame stays in this
                    // branch instead of easing back out to the old target.
                    TargetOffset = LocationOffset;
                }
            }


        }

        #endregion

        #region IDirectManipulationPanel Members

        public double LocationOffset
        {
            get
            {
                return (double)GetValue(LocationOffsetProperty);
            }
            set
            {
                SetValue(LocationOffsetProperty, value);
            }
        }

        public double TargetOffset
        {
            get
            {
                return (double)GetValue(TargetOffsetProperty);
            }
            set
            {
                SetValue(TargetOffsetProperty, value);
            }
        }


        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        public double Inertia
        {
            get
            {
                return (double)GetValue(InertiaProperty);
            }
            set
            {
                SetValue(InertiaProperty, value);
            }
        }

        public double MovementThreshold
        {
            get
            {
                return (double)GetValue(MovementThresholdProperty);
            }
            set
            {
                SetValue(MovementThresholdProperty, value);
            }
        }

        public bool DragContentWhenFullyVisible
        {
            get
            {
                return (bool)GetValue(DragContentWhenFullyVisibleProperty);
            }
            set
            {
                SetValue(DragContentWhenFullyVisibleProperty, value);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        /// <summary>
        /// Scrolls only enough to bring the selected item's row (or column) into view, by setting
        /// TargetOffset and hooking the frame handler so it eases there. An item already in view
        /// causes no change.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The row index below is SelectedIndex / _numColumns with integer division. Example:
            // index 7 with 3 columns is row 2.
            var Chp = d as DirectManipulationWrapPanel;

            // Out-of-range values, including the default -1, do nothing.
            if (Chp.InternalChildren.Count > 0 && Chp.SelectedIndex > -1 && Chp.SelectedIndex < Chp.InternalChildren.Count)
            {
                // Row height here comes from the selected child's actual size rather than _h.
                FrameworkElement child = Chp.InternalChildren[Chp.SelectedIndex] as FrameworkElement;

                switch (Chp.Orientation)
                {
                    case System.Windows.Controls.Orientation.Horizontal:
                        // The row starts above the visible top when its top (row × height) is less
                        // than the current scroll depth |TargetOffset|.
                        if (((Chp.SelectedIndex / Chp._numColumns) * child.ActualHeight) < Math.Abs(Chp.TargetOffset))
                        {
                            // With TargetOffset ≤ 0 this reduces to -(row top), aligning the row
                            // with the top. Example: row 2, height 50, TargetOffset -180 gives
                            // -100.
                            Chp.TargetOffset = Chp.TargetOffset + child.ActualHeight - (child.ActualHeight - ((Math.Abs(Chp.TargetOffset) - ((Chp.SelectedIndex / Chp._numColumns) * child.ActualHeight))));
                            if (!Chp._handlerAssigned)
                            {
                                Chp._handlerAssigned = true;
                                CompositionTarget.Rendering += Chp.CompositionTarget_RenderingHandler;
                            }
                        }
                        else if (((Chp.SelectedIndex / Chp._numColumns) * child.ActualHeight) + child.ActualHeight - Math.Abs(Chp.TargetOffset) > Chp.ActualHeight)
                        {
                            // Aligns the row's bottom with the panel's bottom. Example:
                            // ActualHeight 200, row 5, height 50 gives 200-300 = -100.
                            Chp.TargetOffset = Chp.ActualHeight - ((Chp.SelectedIndex / Chp._numColumns) * child.ActualHeight + child.ActualHeight);
                            if (!Chp._handlerAssigned)
                            {
                                Chp._handlerAssigned = true;
                                CompositionTarget.Rendering += Chp.CompositionTarget_RenderingHandler;
                            }
                        }

                        break;
                    case System.Windows.Controls.Orientation.Vertical:
                        // Same test along X: column index is SelectedIndex / _numRows, and the
                        // column's left edge is compared with the scroll depth.
                        if (((Chp.SelectedIndex / Chp._numRows) * child.ActualWidth) < Math.Abs(Chp.TargetOffset))
                        {
                            // Reduces to -(column left) for a non-positive offset, aligning the
                            // column with the left edge.
                            Chp.TargetOffset = Chp.TargetOffset + child.ActualWidth - (child.ActualWidth - ((Math.Abs(Chp.TargetOffset) - ((Chp.SelectedIndex / Chp._numRows) * child.ActualWidth))));
                            if (!Chp._handlerAssigned)
                            {
                                Chp._handlerAssigned = true;
                                CompositionTarget.Rendering += Chp.CompositionTarget_RenderingHandler;
                            }
                        }
                        else if (((Chp.SelectedIndex / Chp._numRows) * child.ActualWidth) + child.ActualWidth - Math.Abs(Chp.TargetOffset) > Chp.ActualWidth)
                        {
                            // Aligns the column's right edge with the panel's right edge.
                            Chp.TargetOffset = Chp.ActualWidth - ((Chp.SelectedIndex / Chp._numRows) * child.ActualWidth + child.ActualWidth);
                            if (!Chp._handlerAssigned)
                            {
                                Chp._handlerAssigned = true;
                                CompositionTarget.Rendering += Chp.CompositionTarget_RenderingHandler;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public double ShowingListBegin
        {
            get
            {
                return (double)GetValue(ShowingListBeginProperty);
            }
            set
            {
                SetValue(ShowingListBeginProperty, value);
            }
        }
        public double ShowingListEnd
        {
            get
            {
                return (double)GetValue(ShowingListEndProperty);
            }
            set
            {
                SetValue(ShowingListEndProperty, value);
            }
        }
        public int EdgeItemFadeNumber
        {
            get
            {
                return (int)GetValue(EdgeItemFadeNumberProperty);
            }
            set
            {
                SetValue(EdgeItemFadeNumberProperty, value);
            }
        }

        /// <summary>
        /// The location is cleared only by the layout's own rewrite; callers setting it change
        /// where MeasureOverride decides to measure.
        /// </summary>
        public static void SetChildLocation(UIElement element, Point point)
        {
            element.SetValue(ChildLocationProperty, point);
        }

        public static Point GetChildLocation(UIElement element)
        {
            return (Point)element.GetValue(ChildLocationProperty);
        }

        #endregion

        /// <summary>
        /// Measures children to find the cell size and asks for the full available size. Setting
        /// the invalidation flag makes the next arrange rebuild the grid from the new _w/_h.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            _childLocationInvalidated = true;
            foreach (FrameworkElement child in InternalChildren)
            {
                // A child placed by an earlier arrange is measured only if its stored, unscrolled
                // cell overlaps the available area along the scroll axis.
                if (child.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    Point _childLocation = (Point)child.ReadLocalValue(ChildLocationProperty);
                    switch (this.Orientation)
                    {
                        case System.Windows.Controls.Orientation.Horizontal:

                            if (((_childLocation.Y + _h) > 0) && _childLocation.Y < availableSize.Height)
                            {
                                child.Measure(availableSize);
                                if (child.DesiredSize.Width > _w)
                                {
                                    _w = child.DesiredSize.Width;
                                }
                                if (child.DesiredSize.Height > _h)
                                {
                                    _h = child.DesiredSize.Height;
                                }
                            }
                            break;

                        case System.Windows.Controls.Orientation.Vertical:

                            if (((_childLocation.X + _w) > 0) && _childLocation.X < availableSize.Width)
                            {
                                child.Measure(availableSize);
                                if (child.DesiredSize.Width > _w)
                                {
                                    _w = child.DesiredSize.Width;
                                }
                                if (child.DesiredSize.Height > _h)
                                {
                                    _h = child.DesiredSize.Height;
                                }
                            }

                            break;

                        default:
                            break;
                    }

                }
                else
                {
                    // A child not yet placed is always measured, so new children contribute to the
                    // cell size.
                    child.Measure(availableSize);
                    if (child.DesiredSize.Width > _w)
                    {
                        _w = child.DesiredSize.Width;
                    }
                    if (child.DesiredSize.Height > _h)
                    {
                        _h = child.DesiredSize.Height;
                    }
                }
            }

            // Under unbounded space the panel asks for a single cell along that axis instead of
            // infinity.
            if (double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = _w;
            }
            if (double.IsInfinity(availableSize.Height))
            {
                availableSize.Height = _h;
            }

            return availableSize;
        }

        /// <summary>
        /// Rebuilds the grid when measure has run, then arranges each child at its cell shifted by
        /// LocationOffset, and last updates the edge fade values.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_childLocationInvalidated)
            {
                switch (this.Orientation)
                {
                    case System.Windows.Controls.Orientation.Horizontal:
                        // Columns are how many whole cells fit across; rows follow from the child
                        // count. Example: width 500, _w 120 gives 4 columns, and 10 children give
                        // 3 rows.
                        _numColumns = (int)(finalSize.Width / _w);
                        _numRows = (int)(Math.Ceiling((double)InternalChildren.Count / (double)_numColumns));
                        break;
                    case System.Windows.Controls.Orientation.Vertical:
                        // Rows are how many whole cells fit down; columns follow from the child
                        // count.
                        _numRows = (int)(finalSize.Height / _h);
                        _numColumns = (int)(Math.Ceiling((double)InternalChildren.Count / (double)_numRows));
                        break;
                    default:
                        break;
                }

                int _childIndex = 0;

                switch (this.Orientation)
                {
                    case System.Windows.Controls.Orientation.Horizontal:

                        // Horizontal fills left to right, then moves down a row, so index = row ×
                        // columns + column.
                        for (int y = 0; y < _numRows; y++)
                        {
                            for (int x = 0; x < _numColumns; x++)
                            {
                                if (_childIndex < InternalChildren.Count)
                                {
                                    UIElement child = InternalChildren[_childIndex];
                                    if (child != null)
                                    {
                                        child.SetValue(ChildLocationProperty, new Point(x * _w, y * _h));
                                    }
                                }
                                // Advances even for empty trailing slots, which only occur after
                                // the last child.
                                _childIndex++;
                            }
                        }
                        break;
                    case System.Windows.Controls.Orientation.Vertical:

                        // Vertical fills top to bottom, then moves right a column.
                        for (int x = 0; x < _numColumns; x++)
                        {
                            for (int y = 0; y < _numRows; y++)
                            {
                                if (_childIndex < InternalChildren.Count)
                                {
                                    UIElement child = InternalChildren[_childIndex];
                                    if (child != null)
                                    {
                                        child.SetValue(ChildLocationProperty, new Point(x * _w, y * _h));
                                    }
                                }
                                _childIndex++;
                            }
                        }
                        break;
                    default:
                        break;
                }
                _childLocationInvalidated = false;
            }

            foreach (FrameworkElement child in InternalChildren)
            {
                Point _childLocation = (Point)child.ReadLocalValue(ChildLocationProperty);
                switch (this.Orientation)
                {
                    case System.Windows.Controls.Orientation.Horizontal:
                        // Only the cross-axis position is tested, so every row is arranged
                        // whatever the scroll, and clipping hides rows outside the panel.
                        if ((_childLocation.X + _w) > 0 && _childLocation.X < finalSize.Width)
                        {
                            // The scroll shift is added only on the Y axis, since Horizontal wraps
                            // into rows that scroll vertically.
                            child.Arrange(new Rect(_childLocation.X, LocationOffset + _childLocation.Y, _w, _h));
                        }
                        break;
                    case System.Windows.Controls.Orientation.Vertical:
                        if ((_childLocation.Y + _h) > 0 && _childLocation.Y < finalSize.Height)
                        {

                            // The scroll shift is added only on the X axis, since Vertical wraps
                            // into columns that scroll horizontally.
                            child.Arrange(new Rect(LocationOffset + _childLocation.X, _childLocation.Y, _w, _h));
                        }
                        break;
                    default:
                        break;
                }
            }

            //Process for the fade in / fade out functionality.
            CheckEdgeBoundaries();

            return finalSize;
        }

        //For the fade in, fade out functionality.
        private void CheckEdgeBoundaries()
        {
            //When the whole list is visible, or an end of the list is reached,
            //the corresponding values are set to "0.0".

            switch (Orientation)
            {
                // Fade values are in 0..1 and grow with how much content lies beyond each edge,
                // reaching 1 after EdgeItemFadeNumber cells.
                case Orientation.Horizontal:

                    // Content that fits entirely clears both fades.
                    if (_numRows * _h <= this.ActualHeight)
                    {
                        ShowingListEnd = ShowingListBegin = 0.0d;
                    }
                    else
                    {
                        // Begin fade is 0 at the start; otherwise it is |offset|/(N×_h). Example:
                        // offset -50, N=2, _h=50 gives 0.5.
                        if (LocationOffset >= 0) { ShowingListBegin = 0.0d; }
                        else
                        {
                            //Gets gradual effects by the boundary set.
                            ShowingListBegin = Math.Min(1, Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _h));
                        }

                        // End fade is 0 at or past the end bound; otherwise it is the distance
                        // from that bound over N×_h. Example: ActualHeight 200 and 6 rows of 50
                        // give a bound of -100, so offset -50 gives 0.5.
                        if (LocationOffset <= this.ActualHeight - (_numRows * _h)) { ShowingListEnd = 0.0d; }
                        else
                        {
                            //Gets gradual effects by the boundary set.
                            ShowingListEnd = Math.Min(1, (LocationOffset - (this.ActualHeight - (_numRows * _h))) / (EdgeItemFadeNumber * _h));
                        }
                    }

                    break;

                case Orientation.Vertical:

                    // Same fade rules along X, using column width and total columns width.
                    if (_numColumns * _w <= this.ActualWidth)
                    {
                        ShowingListEnd = ShowingListBegin = 0.0d;
                    }
                    else
                    {
                        if (LocationOffset >= 0) { ShowingListBegin = 0.0d; }
                        else
                        {
                            //Gets gradual effects by the boundary set.
                            ShowingListBegin = Math.Min(1, Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _w));
                        }

                        if (LocationOffset <= this.ActualWidth - (_numColumns * _w)) { ShowingListEnd = 0.0d; }
                        else
                        {
                            //Gets gradual effects by the boundary set.
                            ShowingListEnd = Math.Min(1, (LocationOffset - (this.ActualWidth - (_numColumns * _w))) / (EdgeItemFadeNumber * _w));
                        }

                    }

                    break;

                default:
                    break;
            }

        }

        // Sets the scroll location to an end of the Horizontal or Vertical direction of the list items.
        public void ScrollToTop()
        {
            // Sets the offset directly without touching TargetOffset. If the frame handler is
            // hooked, it eases back toward the old target.
            LocationOffset = 0;
        }

        public void ScrollToBottom()
        {
            // Returns with no change when there are no children or the first child is not a
            // FrameworkElement, whose size is used as the cell size.
            if (this.InternalChildren.Count < 1) return;
            FrameworkElement child = this.InternalChildren[0] as FrameworkElement;
            if (child == null) return;

            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    LocationOffset = ((SelectedIndex / _numColumns) * child.ActualHeight) + child.ActualHeight - Math.Abs(TargetOffset) - (this.Parent as FrameworkElement).ActualHeight;
                    break;
                case Orientation.Vertical:
                    LocationOffset = ((SelectedIndex / _numRows) * child.ActualWidth) + child.ActualWidth - Math.Abs(TargetOffset) - (this.Parent as FrameworkElement).ActualWidth;
                    break;
            }
        }
    }
}
