/*
 * Stacks its children in a row or column and lets the user drag the whole strip with the left
 * mouse button, then eases it to a snapped and clamped resting position. A press hooks a per-frame
 * CompositionTarget.Rendering handler. While the drag lasts, that handler moves LocationOffset
 * with the pointer. After the release it eases LocationOffset toward the TargetOffset that the
 * mouse-up handler picked, springs back past either edge, and then unhooks itself. MeasureOverride
 * sums child sizes along the stacking axis into _totalItemExtent. ArrangeOverride places each
 * child at its stored ChildLocation shifted by LocationOffset, and then CheckEdgeBoundaries turns
 * the offset into edge fade values. Offsets are 0 at the start and grow negative toward the end,
 * resting within [min(0, panel size − total extent), 0].
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Direct Manipulation Stack Panel
    /// </summary>
    public class DirectManipulationStackPanel : Panel, IDirectManipulationPanel
    {
        #region Member Variables

        /// <summary>
        /// Size across the stacking axis, used as every child's cross-axis arrange size; measuring
        /// only raises it from child sizes, and StretchContent can replace it with the available
        /// cross size.
        /// </summary>
        private double _dimensionExtent;
        /// <summary>
        /// Sum of child desired sizes along the stacking axis, rebuilt on every measure pass;
        /// compared with the panel size to decide whether content overflows, where the end limit
        /// lies and what an average item measures.
        /// </summary>
        private double _totalItemExtent;
        /// <summary>
        /// Pointer position at the press, used only to decide when movement has passed
        /// MovementThreshold.
        /// </summary>
        private Point _startPosition;
        /// <summary>
        /// Pointer position at the previous rendered frame; the difference from the current
        /// position is the per-frame step, and mouse-up uses it to project a flick.
        /// </summary>
        private Point _lastPosition;
        /// <summary>
        /// Per-frame pointer step along the axis, computed as last minus current, so moving the
        /// pointer left or up gives a positive value that lowers LocationOffset.
        /// </summary>
        private double _speed;
        /// <summary>
        /// Stays false until the pointer leaves the threshold; until then the offset is not changed
        /// and the mouse is not captured, so a plain click still reaches the children.
        /// </summary>
        private bool _moved;
        /// <summary>
        /// True between an accepted press and the next release; the rendering handler switches
        /// between following the pointer and easing on this flag.
        /// </summary>
        private bool _isDragging = false;
        /// <summary>
        /// Guards against hooking CompositionTarget.Rendering twice; each subscribe site checks and
        /// sets it, and the rendering handler clears it when it unhooks itself.
        /// </summary>
        bool _handlerAssigned = false;
        /// <summary>
        /// Tells ArrangeOverride to rebuild every child's ChildLocation; set when the child count
        /// or the measured desired size changes.
        /// </summary>
        private bool _childLocationInvalidated;
        /// <summary>
        /// Child count seen by the previous measure pass, used to detect added or removed children.
        /// </summary>
        private int _numKids;
        /// <summary>
        /// Desired size returned by the previous measure pass; a change means the stacked slots may
        /// be stale.
        /// </summary>
        private Size _oldSize;
        /// <summary>
        /// One delegate instance, made in the constructor, is added to and removed from
        /// CompositionTarget.Rendering by every subscribe and unsubscribe site.
        /// </summary>
        private EventHandler CompositionTarget_RenderingHandler;

        #endregion

        #region Public Methods

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DirectManipulationStackPanel()
        {        
            //had to add these mouse handlers because it seems the DirectManipulation Library's built in 
            //ManipulationStarted and ManipulationCompleted events are not available without the pen being on the device
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DirectManipulationStackPanel_MouseLeftButtonDown);
            // Preview events tunnel, so the panel sees the press and release before child elements
            // can mark them handled.
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DirectManipulationStackPanel_MouseLeftButtonUp);

            // The handler is only created here; it is hooked on a press or a SelectedIndex change
            // and unhooks itself once the strip has come to rest.
            CompositionTarget_RenderingHandler = new EventHandler(CompositionTarget_Rendering);

            // With clipping off, children shifted outside the panel by LocationOffset are still
            // drawn.
            ClipToBounds = false;
            // A transparent brush, unlike a null background, makes the empty parts of the panel
            // hit-testable, so a press between or beside children still starts a drag.
            Background = new SolidColorBrush(Colors.Transparent);

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the MouseDown event for the DirectManipulationStackPanel.
        /// (We had to use normal mouse events instead of the built-in manipulation events of the IManipulationDevice
        /// due to a problem with those events not being available unless the pen was contacting the device)
        /// </summary>
        void DirectManipulationStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //check if this should be draggable.
            if (DragContentWhenFullyVisible ||
                    (Orientation == Orientation.Horizontal && _totalItemExtent > DesiredSize.Width) ||
                    (Orientation == Orientation.Vertical && _totalItemExtent > DesiredSize.Height))
            {
                // A second press during an active drag is ignored; otherwise the start and last
                // positions are reset here so movement is measured from this press.
                if (!_isDragging)
                {
                    _isDragging = true;
                    _startPosition = _lastPosition = Mouse.GetPosition(this);
                    _moved = false;
                    // The handler may still be running from a previous snap or spring-back; adding
                    // it again would run the easing twice per frame.
                    if (!_handlerAssigned)
                    {
                        _handlerAssigned = true;
                        CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler for PreviewMouseLeftButtonUp
        /// </summary>
        /// <remarks>
        /// (We had to use normal mouse events instead of the built-in manipulation events of the IManipulationDevice
        /// due to a problem with those events not being available unless the pen was contacting the device)
        /// </remarks>
        void DirectManipulationStackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The capture released here is the one taken by the rendering handler once movement
            // passed the threshold.
            if (_isDragging)
            {
                _isDragging = false;
                if (this.IsMouseCaptured) Mouse.Capture(null);
                //direction according to orientation
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        // A pointer step between the last frame and the release counts as a flick:
                        // ten times that step is projected onto the offset and rounded to whole
                        // items. Example with items 100 wide, LocationOffset -130, last X 200 and
                        // current X 190: -130 - 100 = -230, and -2.3 rounds to -2, giving -200.
                        // That result is then clamped to the range [min(0, width − total), 0].
                        if (_lastPosition.X != Mouse.GetPosition(this).X)
                        {
                            //snap to edges
                            double itemWidth = _totalItemExtent / InternalChildren.Count;
                            // Math.Round uses round-half-to-even by default, so a projection of
                            // exactly -2.5 items lands on -2 and -3.5 lands on -4.
                            double snapLocation = itemWidth * Math.Round((LocationOffset - (_lastPosition.X - Mouse.GetPosition(this).X) * 10) / (itemWidth));

                            // A positive snap means the strip would start past its leading edge,
                            // so it rests at 0 instead.
                            if (snapLocation > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (snapLocation < Math.Min(0, DesiredSize.Width - _totalItemExtent))
                            {
                                TargetOffset = Math.Min(0, DesiredSize.Width - _totalItemExtent);
                            }
                            else
                            {
                                TargetOffset = snapLocation;
                            }
                        }
                        else
                        {
                            // With no movement in the final frame there is nothing to project, so
                            // the target is the current offset; the rendering handler then goes
                            // straight to the edge spring-back.
                            TargetOffset = LocationOffset;
                        }
                        break;

                    // Mirrors the horizontal case, using Y positions and heights.
                    case Orientation.Vertical:
                        if (_lastPosition.Y != Mouse.GetPosition(this).Y)
                        {
                            //snap to edges
                            double itemHeight = _totalItemExtent / InternalChildren.Count;
                            double snapLocation = itemHeight * Math.Round((LocationOffset - (_lastPosition.Y - Mouse.GetPosition(this).Y) * 10) / (itemHeight));

                            if (snapLocation > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (snapLocation < Math.Min(0, DesiredSize.Height - _totalItemExtent))
                            {
                                TargetOffset = Math.Min(0, DesiredSize.Height - _totalItemExtent);
                            }
                            else
                            {
                                TargetOffset = snapLocation;
                            }
                        }
                        else
                        {
                            TargetOffset = LocationOffset;
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Runs once per rendered frame while hooked. During a drag it follows the pointer.
        /// Afterwards it first eases LocationOffset to TargetOffset, then springs back any
        /// overshoot past the edges, and finally unhooks itself.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // move offset until clipped
            if (_isDragging)
            {
                if (!_moved)
                {
                    // The distance is taken from the press, and each axis is tested on its own in
                    // either direction, so movement across the stacking axis also starts a drag.
                    Vector delta = _startPosition - Mouse.GetPosition(this);
                    if ((Math.Abs(delta.X) > MovementThreshold) || Math.Abs(delta.Y) > MovementThreshold)
                    {
                        _moved = true;
                    }
                }

                if (_moved)
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:

                            double posX = Mouse.GetPosition(this).X;
                            _speed = _lastPosition.X - posX;

                            // Rubber band: when this step would carry the offset above 0 while
                            // moving toward the start, or below the end limit while moving toward
                            // the end, only a tenth of the step is applied. Example: offset -5 and
                            // speed -20 would give 15 > 0, so the offset becomes -5 + 2 = -3.
                            if ((LocationOffset - _speed > 0 && _speed < 0) ||
                                        (LocationOffset - _speed < DesiredSize.Width - _totalItemExtent && _speed > 0))
                            {
                                LocationOffset -= _speed * 0.1;
                            }
                            else
                            {
                                LocationOffset -= _speed;
                            }
                            break;
                        case Orientation.Vertical:

                            double posY = Mouse.GetPosition(this).Y;
                            _speed = _lastPosition.Y - posY;

                            if ((LocationOffset - _speed > 0 && _speed < 0) ||
                                        (LocationOffset - _speed < DesiredSize.Height - _totalItemExtent && _speed > 0))
                            {
                                LocationOffset -= _speed * 0.1;
                            }
                            else
                            {
                                LocationOffset -= _speed;
                            }
                            break;
                    }

                    // Capture is taken only after real movement, so the pointer keeps driving the
                    // strip outside the panel and the release still arrives here, while simple
                    // clicks are not captured.
                    if (!IsMouseCaptured) Mouse.Capture(this);

                }
                // Updated on every dragging frame, including those below the threshold, so the
                // first moving frame's step is measured from the previous frame and not from the
                // press.
                _lastPosition = Mouse.GetPosition(this);
            }
            else
            {
                //snap to item location
                if (LocationOffset != TargetOffset)
                {
                    // Each frame closes Inertia × 0.5 of the remaining gap; with the default 0.2
                    // that is 10%. Example: offset -150 and target -200 give -150 - (50 × 0.1) =
                    // -155. Once within 1 unit the offset is set exactly, so the equality test
                    // above ends the easing.
                    LocationOffset -= (LocationOffset - TargetOffset) * (Inertia * 0.5);
                    if (Math.Abs(LocationOffset - TargetOffset) < 1)
                    {
                        LocationOffset = TargetOffset;
                    }
                }
                else
                {

                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            // Once at the target, an offset above 0 decays toward 0 by the Inertia
                            // fraction each frame (10 → 8 → 6.4 with 0.2). The 0.05 tolerance lets
                            // the loop end instead of chasing an exact zero.
                            if (LocationOffset > 0.05)
                            {
                                LocationOffset -= LocationOffset * Inertia;
                            }
                            else if (LocationOffset < Math.Min(0, DesiredSize.Width - _totalItemExtent) - 0.05)
                            {
                                // Springs back toward the end limit (panel size minus content
                                // extent, at most 0) when the offset has passed the far edge.
                                LocationOffset = LocationOffset - (LocationOffset - Math.Min(0, DesiredSize.Width - _totalItemExtent)) * Inertia;
                            }
                            else
                            {
                                // Within both tolerances the strip is at rest; clearing the flag
                                // lets the next press or SelectedIndex change hook the handler
                                // again.
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;
                        case Orientation.Vertical:
                            if (LocationOffset > 0.05)
                            {
                                LocationOffset -= LocationOffset * Inertia;
                            }
                            else if (LocationOffset < Math.Min(0, DesiredSize.Height - _totalItemExtent) - 0.05)
                            {
                                LocationOffset = LocationOffset - (LocationOffset - Math.Min(0, DesiredSize.Height - _totalItemExtent)) * Inertia;
                            }
                            else
                            {
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;
                    }

                    // The target follows the sprung-back offset, so the next frame takes this
                    // branch again and does not ease back toward an out-of-range target.
                    TargetOffset = LocationOffset;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Measures the size required for the element's content.
        /// </summary>
        /// <param name="availableSize">An upper limit Size that should not be exceeded.</param>
        /// <returns>A Size object that represents the amount of layout space needed by an element.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // A changed child count marks the stacked slots stale, so ArrangeOverride rebuilds
            // them.
            if (_numKids != InternalChildren.Count)
            {
                _numKids = InternalChildren.Count;
                _childLocationInvalidated = true;
            }

            // The extent is rebuilt from scratch on each pass, and an empty panel resets both
            // offsets to the start.
            _totalItemExtent = 0;
            if (InternalChildren.Count == 0)
            {
                LocationOffset = TargetOffset = 0;
            }
            // Every child is cast to FrameworkElement by the foreach, which throws for any other
            // UIElement.
            foreach (FrameworkElement elem in InternalChildren)
            {
                // Children are measured against the panel's whole available size, not an infinite
                // size along the stacking axis.
                elem.Measure(availableSize);
                // Children that already have a stored slot all add to the extent, but only those
                // whose unshifted slot overlaps 0..available size can raise the cross-axis size.
                // Example: X 500, width 100 and available width 400 fail the test, so that child's
                // height is ignored.
                if (elem.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    //min_x and min_y represent the left, upper bounds of the child
                    //and are encapsulated in a Point structure
                    Point min = (Point)elem.ReadLocalValue(ChildLocationProperty);
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            _totalItemExtent += elem.DesiredSize.Width;
                            if (min.X + elem.DesiredSize.Width > 0 && min.X < availableSize.Width)
                            {
                                if (elem.DesiredSize.Height > _dimensionExtent)
                                {
                                    _dimensionExtent = elem.DesiredSize.Height;
                                }
                            }
                            break;
                        case Orientation.Vertical:
                            _totalItemExtent += elem.DesiredSize.Height;
                            if (min.Y + elem.DesiredSize.Height > 0 && min.Y < availableSize.Height)
                            {
                                if (elem.DesiredSize.Width > _dimensionExtent)
                                {
                                    _dimensionExtent = elem.DesiredSize.Width;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Children with no stored slot, as on the first pass, all count toward both
                    // the extent and the cross-axis size.
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            _totalItemExtent += elem.DesiredSize.Width;
                            if (elem.DesiredSize.Height > _dimensionExtent)
                            {
                                _dimensionExtent = elem.DesiredSize.Height;
                            }
                            break;
                        case Orientation.Vertical:
                            _totalItemExtent += elem.DesiredSize.Height;
                            if (elem.DesiredSize.Width > _dimensionExtent)
                            {
                                _dimensionExtent = elem.DesiredSize.Width;
                            }
                            break;
                    }
                }
            }
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    // Stretching only applies to a finite available cross size; under an infinite
                    // constraint the largest child size is kept.
                    if (StretchContent && !double.IsInfinity(availableSize.Height))
                    {
                        //stretch elements to the extent of the shortest item
                        _dimensionExtent = availableSize.Height;
                    }
                    Size desired = new Size(_totalItemExtent, _dimensionExtent);
                    // Slots are derived from desired sizes, so any change in the panel's desired
                    // size triggers a restack in ArrangeOverride.
                    if (_oldSize != desired)
                    {
                        _oldSize = desired;
                        _childLocationInvalidated = true;
                    }
                    return desired;
                case Orientation.Vertical:
                // Any orientation value other than Horizontal is laid out vertically.
                default:
                    if (StretchContent && !double.IsInfinity(availableSize.Width))
                    {
                        //stretch elements to the extent of the shortest item
                        _dimensionExtent = availableSize.Width;
                    }
                    Size desired2 = new Size(_dimensionExtent, _totalItemExtent);
                    if (_oldSize != desired2)
                    {
                        _oldSize = desired2;
                        _childLocationInvalidated = true;
                    }
                    return desired2;
            }

        }

        /// <summary>
        /// Arranges and squishes the elements according to the orientation
        /// </summary>
        /// <param name="finalSize">The final size that the panel should use to arrange its child elements.</param>
        /// <returns>The actual size that is used after the panel is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Running sum of child sizes along the axis, giving each child's slot start when slots
            // are rebuilt.
            double mark = 0;
            Point location = new Point(0, 0);
            //get location of elements
            if (_childLocationInvalidated)
            {
                // Slots are cumulative desired sizes. Example: widths 80, 120 and 100 get X slots
                // 0, 80 and 200. Null entries are skipped and take no space.
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        for (int i = 0; i < InternalChildren.Count; i++)
                        {
                            UIElement uiElement = InternalChildren[i];
                            if (uiElement != null)
                            {
                                uiElement.SetValue(ChildLocationProperty, new Point(mark, 0));
                                mark += uiElement.DesiredSize.Width;
                            }
                        }
                        break;
                    case Orientation.Vertical:
                        for (int i = 0; i < InternalChildren.Count; i++)
                        {
                            UIElement uiElement = InternalChildren[i];
                            if (uiElement != null)
                            {
                                uiElement.SetValue(ChildLocationProperty, new Point(0, mark));
                                mark += uiElement.DesiredSize.Height;
                            }
                        }
                        break;
                }
                mark = 0;
                _childLocationInvalidated = false;
            }
            // Each child is arranged at its slot plus LocationOffset along the axis, sized to its
            // desired length and _dimensionExtent across. The visibility test uses the unshifted
            // slot against finalSize and ignores LocationOffset.
            foreach (FrameworkElement elem in InternalChildren)
            {

                //min_x and min_y represent the left, upper bounds of the child
                //and are encapsulated in a Point structure
                if (elem.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    // ReadLocalValue, unlike GetValue, distinguishes a slot that was actually set
                    // from the property default of (0,0).
                    location = (Point)elem.ReadLocalValue(ChildLocationProperty);
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            if (location.X + elem.DesiredSize.Width > 0 && location.X < finalSize.Width)
                                elem.Arrange(new Rect(LocationOffset + location.X, location.Y, elem.DesiredSize.Width, _dimensionExtent));
                            break;
                        case Orientation.Vertical:
                            if (location.Y + elem.DesiredSize.Height > 0 && location.Y < finalSize.Height)
                                elem.Arrange(new Rect(location.X, LocationOffset + location.Y, _dimensionExtent, elem.DesiredSize.Height));
                            break;
                    }
                }
                else
                {
                    // With no stored slot, location holds whatever the previous iteration left,
                    // starting from (0,0).
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            elem.Arrange(new Rect(LocationOffset + location.X, location.Y, elem.DesiredSize.Width, _dimensionExtent));
                            break;
                        case Orientation.Vertical:
                            elem.Arrange(new Rect(location.X, LocationOffset + location.Y, _dimensionExtent, elem.DesiredSize.Height));
                            break;
                    }
                }

            }

            // LocationOffset affects arrange, so every offset change during a drag or easing
            // reruns this pass and refreshes the fade values.
            CheckEdgeBoundaries();

            return finalSize; // Returns the final Arranged size

        }
        #endregion

        #region Private Methods
        //  Holds edge item alpha fading
        private void CheckEdgeBoundaries()
        {
            double itemDimension;
            // ShowingListBegin rises from 0 to 1 as the offset moves past the start, and
            // ShowingListEnd rises as it moves away from the end limit. When content fits, both
            // are 0.
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    if (_totalItemExtent <= DesiredSize.Width)
                    {
                        ShowingListEnd = ShowingListBegin = 0;
                        break;
                    }
                    //approximate the dimension of one item
                    itemDimension = _totalItemExtent / InternalChildren.Count;
                    //  At start. Hide first item.
                    if (LocationOffset >= 0)
                    {
                        ShowingListBegin = 0;
                    }
                    else
                    {
                        // Math.Min caps the fade at 1 once the offset is a full ramp length past
                        // the start.
                        ShowingListBegin = Math.Min(1, (Math.Abs(LocationOffset) / (EdgeItemFadeNumber * itemDimension)));
                    }
                    //  At end. Hide last item.
                    if (LocationOffset <= DesiredSize.Width - _totalItemExtent)
                    {
                        ShowingListEnd = 0;
                    }
                    else
                    {
                        ShowingListEnd = Math.Min(1, (LocationOffset - (DesiredSize.Width - _totalItemExtent)) / (EdgeItemFadeNumber * itemDimension));
                    }
                    break;
                // The vertical ramp divides by EdgeItemFadeNumber × the whole extent instead of
                // one item. With a total of 1000 and 0.1 it spans 100 units.
                case Orientation.Vertical:
                    if (_totalItemExtent <= DesiredSize.Height)
                    {
                        ShowingListEnd = ShowingListBegin = 0;
                        break;
                    }
                    //At start. Hide first item.
                    if (LocationOffset >= 0)
                    {
                        ShowingListBegin = 0;
                    }
                    else
                    {
                        // Example: offset -50 over a 100-unit ramp gives ShowingListBegin 0.5.
                        ShowingListBegin = Math.Min(1, Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _totalItemExtent));
                    }
                    //  At end. Hide last item.
                    if (LocationOffset <= DesiredSize.Height - _totalItemExtent)
                    {
                        ShowingListEnd = 0;
                    }
                    else
                    {
                        ShowingListEnd = Math.Min(1, (LocationOffset - (DesiredSize.Height - _totalItemExtent)) / (EdgeItemFadeNumber * _totalItemExtent));
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds desired size plus both margins along the axis for children 0 through the given
        /// index inclusive. An index of -1 runs no iterations and returns 0, and an index past the
        /// last child throws.
        /// </summary>
        private double SumDimension(int ItemIndexToSumThrough)
        {
            double sum = 0;
            for (int i = 0; i <= ItemIndexToSumThrough; i++)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        // Each child is cast to FrameworkElement, which throws for any other
                        // UIElement.
                        sum += ((FrameworkElement)InternalChildren[i]).DesiredSize.Width + ((FrameworkElement)InternalChildren[i]).Margin.Left + ((FrameworkElement)InternalChildren[i]).Margin.Right;
                        break;
                    case Orientation.Vertical:
                        sum += ((FrameworkElement)InternalChildren[i]).DesiredSize.Height + ((FrameworkElement)InternalChildren[i]).Margin.Top + ((FrameworkElement)InternalChildren[i]).Margin.Bottom;
                        break;
                }
            }
            return sum;
        }
        #endregion

        #region Attached Properties
        /// <summary>
        /// Child Location attached property
        /// </summary>
        private static readonly DependencyProperty ChildLocationProperty =
            DependencyProperty.RegisterAttached("ChildLocation", typeof(Point), typeof(DirectManipulationStackPanel),
            new FrameworkPropertyMetadata(new Point()));

        /// <summary>
        /// Sets the location of the child element
        /// </summary>
        public static void SetChildLocation(UIElement element, Point point)
        {
            // A slot set here is read by the next measure and arrange as a fixed position, but the
            // next restack overwrites it with stacked positions.
            element.SetValue(ChildLocationProperty, point);
        }

        /// <summary>
        /// Gets the location of the child element
        /// </summary>
        public static Point GetChildLocation(UIElement element)
        {
            // GetValue yields (0,0) when nothing is set, whereas the layout code uses
            // ReadLocalValue to tell unset slots apart.
            return (Point)element.GetValue(ChildLocationProperty);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// LocationOffsetProperty - The direction depends on the Orientation Dependency Property
        /// </summary>
        public static readonly DependencyProperty LocationOffsetProperty =
                            DependencyProperty.Register("LocationOffset",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Current shift of all children along the stacking axis: 0 at the start and negative
        /// toward the end. Its arrange flag reruns ArrangeOverride on every change.
        /// </summary>
        public double LocationOffset
        {
            get { return (double)GetValue(LocationOffsetProperty); }
            set { SetValue(LocationOffsetProperty, value); }
        }

        /// <summary>
        /// TargetOffsetProperty - The direction depends on the Orientation Dependency Property
        /// </summary>
        public static readonly DependencyProperty TargetOffsetProperty =
                            DependencyProperty.Register("TargetOffset",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Resting offset that the rendering handler eases toward; set by mouse-up snapping and
        /// SelectedIndex changes. Changing it does not relayout by itself.
        /// </summary>
        public double TargetOffset
        {
            get { return (double)GetValue(TargetOffsetProperty); }
            set { SetValue(TargetOffsetProperty, value); }
        }

        /// <summary>
        /// OrientationProperty
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
                            DependencyProperty.Register("Orientation",
                            typeof(Orientation),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Chooses which axis stacks and scrolls; the default is Vertical.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// InertiaProperty
        /// </summary>
        public static readonly DependencyProperty InertiaProperty =
                            DependencyProperty.Register("Inertia",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(0.2, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Fraction of the remaining distance covered per frame: fully during spring-back and half
        /// during easing to the target. With 1, spring-back lands in one frame.
        /// </summary>
        public double Inertia
        {
            get { return (double)GetValue(InertiaProperty); }
            set { SetValue(InertiaProperty, value); }
        }

        /// <summary>
        /// StretchContentProperty
        /// </summary>
        public static readonly DependencyProperty StretchContentProperty =
                            DependencyProperty.Register("StretchContent",
                            typeof(bool),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// When true and the cross-axis space is finite, every child is arranged to the full
        /// available cross size.
        /// </summary>
        public bool StretchContent
        {
            get { return (bool)GetValue(StretchContentProperty); }
            set { SetValue(StretchContentProperty, value); }
        }

        /// <summary>
        /// MovementThresholdProperty
        /// </summary>
        public static readonly DependencyProperty MovementThresholdProperty =
                            DependencyProperty.Register("MovementThreshold",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(2.0));

        /// <summary>
        /// Pointer distance along either axis, in device-independent units, that a press must
        /// exceed before the strip moves; the default is 2.
        /// </summary>
        public double MovementThreshold
        {
            get { return (double)GetValue(MovementThresholdProperty); }
            set { SetValue(MovementThresholdProperty, value); }
        }

        /// <summary>
        /// DragContentWhenFullyVisibleProperty
        /// </summary>
        public static readonly DependencyProperty DragContentWhenFullyVisibleProperty =
                            DependencyProperty.Register("DragContentWhenFullyVisible",
                            typeof(bool),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// When true a press starts a drag even if everything fits; the snap then clamps to 0,
        /// because min(0, panel size − total) is 0.
        /// </summary>
        public bool DragContentWhenFullyVisible
        {
            get { return (bool)GetValue(DragContentWhenFullyVisibleProperty); }
            set { SetValue(DragContentWhenFullyVisibleProperty, value); }
        }


        /// <summary>
        /// SelectedIndexProperty
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
                            DependencyProperty.Register("SelectedIndex",
                            typeof(int),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata((int)-1, new PropertyChangedCallback(OnSelectedIndexChanged)));


        /// <summary>
        /// Index of the child to bring into view; -1, the default, selects nothing, and
        /// out-of-range values are ignored by the callback.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }


        //callback for the changed event of the SelectedIndex
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Length of a not-yet-measured last child along the axis; it is added to the overflow
            // test because _totalItemExtent does not include it yet.
            double addedWidth = 0;
            // The property is registered on this panel type, so the cast yields the panel; the
            // parent used below must be a FrameworkElement.
            DirectManipulationStackPanel panel = d as DirectManipulationStackPanel;
            //check if the index is valid
            if (panel.InternalChildren.Count > 0 && panel.SelectedIndex > -1 && panel.SelectedIndex < panel.InternalChildren.Count)
            {
                // The last child is taken as the newly added one. If it has no desired size yet,
                // it is measured against the parent's actual size and the current cross-axis size.
                FrameworkElement addedElement = panel.InternalChildren[panel.InternalChildren.Count - 1] as FrameworkElement;
                //the added element won't be measured since it hasn't yet been rendered. measure it and find its dimensions
                if (addedElement.DesiredSize.Width == 0 && addedElement.DesiredSize.Height == 0)
                {
                    switch (panel.Orientation)
                    {
                        case Orientation.Horizontal:
                            addedElement.Measure(new Size(((FrameworkElement)panel.Parent).ActualWidth, panel._dimensionExtent));
                            addedWidth = addedElement.DesiredSize.Width;
                            break;
                        case Orientation.Vertical:
                            addedElement.Measure(new Size(panel._dimensionExtent, ((FrameworkElement)panel.Parent).ActualHeight));
                            addedWidth = addedElement.DesiredSize.Height;
                            break;
                    }
                }

                // End and start of the selected child along the axis. Example with four 100-wide
                // children and index 3: the end is 400 and the start is 300.
                double totalItemDimension = panel.SumDimension(panel.SelectedIndex);
                double totalWidthOfPreviousElements = panel.SumDimension(panel.SelectedIndex - 1);

                //If previous items are before this location shift to right enough so that the previous items are at the left
                if (panel.TargetOffset + totalWidthOfPreviousElements < 0)
                {
                    // The selected child starts left of or above the visible area, so the target
                    // shifts just enough to put its start at the edge. Example: target -350 plus
                    // start 300 is -50, so the target becomes -300.
                    panel.TargetOffset += Math.Abs(panel.TargetOffset + totalWidthOfPreviousElements);
                }
                else
                {
                    switch (panel.Orientation)
                    {
                        //if the item is off the edge of the panel, shift everything over so that it is 
                        //just at the edge instead
                        case Orientation.Horizontal:
                            if (totalItemDimension + panel.TargetOffset >= ((FrameworkElement)panel.Parent).ActualWidth)
                            {
                                // The selected child runs past the parent's far edge, so the
                                // target shifts back by the overhang. Example: end 400, target 0
                                // and parent 250 give a target of -150.
                                panel.TargetOffset -= ((totalItemDimension + panel.TargetOffset) - ((FrameworkElement)panel.Parent).ActualWidth);
                            }
                            break;
                        case Orientation.Vertical:
                            if (totalItemDimension + panel.TargetOffset >= ((FrameworkElement)panel.Parent).ActualHeight)
                            {
                                panel.TargetOffset -= ((totalItemDimension + panel.TargetOffset) - ((FrameworkElement)panel.Parent).ActualHeight);
                            }
                            break;
                    }
                }

                //Check to see if we can drag now. 
                if (((panel.Orientation == Orientation.Horizontal) && (panel._totalItemExtent + addedWidth > ((FrameworkElement)panel.Parent).ActualWidth))
                    || (panel.Orientation == Orientation.Vertical) && (panel._totalItemExtent + addedWidth > ((FrameworkElement)panel.Parent).ActualHeight))
                {
                    // The handler is hooked only when content overflows the parent. Otherwise the
                    // new target stays unapplied until the handler next runs.
                    if (!panel._handlerAssigned)
                    {
                        panel._handlerAssigned = true;
                        CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                    }
                }
            }
        }

        /// <summary>
        /// ShowingListBeginProperty
        /// </summary>
        public static readonly DependencyProperty ShowingListBeginProperty =
                            DependencyProperty.Register("ShowingListBegin",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata((double)0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// 0–1 fade amount for the leading edge, written by CheckEdgeBoundaries after each arrange.
        /// </summary>
        public double ShowingListBegin
        {
            get { return (double)GetValue(ShowingListBeginProperty); }
            set { SetValue(ShowingListBeginProperty, value); }
        }

        /// <summary>
        /// ShowingListEndProperty
        /// </summary>
        public static readonly DependencyProperty ShowingListEndProperty =
                            DependencyProperty.Register("ShowingListEnd",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata((double)0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// 0–1 fade amount for the trailing edge, written by CheckEdgeBoundaries after each
        /// arrange.
        /// </summary>
        public double ShowingListEnd
        {
            get { return (double)GetValue(ShowingListEndProperty); }
            set { SetValue(ShowingListEndProperty, value); }
        }

        /// <summary>
        /// EdgeItemFadeNumberProperty
        /// </summary>
        public static readonly DependencyProperty EdgeItemFadeNumberProperty =
                            DependencyProperty.Register("EdgeItemFadeNumber",
                            typeof(double),
                            typeof(DirectManipulationStackPanel),
                            new FrameworkPropertyMetadata((double)0.1, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Length of the fade ramp: in average items for horizontal layout and as a fraction of the
        /// whole extent for vertical; the default is 0.1.
        /// </summary>
        public double EdgeItemFadeNumber
        {
            get { return (double)GetValue(EdgeItemFadeNumberProperty); }
            set { SetValue(EdgeItemFadeNumberProperty, value); }
        }


        #endregion

        #region Debug Properties

        /// <summary>
        /// DebugInfoProperty
        /// </summary>
        public static readonly DependencyProperty DebugInfoProperty =
                                DependencyProperty.Register("DebugInfo",
                                typeof(string),
                                typeof(DirectManipulationStackPanel));

        public string DebugInfo
        {
            get { return (string)GetValue(DebugInfoProperty); }
            set { SetValue(DebugInfoProperty, value); }
        }
        #endregion

        /// <summary>
        /// Helper Scroll to Top
        /// </summary>
        public void ScrollToTop()
        {
            // This jumps at once without easing. TargetOffset keeps its old value, so if the
            // rendering handler is still hooked it eases back toward that target.
            LocationOffset = 0;
        }

        /// <summary>
        /// Helper Scroll to Bottom
        /// </summary>
        public void ScrollToBottom()
        {
            // The end limit comes from the parent's actual size, not the panel's DesiredSize.
            // Example: parent 400 and total 1000 give -600. The parent must be a FrameworkElement.
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    // This gives a negative offset (0 when all fits), matching the drag and snap logic, which uses a
                    // negative offset to scroll toward the end.
                    LocationOffset = Math.Min(0, ((FrameworkElement)this.Parent).ActualWidth - _totalItemExtent);
                    break;
                case Orientation.Vertical:
                    // Same rule using heights; when content fits, the offset becomes 0.
                    LocationOffset = Math.Min(0, ((FrameworkElement)this.Parent).ActualHeight - _totalItemExtent);
                    break;
            }
        }
    }
}
