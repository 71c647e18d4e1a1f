using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Lays children out in one row or column, centred on SelectedIndex. When they don't all fit,
    /// it wraps them so the list seems endless. Dragging moves LocationOffset every frame; on
    /// release, TargetOffset holds the distance still to travel and shrinks by Inertia each frame.
    /// </summary>
    public class DirectManipulationInfiniteStackPanel : Panel, IDirectManipulationPanel
    {
        private double _w;
        private double _h;
        private double _panelWidth;
        private double _panelHeight;
        private double _centerPoint;
        private double _offsetCenterPoint;

        /// <summary>
        /// -1 means every child fits, so there is no wrapping and dragging is ignored; otherwise it
        /// is half the child count, rounded up.
        /// </summary>
        private int _wrapIndex = -1;
        private Point _startPosition;
        private Point _lastPosition;
        private Vector _speed;
        private bool _moved;
        private bool _isDragging;
        /// <summary>
        /// Guards against adding the Rendering handler twice; cleared only where the handler is
        /// removed.
        /// </summary>
        private bool _handlerAssigned = false;
        /// <summary>
        /// Marks SelectedIndex changes made by the panel itself, so OnSelectedIndexChanged does not
        /// start a second animation for them.
        /// </summary>
        private bool _internal;
        /// <summary>
        /// The same delegate is added to and removed from CompositionTarget.Rendering.
        /// </summary>
        private EventHandler CompositionTarget_RenderingHandler;


        // Using a DependencyProperty as the backing store for LocationOffset.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LocationOffsetProperty =
            DependencyProperty.Register("LocationOffset", typeof(Point), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(new Point(0, 0), FrameworkPropertyMetadataOptions.AffectsArrange));
        public Point LocationOffset
        {
            get { return (Point)GetValue(LocationOffsetProperty); }
            set { SetValue(LocationOffsetProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TargetOffset.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetOffsetProperty =
            DependencyProperty.Register("TargetOffset", typeof(Point), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(new Point(0, 0)));
        public Point TargetOffset
        {
            get { return (Point)GetValue(TargetOffsetProperty); }
            set { SetValue(TargetOffsetProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Scroll Orientation.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsArrange));
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Inertia.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InertiaProperty =
            DependencyProperty.Register("Inertia", typeof(double), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(0.12, FrameworkPropertyMetadataOptions.AffectsArrange));
        public double Inertia
        {
            get { return (double)GetValue(InertiaProperty); }
            set { SetValue(InertiaProperty, value); }
        }

        // Using a DependencyProperty as the backing store for MovementThreshold.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MovementThresholdProperty =
            DependencyProperty.Register("MovementThreshold", typeof(double), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(2.0));
        public double MovementThreshold
        {
            get { return (double)GetValue(MovementThresholdProperty); }
            set { SetValue(MovementThresholdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedIndex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DirectManipulationInfiniteStackPanel), new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(OnSelectedIndexChanged)));
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public DirectManipulationInfiniteStackPanel()
        {
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DirectManipulationInfiniteStackPanel_MouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DirectManipulationInfiniteStackPanel_MouseLeftButtonUp);


            CompositionTarget_RenderingHandler = new EventHandler(CompositionTarget_Rendering);

            // Wrapped children are arranged partly outside the panel and must be cut off at its
            // edges.
            ClipToBounds = true;
            // A transparent brush, unlike a null background, makes the gaps between children
            // hit-testable, so a press there still starts a drag.
            this.Background = new SolidColorBrush(Colors.Transparent);


        }

        private void DirectManipulationInfiniteStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a wrapping panel can be dragged.
            if (_wrapIndex > -1 && !_isDragging)
            {
                _isDragging = true;
                _startPosition = _lastPosition = Mouse.GetPosition(this);
                _moved = false;
                // Per-frame updates start on press and stay on until the glide settles below 0.1
                // px, or until release when nothing is left to glide.
                if (!_handlerAssigned)
                {
                    _handlerAssigned = true;
                    CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
                }



            }
        }
        private void DirectManipulationInfiniteStackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                _isDragging = false;
                // Release mouse
                if (IsMouseCaptured)
                    Mouse.Capture(null);
                // if panel has moved        
                if (_moved)
                {
                    // if Horizontal movement
                    if (_lastPosition.X != Mouse.GetPosition(this).X)
                    {
                        // Projects the last frame's mouse step ten times forward and rounds to
                        // whole slots, so the glide ends on a child boundary. With _w 100,
                        // LocationOffset.X 30 and a 12 px step: 30 - 120 = -90, rounds to -100,
                        // and TargetOffset.X = 130.
                        double target = _w * Math.Round((this.LocationOffset.X - ((_lastPosition.X - Mouse.GetPosition(this).X) * 10)) / _w);
                        this.TargetOffset = new Point(-target + this.LocationOffset.X, this.TargetOffset.Y);
                    }
                    else
                    {
                        // The mouse did not move in the last frame, so the panel glides back by
                        // its current offset and rests on the selected child.
                        this.TargetOffset = this.LocationOffset;
                    }
                    // if Vertical movement
                    if (_lastPosition.Y != Mouse.GetPosition(this).Y)
                    {
                        double target = _h * Math.Round((this.LocationOffset.Y - ((_lastPosition.Y - Mouse.GetPosition(this).Y) * 10)) / _h);
                        this.TargetOffset = new Point(this.TargetOffset.X, -target + this.LocationOffset.Y);
                    }
                    else
                    {
                        this.TargetOffset = new Point(this.TargetOffset.X, this.LocationOffset.Y);
                    }
                    
                }
                // Nothing left to glide on the scrolling axis: the per-frame updates stop.
                if ((this.Orientation == Orientation.Horizontal ? this.TargetOffset.X : this.TargetOffset.Y) == 0)
                {
                    _handlerAssigned = false;
                    CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                }

            }

        }

        /// <summary>
        /// Runs every frame: while dragging it follows the mouse, otherwise it spends TargetOffset.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (_isDragging)
            {
                Point position = Mouse.GetPosition(this);
                // if panel has not moved
                if (!_moved)
                {
                    Vector offset = _startPosition - position;
                    // if X or Y offset is above the MovementThreshold threshold
                    if (Math.Abs(offset.X) > this.MovementThreshold || Math.Abs(offset.Y) > this.MovementThreshold)
                    {
                        _moved = true;

                    }
                }

                if (_moved)
                {
                    // Positive when the mouse moves left or up; it is subtracted from
                    // LocationOffset, so the content follows the mouse.
                    _speed = _lastPosition - position;
                    switch (this.Orientation)
                    {
                        case Orientation.Horizontal:
                            ComputeSelectedIndex(_speed.X);
                            break;
                        case Orientation.Vertical:
                            ComputeSelectedIndex(_speed.Y);
                            break;
                    }
                    if (!IsMouseCaptured)
                        Mouse.Capture(this);
                }
                _lastPosition = position;
            }
            else
            {
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        if (this.TargetOffset.X != 0)
                        {
                            // Moves an Inertia fraction of what remains. With 0.12, 100 px left
                            // moves 12 and leaves 88. The steps add up to the starting
                            // TargetOffset.
                            ComputeSelectedIndex(this.TargetOffset.X * Inertia);
                            this.TargetOffset = new Point(this.TargetOffset.X - (this.TargetOffset.X * Inertia ), this.TargetOffset.Y);
                            // Snaps both offsets to zero and stops the frame updates; a press or
                            // an outside SelectedIndex change starts them again.
                            if (Math.Abs(this.TargetOffset.X) < 0.1)
                            {
                                this.TargetOffset = this.LocationOffset = new Point(0, 0);
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                        }
                        break;
                    case Orientation.Vertical:
                        if (this.TargetOffset.Y != 0)
                        {
                            ComputeSelectedIndex(this.TargetOffset.Y * Inertia);
                            this.TargetOffset = new Point(this.TargetOffset.X, this.TargetOffset.Y - (this.TargetOffset.Y * Inertia));
                            if (Math.Abs(this.TargetOffset.Y) < 0.1)
                            {
                                this.TargetOffset = this.LocationOffset = new Point(0, 0);
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                        }
                        break;
                }
            }
        }

		/// Determines the desired Measure size of the control.
		/// 1. loop through all of the panel's Children letting them determine their desired width and height
		/// 2. Determine a global with and height from the Children collection
		/// 3. Compute the size of the panel from the most conservative maximum width and height and the 
		///    union height and width of its child coponents.
		/// @param availableSize the size available to the panel
		/// @returns Size a concsevative determination of the usable area.   
        protected override Size MeasureOverride( Size availableSize )
        {
            // _w and _h are kept from earlier passes, so the slot size is the largest child seen
            // so far.
            _panelWidth = availableSize.Width;
            _panelHeight = availableSize.Height;
            // every time this method is called set the SelectedItem index if no index was given.
            // by default, it is the first item in the collection.
            if ( SelectedIndex == -1 )
            {
                // A change from -1 is never animated, because OnSelectedIndexChanged requires an
                // old value other than -1.
                SelectedIndex = 0;
            }
            /// loop through all panel items determining the overall size of items collapsed by the big size of a component.
            /// 1. for each component, since we do not know all their sizes use the largest size of a component.
            foreach (FrameworkElement child in InternalChildren)
            {
                // determine the largest width and height
                child.Measure(availableSize);
                // Slot size includes margins: a child 80 wide with margins of 5 on each side needs
                // 90.
                if (_w < (child.DesiredSize.Width + child.Margin.Left + child.Margin.Right))
                {
                    _w = child.DesiredSize.Width + child.Margin.Left + child.Margin.Right;
                }
                if (_h < (child.DesiredSize.Height + child.Margin.Top + child.Margin.Bottom))
                {
                    _h = child.DesiredSize.Height + child.Margin.Top + child.Margin.Bottom;
                }
            }
			/// Following completes the first main pass.
			/// This following section sets up the next pass by computing the size of the stackpanel.
			/// this means that the wrapIndex will be updated since this conditional depends on the _w and _h members.
            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    _centerPoint = Double.IsInfinity(availableSize.Width) ? InternalChildren.Count * _w * 0.5 : availableSize.Width * 0.5;
                    // Left edge of a slot centred in the view: width 300 and _w 100 give a centre
                    // of 150 and an edge of 100.
                    _offsetCenterPoint = _centerPoint - _w * 0.5;
                    // With an infinite width this is never true, so an unbounded panel does not
                    // wrap.
                    if (InternalChildren.Count * _w > availableSize.Width)
                    {
                        // Children whose virtual index is below this go after the selected one,
                        // the rest before it. With 7 children this is 4, so 4 sit after (the
                        // selected one included) and 3 before.
                        _wrapIndex = (int)Math.Ceiling((double)InternalChildren.Count * 0.5);
                    }
                    else
                    {
                        _wrapIndex = -1;
                    }
                    break;
                case Orientation.Vertical:
                    _centerPoint = Double.IsInfinity(availableSize.Height) ? InternalChildren.Count * _h * 0.5 : availableSize.Height * 0.5;
                    _offsetCenterPoint = _centerPoint - _h * 0.5;
                    if (InternalChildren.Count * _h > availableSize.Height)
                    {
                        _wrapIndex = (int)Math.Ceiling((double)InternalChildren.Count * 0.5);
                    }
                    else
                    {
                        _wrapIndex = -1;
                    }
                    break;
            }
			/// now loop through all measurable components again
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
            }
			/// This last section just verifies that there is a size during the first pass.
			/// 
            if (Double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = _panelWidth = this.Orientation == Orientation.Horizontal ? InternalChildren.Count * _w : _w;
            }
            if (Double.IsInfinity(availableSize.Height))
            {
                availableSize.Height = _panelHeight = this.Orientation == Orientation.Vertical ? InternalChildren.Count * _h : _h;
            }

            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    if (_wrapIndex > -1)
                    {
                        DoWrappingHorizontalLayout();
                    }
                    else
                    {
                        DoNonWrappingHorizontalLayout();
                    }
                    break;
                case Orientation.Vertical:
                    if (_wrapIndex > -1)
                    {
                        DoWrappingVerticalLayout();
                    }
                    else
                    {
                        DoNonWrappingVerticalLayout();
                    }
                    break;
            }
            return finalSize;
        }
		/// Compute the physical index position of the index.
		/// The index passed in will be determined from the panels index perspective.
		/// However, the user of the panel sees the panel based on its enumeration.
		/// @param TrueIndex the panels index that will be turned into the users enumeration.
		/// @returns the index that a user should expect to see to work with a particular element.
        private int ComputeVritualIndex(int TrueIndex)
        {
            int i = SelectedIndex;
            int IndexOffset = 0;
			while( i != TrueIndex )
            {
                IndexOffset++;
				//if the internalChildren Count and the Selected Index is 0 or the same make it 0.
                if (i >= InternalChildren.Count - 1)
                {
                    i = 0;
                }
                else
                {
                    i++;
                }
            }
            return IndexOffset;
        }
        /// Compute the virtual index from user perspective.
        /// @param TrueIndex the actual index of the UIElement within the panels internalChildren collection
        /// @param selectedIndex The index of the element that will be considered to be chosen in the panel
        /// @Returns the showing index of the element within the panel. IE the user perspective.
        private int ComputeVritualIndex(int trueIndex, int selectedIndex)
        {
            // grab a hold of the current selected index
            int i = selectedIndex;
            int IndexOffset = 0;
            while (i != trueIndex)
            {
                IndexOffset++;
                //if the internalChildren Count and the Selected Index is 0 or the same make it 0.
                if (i >= InternalChildren.Count - 1)
                {
                    i = 0;
                }
                else
                {
                    i++;
                }
            }
            return IndexOffset;
        }

		/// Determines the index that should be used to place all the elements in their visible position
        private void ComputeSelectedIndex(double value)
        {
            double slot = this.Orientation == Orientation.Horizontal ? _w : _h;
            // Moves of a slot or more are passed on in half-slot steps, so no whole slot is lost.
            while (slot > 0 && Math.Abs(value) >= slot)
            {
                double step = Math.Sign(value) * slot * 0.5;
                ComputeSelectedIndex(step);
                value -= step;
            }
            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    ComputeSelectedIndexForHorizontalLayout(value);
                    break;
                case Orientation.Vertical:
                    ComputeSelectedIndexForVerticalLayout(value);
                    break;
            }
        }

        private void ComputeSelectedIndexForHorizontalLayout(double value)
        {
            // C# % keeps the sign of value, so o stays within one slot and each call changes the
            // index by at most one. With _w 100, a value of 230 moves only 30.
            double o = value % _w;
            // Past half a slot, the previous child becomes selected and the offset shifts by _w so
            // it stays near zero. With L 40 and o -20: 60 > 50, the index goes down, and L becomes
            // -40.
            if (LocationOffset.X - o > _w * 0.5)
            {
                // Set before SelectedIndex changes so the callback sees it.
                _internal = true;
                if (SelectedIndex == 0)
                {
                    SelectedIndex = InternalChildren.Count - 1;
                }
                else
                {
                    SelectedIndex--;
                }
                LocationOffset = new Point(LocationOffset.X - o - _w, LocationOffset.Y);
            }
            else if (LocationOffset.X - o < -_w * 0.5)
            {
                _internal = true;
                if (SelectedIndex == InternalChildren.Count - 1)
                {
                    SelectedIndex = 0;
                }
                else
                {
                    SelectedIndex++;
                }
                LocationOffset = new Point(LocationOffset.X - o + _w, LocationOffset.Y);
            }
            else
            {
                // Cleared so later outside SelectedIndex changes animate again.
                _internal = false;
                LocationOffset = new Point(LocationOffset.X - o, LocationOffset.Y);
            }
        }
        /// This family of methods are used to either 
        /// 1. Determine if the position of an element in the StackPanel needs to be wrapped across the panel
        /// 2. Determine if PC the wrapping of the panel needs to occur
        /// @param the distance travelled during the uper levels wrapping operations
        private void ComputeSelectedIndexForVerticalLayout(double value)
        {
            double o = value % _h;
            if (LocationOffset.Y - o > _h * 0.5)
            {
                _internal = true;
                if (SelectedIndex == 0)
                {
                    SelectedIndex = InternalChildren.Count - 1;
                }
                else
                {
                    SelectedIndex--;
                }

                LocationOffset = new Point(LocationOffset.X, LocationOffset.Y - o - _h);
            }
            else if (LocationOffset.Y - o < -_h * 0.5)
            {
                _internal = true;
                if (SelectedIndex == InternalChildren.Count - 1)
                {
                    SelectedIndex = 0;
                }
                else
                {
                    SelectedIndex++;
                }
                LocationOffset = new Point(LocationOffset.X, LocationOffset.Y - o + _h);
            }
            else
            {
                _internal = false;
                LocationOffset = new Point(LocationOffset.X, LocationOffset.Y - o);
            }
        }

        private void DoWrappingHorizontalLayout()
        {
            // Horizontal orientation
            // Wrapping
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                if (child != null)
                {
                    // Compute virtual index
                    int virtualIndex = ComputeVritualIndex(i);
                    // Children from _wrapIndex on are placed before the selected one, offset slots
                    // to its left. With 7 children and selection 2, child 6 has virtual index 4,
                    // and offset 2 + 1 = 3.
                    if (virtualIndex >= _wrapIndex)
                    {
                        // Compute offset
                        int offset;
                        if (i < SelectedIndex)
                        {
                            offset = SelectedIndex - i;
                        }
                        else
                        {
                            offset = SelectedIndex + (InternalChildren.Count - i);
                        }
                        // Arrange
                        child.Arrange(new Rect(LocationOffset.X + _offsetCenterPoint - (offset * _w), LocationOffset.Y, _w, _panelHeight));
                    }
                    else
                    {
                        // Arrange
                        child.Arrange(new Rect(LocationOffset.X + (virtualIndex * _w) + _offsetCenterPoint, LocationOffset.Y, _w, _panelHeight));
                    }
                }
            }
        }
        /// <summary>
        /// Everything fits, so the children are centred as a block and LocationOffset and
        /// SelectedIndex are ignored. With 3 children of 100 in 500, the first starts at 100.
        /// </summary>
        private void DoNonWrappingHorizontalLayout()
        {
            // Compute left
            double left = _centerPoint - (InternalChildren.Count * _w * 0.5);
            // Horizontal orientation
            // Non wrapping
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                if (child != null)
                {
                    // Arrange
                    child.Arrange(new Rect(left + (i * _w), 0, _w, _panelHeight));
                }
            }
        }
        private void DoWrappingVerticalLayout()
        {
            // Vertical orientation
            // Wrapping
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                if (child != null)
                {
                    // Compute virtual index
                    int virtualIndex = ComputeVritualIndex(i);
                    // Unlike the horizontal layout, a child wraps when its slot would start below
                    // the panel. With height 200, _h 40 and an edge of 80, index 4 starts at 240
                    // and wraps; index 3 starts at 200 and stays.
                    if ((virtualIndex * _h) + _offsetCenterPoint > _panelHeight)
                    {
                        // Compute offset
                        int offset;
                        if (i < SelectedIndex)
                        {
                            offset = SelectedIndex - i;
                        }
                        else
                        {
                            offset = SelectedIndex + (InternalChildren.Count - i);
                        }
                        // Arrange
                        child.Arrange(new Rect(LocationOffset.X, LocationOffset.Y + _offsetCenterPoint - (offset * _h), _panelWidth, _h));
                    }
                    else
                    {
                        // Arrange
                        child.Arrange(new Rect(LocationOffset.X, LocationOffset.Y + (virtualIndex * _h) + _offsetCenterPoint, _panelWidth, _h));
                    }
                }
            }
        }
        private void DoNonWrappingVerticalLayout()
        {
            // Compute top
            double top = _centerPoint - (InternalChildren.Count * _h * 0.5);
            // Vertical orientation
            // Non wrapping
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                if (child != null)
                {
                    // Arrange
                    child.Arrange(new Rect(0, top + (i * _h), _panelWidth, _h));
                }
            }
        }
        /// <summary>
        /// An outside change to SelectedIndex on a wrapping panel is animated. The index is put
        /// back to its old value and TargetOffset is set, so the glide steps through
        /// ComputeSelectedIndex to the new index.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DirectManipulationInfiniteStackPanel panel = d as DirectManipulationInfiniteStackPanel;
            int oldSelectedIndex = (int)e.OldValue;
            int newSelectedIndex = (int)e.NewValue;

            // The first assignment from -1, a non-wrapping panel and the panel's own changes are
            // not animated.
            if (panel._wrapIndex > -1 && oldSelectedIndex != -1 && oldSelectedIndex != newSelectedIndex && !panel._internal)
            {
                // Compute virtual index
                int virtualIndex = panel.ComputeVritualIndex(oldSelectedIndex, newSelectedIndex);

                switch (panel.Orientation)
                {
                    case Orientation.Horizontal:
                        if (panel._wrapIndex == -1)
                        {
                            panel.TargetOffset = new Point(panel.TargetOffset.X, panel.TargetOffset.Y);
                        }
                        else
                        {
                            // Takes the shorter way round. With 7 children, moving from 2 to 3
                            // gives a virtual index of 6 > 4, so the target is +_w and the index
                            // counts up once. Equal to _wrapIndex goes the other way.
                            if (virtualIndex > panel._wrapIndex)
                            {
                                panel.TargetOffset = new Point(((panel.InternalChildren.Count - virtualIndex) * panel._w) + panel.TargetOffset.X, panel.TargetOffset.Y);
                            }
                            else
                            {
                                panel.TargetOffset = new Point(((-virtualIndex) * panel._w) + panel.TargetOffset.X, panel.TargetOffset.Y);
                            }
                        }
                        break;
                    case Orientation.Vertical:
                        if (panel._wrapIndex == -1)
                        {
                            panel.TargetOffset = new Point(panel.TargetOffset.X, panel.TargetOffset.Y);
                        }
                        else
                        {
                            if (virtualIndex > panel._wrapIndex)
                            {
                                panel.TargetOffset = new Point(panel.TargetOffset.X, ((panel.InternalChildren.Count - virtualIndex) * panel._h) + panel.TargetOffset.Y);
                            }
                            else
                            {
                                panel.TargetOffset = new Point(panel.TargetOffset.X, ((-virtualIndex) * panel._h) + panel.TargetOffset.Y);
                            }
                        }
                        break;
                }

                // Keeps this assignment from entering the animation branch again.
                panel._internal = true;
                panel.SelectedIndex = oldSelectedIndex;

                if (!panel._handlerAssigned)
                {
                    panel._handlerAssigned = true;
                    CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                }

            }
        }

        #region IDirectManipulationPanel Members

        public void ScrollToTop()
        {
        }

        public void ScrollToBottom()
        {
        }

        #endregion
    }
}
