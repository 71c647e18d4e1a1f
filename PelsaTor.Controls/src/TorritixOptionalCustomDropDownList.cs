/*
 * A combo box whose drop-down list is replaced by a shadow panel that hosts whatever control is
 * assigned to DropDownControl. The native list is suppressed: the constructor sets the base
 * drop-down size to 1, and WndProc hides the list window as it is about to be drawn. When the user
 * opens the box, OnDropDown shows the panel through this class's DroppedDown. A 10 ms timer then
 * resets the base drop-down state and subscribes to a global mouse hook, whose clicks close the
 * panel. Each time the panel opens it is re-parented to the top-level ancestor and placed under
 * the combo in that ancestor's coordinates.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public partial class TorritixOptionalCustomDropDownList : SMDropDownList
    {
        // Message sent before the list box of the combo box is drawn
        private const int WM_CTLCOLORLISTBOX = 0x0134;

        // ShowWindow command that hides the list box of the combo box
        private const int SW_HIDE = 0x00;

        /// <summary>
        /// The lParam of WM_CTLCOLORLISTBOX is the list box's window handle, which is what WndProc
        /// passes here to hide it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);




        /// <summary>
        /// A one-shot timer: t_Tick stops it at once, so each drop-down produces a single tick.
        /// </summary>
        private readonly Timer timer = null;
        /// <summary>
        /// The panel's Visible flag is the drop-down state that DroppedDown reads and writes.
        /// </summary>
        private readonly ShadowPanel _controlPanel;

        private Control _dropDownControl;


        /// <summary>
        /// Set when this instance is subscribed to the global mouse hook; it stops double
        /// subscription and is cleared by CloseDropDown and Dispose.
        /// </summary>
        private bool _isHandledHookManager = false;
        /// <summary>
        /// Rewritten by GetParent every time the panel opens, as the height left below the combo in
        /// the top-level ancestor.
        /// </summary>
        private int dropDownMaxHeight;
        private bool _isUseMaxAvailableDropDownHeight;

        private bool _dropDownClosingByControlFocusLost = false;
        private int _dropDownHeight;
        /// <summary>
        /// Tracks whether the current DropDownControl has the LostFocus and Resize handlers
        /// attached, so they are detached exactly once when it is replaced.
        /// </summary>
        private bool _isControlSubscribed;

        /// <summary>
        /// Keeps the last Text assigned, even in editable mode, so switching to read-only later
        /// paints that value.
        /// </summary>
        private string text;
        private bool _isTextReadonly;

        public TorritixOptionalCustomDropDownList() : base()
        {
            _controlPanel = new ShadowPanel();

            _controlPanel.BorderColor = Color.LightGray;
            _controlPanel.Visible = false;
            _controlPanel.Location = new Point(Left, Top + Height);
            _controlPanel.Width = Width;
            // This height holds until a DropDownControl is assigned or the panel opens, since both
            // of those resize the panel.
            _controlPanel.Height = 20;




            // to prevent showing standard dropdown-comboboxhost
            base.DropDownHeight = 1;
            this.DropDownWidth = 1;

            // Owner drawing routes painting of the selection area through OnDrawItem, which draws
            // the stored text in read-only mode.
            DrawMode = DrawMode.OwnerDrawFixed;

            timer = new Timer();
            timer.Interval = 10;
            timer.Tick += new EventHandler(t_Tick);
            _isUseMaxAvailableDropDownHeight = true;

        }

        [Obsolete("Use DropDownControl property instead")]
        public ObjectCollection Items
        {
            get
            {
                // Each get returns a new, empty collection tied to a new ComboBox, so anything
                // added through it never reaches this control.
                return new ObjectCollection(new ComboBox());
            }
        }

        public bool DropDownClosingByControlFocusLost
        {
            get
            {
                return _dropDownClosingByControlFocusLost;
            }
            set
            {
                _dropDownClosingByControlFocusLost = value;
            }
        }

        /// <summary>
        /// Declared without override, this hides the base DropDownHeight, which the constructor
        /// pins to 1; only DropDownHeightCurrent reads it.
        /// </summary>
        public int DropDownHeight
        {
            get
            {
                return _dropDownHeight;
            }
            set
            {
                _dropDownHeight = value;
            }
        }

        public bool IsUseMaxAvailableDropDownHeight
        {
            get
            {
                return _isUseMaxAvailableDropDownHeight;
            }
            set
            {
                _isUseMaxAvailableDropDownHeight = value;
            }
        }

        /// <summary>
        /// With the default IsUseMaxAvailableDropDownHeight of true, this returns the space
        /// GetParent measured, for example 299 pixels, rather than DropDownHeight.
        /// </summary>
        public int DropDownHeightCurrent
        {
            get
            {
                if (!_isUseMaxAvailableDropDownHeight)
                    return DropDownHeight;
                else
                    return dropDownMaxHeight;
            }
        }

        public Control DropDownControl
        {
            get
            {
                return _dropDownControl;
            }
            set
            {
                // The previous control is unhooked and taken out of the panel before the new one
                // is stored, so a replaced control no longer closes or resizes the drop-down.
                if (_dropDownControl != null && _isControlSubscribed)
                {
                    _dropDownControl.LostFocus -= _dropDownControl_LostFocus;
                    _dropDownControl.Resize -= _dropDownControl_Resize;
                    _controlPanel.Controls.Remove(_dropDownControl);
                    _isControlSubscribed = false;
                }
                _dropDownControl = value;
                if (_dropDownControl != null)
                {
                    if (!_isControlSubscribed)
                    {
                        _dropDownControl.LostFocus += _dropDownControl_LostFocus;
                        _dropDownControl.Resize += _dropDownControl_Resize;
                        _isControlSubscribed = true;
                    }
                    // The control is kept 1 pixel narrower and the panel 1 pixel taller than the
                    // control: a 120-wide panel gets a 119-wide control, and an 80-high control
                    // gets an 81-high panel.
                    _dropDownControl.Width = _controlPanel.Width - 1;
                    _controlPanel.Height = _dropDownControl.Height + 1;
                    _controlPanel.Controls.Add(_dropDownControl);
                    // An empty Point puts the control at the panel's top-left corner.
                    _dropDownControl.Location = new Point();

                }
            }
        }

        /// <summary>
        /// Keeps the panel 1 pixel taller than the hosted control whenever the control's height
        /// changes, including when DroppedDown sets it.
        /// </summary>
        private void _dropDownControl_Resize(object sender, EventArgs e)
        {
            _controlPanel.Height = _dropDownControl.Height + 1;
        }

        /// <summary>
        /// The panel follows the combo's width, and the hosted control stays 1 pixel narrower than
        /// the panel.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            _controlPanel.Width = this.Width;

            if (_dropDownControl != null)
                _dropDownControl.Width = _controlPanel.Width - 1;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Read-only text is kept in a field and painted by OnDrawItem; editable text is the edit
        /// box's, which the user types into.
        /// </summary>
        public override string Text
        {
            get
            {
                return _isTextReadonly ? text : base.Text;
            }
            set
            {
                // In editable mode the edit box's text is updated too; in read-only mode only the
                // field changes, and OnDrawItem paints it.
                text = value;
                if (!_isTextReadonly)
                    base.Text = value;
            }
        }

        /// <exclude/>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index -1 is the selection area of the closed box; the combo has no real items, so
            // nothing else is drawn.
            if (e.Index == -1)
            {
                e.DrawBackground();
                e.Graphics.DrawString(text, Font, Brushes.Black, e.Bounds);
            }
        }

        /// <exclude/>
        protected override void WndProc(ref Message m)
        {

            // If Window Messages is equals to WM_CTLCOLORLISTBOX
            if (m.Msg == WM_CTLCOLORLISTBOX)
                ShowWindow(m.LParam, SW_HIDE);

            // The message still reaches the base handler after the list window is hidden.
            base.WndProc(ref m);
        }

        /// <exclude/>
        protected override void OnDropDown(EventArgs e)
        {
            // This is the panel-based DroppedDown, not the base one; it opens the panel unless it
            // is already open.
            if (!DroppedDown)
                DroppedDown = true;
            timer.Start();
        }

        /// <summary>
        /// Runs about 10 ms after the native drop-down opened, then resets the base state so the
        /// combo no longer looks dropped down.
        /// </summary>
        private void t_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            // The control can be disposed before the tick fires, in which case nothing is touched.
            if (!IsDisposed)
            {
                // bring droppeddown appearance back
                base.DroppedDown = false;

                // The hook is subscribed only once per open; CloseDropDown removes it, so the next
                // open subscribes again.
                if (!_isHandledHookManager)
                {
                    HookManager.MouseHook.MouseClick += (MouseHook_MouseClick);
                    _isHandledHookManager = true;
                }
            }
        }

        /// <summary>
        /// e.Location is compared with rectangles converted to screen coordinates, so hook
        /// positions are treated as screen points.
        /// </summary>
        private void MouseHook_MouseClick(
            object sender, MouseEventArgs e)
        {
            Rectangle r = this.RectangleToScreen(ClientRectangle);
            Rectangle rp = _controlPanel.RectangleToScreen(_controlPanel.ClientRectangle);

            System.Console.WriteLine("panel=" + _controlPanel.Height.ToString());
            if (_dropDownControl != null)
                System.Console.WriteLine("drop=" + _dropDownControl.Height.ToString());

            // When DropDownClosingByControlFocusLost is false, any click, even inside the panel,
            // closes the drop-down; when it is true, only clicks outside both the combo and the
            // panel close it, and focus loss handles the rest.
            if (!_dropDownClosingByControlFocusLost)
                CloseDropDown();
            else if (!(rp.Contains(e.Location) || r.Contains(e.Location)))
                CloseDropDown();
        }

        /// <summary>
        /// After the native drop-down closes, the panel is raised and its control takes focus, so
        /// that control's later LostFocus can close the panel.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            if (_dropDownControl != null)
            {
                _controlPanel.BringToFront();
                _dropDownControl.Focus();
            }
        }

        /// <summary>
        /// The static hook holds a delegate to this instance, so the subscription is removed
        /// whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isHandledHookManager)
            {
                HookManager.MouseHook.MouseClick -= (MouseHook_MouseClick);
                _isHandledHookManager = false;
            }
            if (disposing)
                timer.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds up the Location of each ancestor until the top-level one, giving the point under
        /// the combo in that ancestor's coordinates. For a combo at (10,20), 21 high, inside a
        /// panel at (5,30), this is (15,71). The control must have a Parent, because Parent.Parent
        /// is read before any check.
        /// </summary>
        private Control GetParent(out Point location, out int maxAvailableHeight)
        {
            location = new Point(Location.X, Location.Y + Height);
            Control parent = Parent;
            while (parent.Parent != null)
            {
                location.Offset(parent.Location);
                parent = parent.Parent;
            }

            Point psp = parent.PointToScreen(new Point(0, 0));
            // The screen Y of the client origin minus the window's Y gives the size of the title
            // bar and top border; for a window 400 high with a 30-pixel title bar and location.Y
            // of 71, the available height is 400-71-30=299.
            int titleBarSize = psp.Y - parent.Location.Y;
            maxAvailableHeight = parent.Height - location.Y - titleBarSize;
            return parent;
        }

        /// <summary>
        /// When the hosted control loses focus, the drop-down closes.
        /// </summary>
        private void _dropDownControl_LostFocus(object sender, EventArgs e)
        {
            CloseDropDown();
        }

        /// <summary>
        /// Unsubscribes from the mouse hook before hiding the panel, so no further clicks reach
        /// this instance until the next open.
        /// </summary>
        private void CloseDropDown()
        {
            if (_isHandledHookManager)
            {
                HookManager.MouseHook.MouseClick -= (MouseHook_MouseClick);
                _isHandledHookManager = false;
            }
            DroppedDown = false;
        }

        /// <summary>
        /// Read-only switches to DropDownList, whose owner-drawn selection area shows the stored
        /// text; editable switches to DropDown, which has an edit box.
        /// </summary>
        public bool IsTextReadonly
        {
            get
            {
                return _isTextReadonly;
            }
            set
            {
                _isTextReadonly = value;
                DropDownStyle = _isTextReadonly ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }

        /// <summary>
        /// Declared without override, this hides the base DroppedDown; the state it reports is only
        /// the panel's visibility.
        /// </summary>
        public bool DroppedDown
        {
            get
            {
                return _controlPanel.Visible;
            }
            set
            {
                if (value)
                {
                    if (!_controlPanel.Visible)
                    {
                        Point location;
                        // Re-parenting on every open lets the panel float above sibling controls
                        // of the top-level ancestor, and also refreshes dropDownMaxHeight.
                        _controlPanel.Parent = GetParent(out location, out dropDownMaxHeight);
                        _controlPanel.Location = location;
                        _controlPanel.BringToFront();

                        if (_dropDownControl != null)
                        {
                            // With a hosted control, the height goes to the control and its Resize
                            // handler makes the panel 1 pixel taller; without one, the panel
                            // itself gets the height.
                            _dropDownControl.Height = DropDownHeightCurrent;
                            _dropDownControl.Focus();

                        }
                        else
                        {
                            _controlPanel.Height = DropDownHeightCurrent;
                            _controlPanel.Focus();
                        }

                        // The panel is shown only after it has been placed and sized.
                        _controlPanel.Show();
                    }
                }
                else
                {
                    if (_controlPanel.Visible)
                    {
                        _controlPanel.Hide();
                    }
                }
            }
        }
    }
}
