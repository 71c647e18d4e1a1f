/*
 * Combo box that paints its own framed, shaded button, arrow and selected text in DropDownList
 * style, and uses ComboBoxRenderer for the other styles when DrawMode is not Normal. Initialize
 * sets the paint styles and hooks DrawItem and EnabledChanged. It also builds the colour profile
 * in buttonColorInfo, which GetFrameBrush, GetBodyBrush and PaintButtonBackGround read. The mouse
 * overrides record a ComboBoxState in cb_State and invalidate the control. OnPaint maps that state
 * to a PushButtonState that decides the body shade. DrawItemText resolves an item's display string
 * and draws it, both for list items and for the selection shown in the closed box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PelsaTor.Presentation
{
    public class TorritixDropDownList : SMDropDownList
    {
        /// <summary>
        /// Used both as the full alpha for frame colours and as the upper clamp for every channel
        /// in GetDeltaColor.
        /// </summary>
        protected const int ColorAlpha = 255;

        #region Properties
        /// <summary>
        /// Null until Initialize calls SetButtonColorInfo. The brush helpers read .Value and depend
        /// on the constructor having filled it.
        /// </summary>
        private TorritixButtonColorInfo? buttonColorInfo = null;
        /// <summary>
        /// Set by the mouse handlers, and to Disabled by OnPaint while the control is disabled.
        /// EnabledChanged does not reset it, so after re-enabling it can stay Disabled until the
        /// mouse enters; GetBodyBrush then treats Disabled as Normal.
        /// </summary>
        private ComboBoxState cb_State = ComboBoxState.Normal;

        #region Overridden
        /// <summary>
        /// Hidden and not serialized, so the ValueLabelFont assigned in Initialize is not replaced
        /// by designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Keeps UserPaint in step with the draw mode: with Normal the native control paints itself
        /// and OnPaint returns at once; any owner-draw mode lets OnPaint do the custom drawing.
        /// </summary>
        [System.ComponentModel.DefaultValue(DrawMode.OwnerDrawFixed)]
        public new DrawMode DrawMode
        {
            get
            {
                return base.DrawMode;
            }
            set
            {
                base.DrawMode = value;
                switch (value)
                {
                    case DrawMode.Normal:
                        SetStyle(ControlStyles.UserPaint, false);
                        break;

                    default:
                        SetStyle(ControlStyles.UserPaint, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Each assignment also resets DrawMode: DropDownList forces OwnerDrawFixed and therefore
        /// custom painting, any other style forces Normal and native painting. A DrawMode set
        /// earlier is overwritten.
        /// </summary>
        [System.ComponentModel.DefaultValue(ComboBoxStyle.DropDownList)]
        public new ComboBoxStyle DropDownStyle
        {
            get
            {
                return base.DropDownStyle;
            }
            set
            {
                base.DropDownStyle = value;
                if (DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    DrawMode = DrawMode.OwnerDrawFixed;
                }
                else
                {
                    DrawMode = DrawMode.Normal;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the base property; it is redeclared only to give the designer
        /// a default of System.
        /// </summary>
        [System.ComponentModel.DefaultValue(FlatStyle.System)]
        public new FlatStyle FlatStyle
        {
            get
            {
                return base.FlatStyle;
            }
            set
            {
                base.FlatStyle = value;
            }
        }
        #endregion

        #endregion

        #region Constructor
        public TorritixDropDownList()
        {
            Initialize();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Initialize runs before the control joins the
        /// container; a null container is skipped.
        /// </summary>
        public TorritixDropDownList(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters. Setting DropDownStyle already sets DrawMode to OwnerDrawFixed, which
        /// turns UserPaint on, and the explicit DrawMode line repeats that. The handlers and colour
        /// profile must exist before the first paint.
        /// </summary>
        private void Initialize()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.FixedHeight, true);

            DropDownStyle = ComboBoxStyle.DropDownList;
            FlatStyle = FlatStyle.System;
            DrawMode = DrawMode.OwnerDrawFixed;
            this.MaxLength = 254;
            
            // Needed for items in the open list; the closed box's text is drawn by OnPaint.
            DrawItem += new DrawItemEventHandler(TorritixDropDownList_DrawItem);
            this.EnabledChanged += new EventHandler(TorritixDropDownList_EnabledChanged);
            Font = TorritixStyles.ValueLabelFont;
            this.Height = 24;
            // The field starts null, so each new instance builds its profile here.
            if (!buttonColorInfo.HasValue)
                SetButtonColorInfo();
        }

        /// <summary>
        /// Per item: background, then text through the same routine OnPaint uses, then the focus
        /// rectangle on top.
        /// </summary>
        protected void TorritixDropDownList_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            DrawItemText(e.Graphics, e.Bounds, e.Index);
            Refresh();
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Draws nothing when Index is -1 or the list is empty. Without a DisplayMember, the item's
        /// ToString() is used. With one, the first public member of that name on the item's runtime
        /// type is read by reflection.
        /// </summary>
        private void DrawItemText(Graphics g, Rectangle r, int Index)
        {
            string text = string.Empty;

            if ((Index != -1) && (Items.Count != 0))
            {
                if (string.IsNullOrEmpty(this.DisplayMember))
                {
                    text = Items[Index].ToString();
                }
                else
                {
                    // A DisplayMember that names no member of the item's type falls back to the
                    // list's item text; a named member's value must be non-null, or ToString() throws.
                    MemberInfo[] members = (Items[Index]).GetType().GetMember(this.DisplayMember);
                    // GetMember can return several overloads; only the first is used.
                    MemberInfo member = members.Length > 0 ? members[0] : null;
                    if (member == null)
                        text = GetItemText(Items[Index]);
                    else
                    switch (member.MemberType)
                    {
                        case MemberTypes.Field:
                            FieldInfo finfo = member as FieldInfo;
                            text = finfo.GetValue(Items[Index]).ToString();
                            break;
                        case MemberTypes.Property:
                            PropertyInfo pinfo = member as PropertyInfo;
                            text = pinfo.GetValue(Items[Index], null).ToString();
                            break;
                    }
                }

                Color foreColor = ForeColor;
                SolidBrush textBrush = new SolidBrush(
                        this.Enabled ? foreColor : Color.FromArgb(50, foreColor));
                if (RightToLeft == RightToLeft.Yes)
                {
                    // Right-to-left layouts lay the string out from the right edge of the bounds;
                    // LineLimit keeps partial lines from showing.
                    g.DrawString(text, this.Font, textBrush, r, new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.LineLimit));
                }
                else
                {
                    g.DrawString(text, this.Font, textBrush, r);
                }
                textBrush.Dispose();
            }
        }

        /// <summary>
        /// Fills a downward triangle 6 px narrower than the rect, centred vertically. Example rect
        /// (102,0,14,24): p1 (105,10), p2 (113,10), p3 (109,14), giving a triangle 8 px wide and 4
        /// px tall.
        /// </summary>
        private void DrawArrow(Graphics g, Rectangle rect)
        {
            Point p1 = new Point(rect.X + 3, (rect.Y + ((rect.Height / 2) - 2)));
            Point p2 = new Point((rect.X + rect.Width) - 3, (rect.Y + ((rect.Height / 2) - 2)));
            Point p3 = new Point(rect.X + (rect.Width / 2), rect.Y + ((rect.Height / 2) + 2));
            g.FillPolygon(new SolidBrush(SystemColors.ControlText), new Point[] { p1, p2, p3 });
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Native painting handles Normal draw mode. Otherwise cb_State is mapped to a
        /// PushButtonState. DropDownList then gets the custom button, arrow and selected text, and
        /// other styles use the visual-style renderer.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DrawMode == DrawMode.Normal)
            {
                return;
            }
            if (!Enabled)
            {
                cb_State = ComboBoxState.Disabled;
            }
            Rectangle rect = e.ClipRectangle;
            PushButtonState pb_State = PushButtonState.Normal;
            if (cb_State == ComboBoxState.Disabled)
            {
                pb_State = PushButtonState.Disabled;
            }
            else if (cb_State == ComboBoxState.Hot)
            {
                pb_State = PushButtonState.Hot;
            }
            else if (cb_State == ComboBoxState.Pressed)
            {
                pb_State = PushButtonState.Pressed;
            }
            // The custom background is always painted over the whole client area from (0,0),
            // whatever part of it was invalidated.
            if (DropDownStyle == ComboBoxStyle.DropDownList)
            {
                PaintButtonBackGround(e.Graphics, new Rectangle(0, 0, Width, Height), pb_State);
                rect = new Rectangle(0, 0, Width, Height);
                // The arrow area sits on the left for right-to-left, on the right otherwise, and
                // is 3 px narrower than a scroll bar. Example: Width 120 and scroll bar width 17
                // give x = 120-17-1 = 102, width 14.
                if (RightToLeft == RightToLeft.Yes)
                {
                    rect = new Rectangle(rect.Left + 1, new Rectangle(0, 0, Width, Height).Top, SystemInformation.VerticalScrollBarWidth - 3, Height);
                }
                else
                {
                    rect = new Rectangle(rect.Right - SystemInformation.VerticalScrollBarWidth - 1, new Rectangle(0, 0, Width, Height).Top, SystemInformation.VerticalScrollBarWidth - 3, Height);
                }
                DrawArrow(e.Graphics, rect);
                // With no selection only the button and arrow are painted.
                if (SelectedIndex > -1)
                {
                    // The text area loses 3 px at the top and bottom and shifts 1 px down. Example
                    // at 120×24 in left-to-right layout: inflate gives (0,3,120,18), the width cut
                    // gives 103, and the offset gives (4,4,103,18), which stops short of the
                    // arrow. In right-to-left layout the width is kept and the area moves 4 px
                    // left.
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        rect = new Rectangle(0, 0, Width, Height);
                        rect.Inflate(0, -3);
                        rect.Offset(-4, 1);
                    }
                    else
                    {
                        rect = new Rectangle(0, 0, Width, Height);
                        rect.Inflate(0, -3);
                        rect.Width -= SystemInformation.VerticalScrollBarWidth;
                        rect.Offset(4, 1);
                    }
                    DrawItemText(e.Graphics, rect, this.SelectedIndex);
                    return;
                }
            }
            else
            {
                // When visual styles are unavailable, nothing is drawn beyond base.OnPaint.
                if (ComboBoxRenderer.IsSupported)
                {
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        ComboBoxRenderer.DrawTextBox(
                        e.Graphics,
                        new Rectangle(0, 0, this.Width, this.Height), this.Text,
                        this.Font,
                        TextFormatFlags.Right | TextFormatFlags.HorizontalCenter |
                        TextFormatFlags.SingleLine | TextFormatFlags.RightToLeft,
                        cb_State);
                    }
                    else
                    {
                        ComboBoxRenderer.DrawTextBox(
                            e.Graphics,
                            new Rectangle(0, 0, this.Width, this.Height), this.Text,
                            this.Font,
                            cb_State);
                    }
                    // Here the button position comes from e.ClipRectangle, the region being
                    // repainted, not from the client area.
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        rect = new Rectangle(rect.Left, rect.Top, SystemInformation.VerticalScrollBarWidth, this.Height);
                    }
                    else
                    {
                        rect = new Rectangle(rect.Right - SystemInformation.VerticalScrollBarWidth, rect.Top, SystemInformation.VerticalScrollBarWidth, this.Height);
                    }
                    ComboBoxRenderer.DrawDropDownButton(e.Graphics, rect, cb_State);
                }
            }
        }

        /// <summary>
        /// Each mouse handler records the new state and invalidates, so OnPaint redraws the body
        /// with the matching shade. A press shows Pressed, a release over the control shows Hot,
        /// and leaving shows Normal.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            cb_State = ComboBoxState.Pressed;
            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            cb_State = ComboBoxState.Hot;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            cb_State = ComboBoxState.Normal;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            cb_State = ComboBoxState.Hot;
            this.Invalidate();
        }

        /// <summary>
        /// While the left button is held and the pointer is dragged outside the control, a Pressed
        /// look is reset through OnMouseLeave. That also raises the MouseLeave event, with the
        /// MouseEventArgs passed in as plain EventArgs.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (!ClientRectangle.Contains(e.Location))
                {
                    if (cb_State == ComboBoxState.Pressed)
                    {
                        OnMouseLeave(e);
                    }
                }
            }
        }

        /// <summary>
        /// Repaints so that the faded text and the Disabled/Normal body shade follow the new
        /// Enabled value.
        /// </summary>
        private void TorritixDropDownList_EnabledChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Draws a 3 px frame and a shaded body. The bottom and right edges are computed from
        /// rect.Height and rect.Width alone, so the rectangle is expected at origin (0,0), as
        /// OnPaint passes it. The rethrowing catch adds nothing; the finally block disposes
        /// whichever brush is still set. Each brush is nulled after a normal dispose, so none is
        /// disposed twice.
        /// </summary>
        private void PaintButtonBackGround(Graphics graphics, Rectangle rect, PushButtonState pb_State)
        {
            TextureBrush bBrush = null;
            SolidBrush sBrush = null;
            try
            {
                //Draw the border of the button.
                int BORDERWIDTH = 3;
                // A tiled 1×3 texture of outer, mid and inner frame colours, so the top band goes
                // outer to inner from the edge downward.
                bBrush = GetFrameBrush(BORDERWIDTH);
                //Top Border
                graphics.FillRectangle(bBrush, rect.X, rect.Y, rect.Width, BORDERWIDTH);

                //Bottom Border
                bBrush.RotateTransform(180);
                // Transforms accumulate on the same brush. The rotation flips the gradient, and
                // the appended translation moves it onto the bottom band so the outer colour again
                // faces the edge. Later steps rotate from this state, not from the original.
                bBrush.TranslateTransform(0, rect.Height + BORDERWIDTH - 1, MatrixOrder.Append);
                graphics.FillRectangle(bBrush, rect.X, rect.Height - BORDERWIDTH, rect.Width, BORDERWIDTH);

                //Right Border
                bBrush.RotateTransform(270);
                // A further 270° turn makes the gradient run horizontally for the right band.
                bBrush.TranslateTransform(rect.Width + BORDERWIDTH - 1, 0, MatrixOrder.Append);
                graphics.FillRectangle(bBrush, rect.Width - BORDERWIDTH, rect.Y + 1, BORDERWIDTH, rect.Height - 2);

                //Left Border
                bBrush.RotateTransform(180);
                // Rotating 180° more mirrors it for the left band; the side bands start 1 px down
                // and are 2 px shorter than the control.
                bBrush.TranslateTransform(-(rect.Width + BORDERWIDTH - 1), 0, MatrixOrder.Append);
                graphics.FillRectangle(bBrush, rect.X, rect.Y + 1, BORDERWIDTH, rect.Height - 2);

                bBrush.Dispose(); bBrush = null;

                //Draw the Body.
                bBrush = GetBodyBrush(rect.Width - 2 * BORDERWIDTH, rect.Height - 2 * BORDERWIDTH, pb_State);
                // The body fills the area inside the frame. At 120×24 that is (3,3,114,18).
                graphics.FillRectangle(bBrush, rect.X + BORDERWIDTH, rect.Y + BORDERWIDTH, rect.Width - 2 * BORDERWIDTH, rect.Height - 2 * BORDERWIDTH);
                bBrush.Dispose(); bBrush = null;
                //Complete
                sBrush = new SolidBrush(buttonColorInfo.Value.MidFrameColor);
                // Single mid-colour pixels placed just inside each corner. At 120×24 they land at
                // (2,1), (2,22), (117,1) and (117,22).
                graphics.FillRectangle(sBrush, rect.X + 2, rect.Y + 1, 1, 1);
                graphics.FillRectangle(sBrush, rect.X + 2, rect.Height - 2, 1, 1);
                graphics.FillRectangle(sBrush, rect.Width - BORDERWIDTH, rect.Y + 1, 1, 1);
                graphics.FillRectangle(sBrush, rect.Width - BORDERWIDTH, rect.Height - 2, 1, 1);
                sBrush.Dispose(); sBrush = null;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (bBrush != null)
                {
                    bBrush.Dispose();
                    bBrush = null;
                }
                if (sBrush != null)
                {
                    sBrush.Dispose();
                    sBrush = null;
                }
            }
        }

        /// <summary>
        /// The three frame colours, from outside in, are black, opaque white and a mid gray. The
        /// body profile is a list of 18 colours that GetBodyBrush stretches over the body height
        /// from top to bottom; the last two entries are equal.
        /// </summary>
        private TorritixButtonColorInfo GetGrayButtonColorInfo()
        {
            TorritixButtonColorInfo buttonColorProfile = new TorritixButtonColorInfo();
            try
            {
                //Frame Colours
                buttonColorProfile.OuterFrameColor = Color.FromArgb(ColorAlpha, 0, 0, 0);
                buttonColorProfile.MidFrameColor = Color.FromArgb(ColorAlpha, ColorAlpha, ColorAlpha, ColorAlpha);
                buttonColorProfile.InnerFrameColor = Color.FromArgb(ColorAlpha, 122, 124, 126);

                //BodyColorProfile
                Color[] cArray ={
                                   Color.FromArgb(unchecked((int)0xffccccce)),
                                   Color.FromArgb(unchecked((int)0xffdfdfdf)),
                                   Color.FromArgb(unchecked((int)0xffededeb)),
                                   Color.FromArgb(unchecked((int)0xfff5f5f3)), 
                                   Color.FromArgb(unchecked((int)0xfff8f8f6)),
                                   Color.FromArgb(unchecked((int)0xfff8faf9)),
                                   Color.FromArgb(unchecked((int)0xfff5f7f4)),
                                   Color.FromArgb(unchecked((int)0xffeeefea)),
                                   Color.FromArgb(unchecked((int)0xffe2e2e2)),
                                   Color.FromArgb(unchecked((int)0xffd6d6d6)),
                                   Color.FromArgb(unchecked((int)0xffc9c9cb)),
                                   Color.FromArgb(unchecked((int)0xffc6c7cb)),
                                   Color.FromArgb(unchecked((int)0xffb9bcc1)),
                                   Color.FromArgb(unchecked((int)0xffb2b5ba)),
                                   Color.FromArgb(unchecked((int)0xffa8abb0)),
                                   Color.FromArgb(unchecked((int)0xffa2a5aa)),
                                   Color.FromArgb(unchecked((int)0xff9c9fa4)),
                                   Color.FromArgb(unchecked((int)0xff9c9fa4)),
                               };

                buttonColorProfile.BodyColorProfile = cArray;

            }
            catch (Exception)
            {
                throw;
            }

            return buttonColorProfile;
        }

        /// <summary>
        /// Called from Initialize; the result is cached for every later paint.
        /// </summary>
        private void SetButtonColorInfo()
        {
            try
            {
                buttonColorInfo = GetGrayButtonColorInfo();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a one-pixel-wide column of the three frame colours. p_Width must be at least 3,
        /// or SetPixel on row 2 throws. Rows past 2 keep the bitmap's initial value. WrapMode.Tile
        /// repeats the column across the filled area.
        /// </summary>
        private TextureBrush GetFrameBrush(int p_Width)
        {
            TextureBrush tBrush = null;
            Bitmap bmp = null;

            try
            {
                bmp = new Bitmap(1, p_Width);
                bmp.SetPixel(0, 0, buttonColorInfo.Value.OuterFrameColor);
                bmp.SetPixel(0, 1, buttonColorInfo.Value.MidFrameColor);
                bmp.SetPixel(0, 2, buttonColorInfo.Value.InnerFrameColor);
                tBrush = new TextureBrush(bmp, WrapMode.Tile);
                bmp.Dispose(); bmp = null;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                    bmp = null;
                }
            }

            return tBrush;
        }

        /// <summary>
        /// Resamples the colour profile to the body height, one colour per row, and shades each row
        /// for the button state. Tiling repeats that column across the width.
        /// </summary>
        private TextureBrush GetBodyBrush(int width, int height, PushButtonState pb_state)
        {
            TextureBrush tBrush = null;
            Bitmap bmp = null;

            try
            {
                int oldSize = buttonColorInfo.Value.BodyColorProfile.Length;

                //extrapolating the pixels for every Ypoint based on the numer of Pixels passed to this method.
                bmp = new Bitmap(1, height);
                for (int pixelNo = 0; pixelNo < height; pixelNo++)
                {
                    // Row index is floor(row × (count−1) ÷ (height−1)). With 18 colours: height 18
                    // maps each row to the same index; height 35 maps row 10 to 5 and row 34 to
                    // 17; height 9 maps row 4 to 8 and row 8 to 17.
                    Color baseColor = buttonColorInfo.Value.BodyColorProfile[((int)Math.Floor((double)(pixelNo * ((double)(oldSize - 1) / (double)(height - 1)))))];

                    // A Disabled state left in cb_State while the control is enabled is drawn as
                    // Normal. After the first row, pb_state already holds the result.
                    if (this.Enabled && (PushButtonState.Disabled == pb_state))
                    {
                        pb_state = PushButtonState.Normal;
                    }

                    switch (pb_state)
                    {
                        case PushButtonState.Default:
                            bmp.SetPixel(0, pixelNo, baseColor);
                            break;
                        case PushButtonState.Normal:
                            bmp.SetPixel(0, pixelNo, baseColor);
                            break;
                        case PushButtonState.Hot:
                            // Hot lightens every channel by 8; Pressed darkens by 5 (see
                            // GetDeltaColor). Disabled keeps the colour but sets alpha 60, letting
                            // the background show through.
                            bmp.SetPixel(0, pixelNo, GetDeltaColor(baseColor, 8));
                            break;
                        case PushButtonState.Disabled:
                            bmp.SetPixel(0, pixelNo, Color.FromArgb(60, baseColor));
                            break;
                        case PushButtonState.Pressed:
                            bmp.SetPixel(0, pixelNo, GetDeltaColor(baseColor, -5));
                            break;
                        default:
                            bmp.SetPixel(0, pixelNo, baseColor);
                            break;
                    }
                }

                tBrush = new TextureBrush(bmp, WrapMode.Tile);
                // The body is filled starting 3 px down, inside the frame. Shifting the texture by
                // the same 3 px makes profile row 0 meet the body's top row instead of being
                // offset by the frame.
                tBrush.TranslateTransform(0, 3);
                bmp.Dispose(); bmp = null;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //incase of exceptions on the above code, still releasing this resource.
                if (bmp != null)
                {
                    bmp.Dispose();
                    bmp = null;
                }
            }

            return tBrush;
        }

        /// <summary>
        /// Adds delta to alpha and all three colour channels, clamping each to 0..255. Example:
        /// (255,200,100,3) with −5 gives (250,195,95,0); with +8 an alpha of 255 stays 255. A
        /// darkened colour therefore also becomes slightly transparent.
        /// </summary>
        private Color GetDeltaColor(Color p_baseColor, int delta)
        {
            int tmp = p_baseColor.A + delta; int A = tmp > ColorAlpha ? ColorAlpha : tmp < 0 ? 0 : tmp;
            tmp = p_baseColor.R + delta; int R = tmp > ColorAlpha ? ColorAlpha : tmp < 0 ? 0 : tmp;
            tmp = p_baseColor.G + delta; int G = tmp > ColorAlpha ? ColorAlpha : tmp < 0 ? 0 : tmp;
            tmp = p_baseColor.B + delta; int B = tmp > ColorAlpha ? ColorAlpha : tmp < 0 ? 0 : tmp;
            return Color.FromArgb(A, R, G, B);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Static and nullable, so a single value, initially 9, is shared by every instance and
        /// subclass and can be set to null.
        /// </summary>
        protected static float? FixedFontPointSize = 9;

        #endregion
    }
}
